using UnityEngine;

/* This script destroy the particle system after a certain amount of time */

public class WFX_Demo_DeleteAfterDelay : MonoBehaviour
{
	public float delay = 1f;

    // Update is called once per frame
    void Update()
    {

		delay -= Time.deltaTime;

		if (delay < 0f)
		{
			GameObject.Destroy(this.gameObject);
		}

    }
}
