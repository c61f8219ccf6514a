/*
 * Pushes nearby rigidbodies once, one frame after the effect spawns. Radius, force and upward lift
 * all scale with the ParticleSystemMultiplier on the same object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets.Effects
{
    public class ExplosionPhysicsForce : MonoBehaviour
    {
        public float explosionForce = 4;              // The velocity added by the explosion


        private IEnumerator Start()
        {
            // wait one frame because some explosions instantiate debris which should then
            // be pushed by physics force
            yield return null;

            float multiplier = GetComponent<ParticleSystemMultiplier>().multiplier;
            // Multiplier 2 gives a 20-unit radius, a force of 8 and an upward modifier of 2.
            float r = 10*multiplier;


            var cols = Physics.OverlapSphere(transform.position, r);
            var rigidbodies = new List<Rigidbody>();
            foreach (var col in cols)
            {
                // A rigidbody with several colliders would be listed several times, so it is
                // collected once and is not pushed more than once.
                if (col.attachedRigidbody != null && !rigidbodies.Contains(col.attachedRigidbody))
                {
                    rigidbodies.Add(col.attachedRigidbody);
                }
            }
            foreach (var rb in rigidbodies)
            {
                rb.AddExplosionForce(explosionForce*multiplier, transform.position, r, 1f*multiplier,
                                ForceMode.Impulse);
            }
        }
    }
}
