using UnityEngine;

namespace UnityStandardAssets.Effects
{
    public class ParticleSystemMultiplier : MonoBehaviour
    {
        // a simple script to scale the size, speed and lifetime of a particle system
        public float multiplier = 1;


        private void Start()
        {
            var systems = GetComponentsInChildren<ParticleSystem>();
            foreach (var system in systems)
            {
                system.startSize *= multiplier;
                system.startSpeed *= multiplier;
                // Lifetime moves only halfway toward the multiplier: 0.5 gives ×0.75 and 3 gives
                // ×2.
                system.startLifetime *= Mathf.Lerp(multiplier, 1, 0.5f); // make sure the particles lified doesn't shrink too much
                // Clearing before Play discards particles already emitted with the unscaled
                // values.
                system.Clear();
                system.Play();
            }
        }
    }
}
