using UnityEngine;

namespace UnityStandardAssets.Effects
{
    public class ExtinguishableParticleSystem : MonoBehaviour
    {
        ParticleSystem[] m_Systems;

        public float multiplier = 1;

        void Start()
        {
            // Systems are cached once at Start, so children added later are not stopped by
            // Extinguish.
            m_Systems = GetComponentsInChildren<ParticleSystem>();
        }


        // called when the fire extinguisher hits the flames, to stop the fire
        public void Extinguish()
        {
            foreach (var system in m_Systems)
            {
                // This only stops new emission. Particles already alive finish their lifetime.
                system.enableEmission = false;
            }
        }
    }
}
