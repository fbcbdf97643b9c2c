/*
 * Plays and shows the particle system while this component is enabled, and stops and hides it
 * while disabled. Awake applies the hidden state at start.
 */
using UnityEngine;

public class JointBall : MonoBehaviour {

    private ParticleSystem particles;

    private void Awake()
    {
        particles = particleSystem;
        OnDisable();
    }

    private void OnEnable()
    {
        particles.Play();
        particles.renderer.enabled = true;
    }

    private void OnDisable()
    {
        particles.Stop();
        particles.renderer.enabled = false;
    }
}
