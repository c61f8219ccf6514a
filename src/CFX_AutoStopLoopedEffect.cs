/*
 * Counts down effectDuration from each enable, then stops the ParticleSystem with its children and
 * disables any CFX_Demo_Translate on the same object.
 */
using UnityEngine;



[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoStopLoopedEffect : MonoBehaviour
{
	public float effectDuration = 2.5f;
	private float d;

    // Use this for initialization
    void OnEnable()
    {
		d = effectDuration;
    }
    
    void Update()
    {
		if (d > 0)
		{
			d -= Time.deltaTime;
			if (d <= 0)
			{
				GetComponent<ParticleSystem>().Stop(true);
				CFX_Demo_Translate translate = gameObject.GetComponent<CFX_Demo_Translate>();
				if (translate != null) translate.enabled = false;
			}
		}
    }
    

}
