using UnityEngine;

/// <summary>
/// The particle effect plays only while this object is enabled.
/// </summary>
public class JointBall : MonoBehaviour {

    private ParticleSystem p;

    private void Awake()
    {
        p = particleSystem;
        // Called directly to start stopped and hidden, because OnDisable is not called when the
        // object starts enabled.
        OnDisable();
    }

    private void OnEnable()
    {
        p.Play();
        p.renderer.enabled = true;
    }

    private void OnDisable()
    {
        p.Stop();
        p.renderer.enabled = false;
    }
}
