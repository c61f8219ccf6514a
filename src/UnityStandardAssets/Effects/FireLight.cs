/*
 * Makes a light flicker and drift with Perlin noise until Extinguish turns it off.
 */
using UnityEngine;

namespace UnityStandardAssets.Effects
{
    public class FireLight : MonoBehaviour
    {
        float m_Rnd;
        Light m_Light;
        bool m_Burning = true;

        private void Start()
        {
            // A random offset into the noise field, so several fires do not flicker in step.
            m_Rnd = Random.value*100;
            m_Light = GetComponent<Light>();
        }

        private void Update()
        {
            if (m_Burning)
            {
                // Perlin output lies roughly in 0..1, so intensity stays near 0..2.
                m_Light.intensity = 2*(Mathf.PerlinNoise(m_Rnd + Time.time, m_Rnd + 1 + Time.time*1f));
                float xpos = (Mathf.PerlinNoise(m_Rnd + Time.time*2, m_Rnd + 1 + Time.time*2) - 0.5f);
                float ypos = (Mathf.PerlinNoise(m_Rnd + 2 + Time.time*2, m_Rnd + 3 + Time.time*2) - 0.5f);
                float zpos = (Mathf.PerlinNoise(m_Rnd + 4 + Time.time*2, m_Rnd + 5 + Time.time*2) - 0.5f);
                // Wobbles up to about half a unit on each axis around a point one unit above the
                // parent.
                transform.localPosition = Vector3.up +  new Vector3(xpos, ypos, zpos)*1f;
            }
        }

        public void Extinguish()
        {
            m_Burning = false;
            m_Light.enabled = false;
        }
    }
}
