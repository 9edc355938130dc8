/*
 * Plays a particle system chosen by its GameObject name from the list set in the inspector,
 * activating its object before playing, either at once or after a delay.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.Tallerel.Particles
{
    /// <summary>
    /// Plays the scene's named particle effects, at once or after a delay.
    /// </summary>
    public class ParticlesCustom : MonoBehaviour
    {
        [SerializeField] private List<ParticleSystem> _particles = new List<ParticleSystem>();

        public void PlayParticle(string particleName)
        {
            // The first system with a matching name is used; an unknown name only logs a warning.
            var particle = _particles.Find(p => p.name == particleName);
            if (particle == null)
            {
                Debug.LogWarning("Particle " + particleName + " don't find");
                return;
            }
            particle.gameObject.SetActive(true);
            particle.Play();
        }

        public void PlayParticle(string particleName, float delay)
        {
            // The false argument keeps the delay on scaled time, and the name is looked up only
            // when the delay ends.
            DOVirtual.DelayedCall(delay, () => PlayParticle(particleName), false);
        }
    }
}
