/*
 * Pooled hit effect: pulling it activates the object, enabling plays its particles, and disabling,
 * directly or after a CoroutineDisable delay, pushes it back into the pool.
 */
using System.Collections;
using UnityEngine;

public class HitParticle : MonoBehaviour, PoolObj
{
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    public void OnPull()
    {
        gameObject.active = true;
    }

    void OnEnable()
    {
        particleSystem.Play();
    }

    void OnDisable()
    {
        PoolManager<HitParticle>.Instance.Push(this);
    }

    public IEnumerator CoroutineDisable(float time)
    {
        yield return new WaitForSeconds(time);
        gameObject.active = false;
    }
}
