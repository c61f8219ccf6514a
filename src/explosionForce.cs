/*
 * Damages everything in a sphere and then pushes the rigidbodies, running as a coroutine. There is
 * a short wait per collider, so the effects spread over time.
 */
using UnityEngine;
using System.Collections;
using UnityStandardAssets.Effects;

public class explosionForce : MonoBehaviour
{
	public float radius = 5f;
	public float power = 200f;
	public float waitTime = 5f;
	public float damage = 150f;
	public bool	Timeoff;
	
	public AudioClip[] explodeSounds; 
	public bool explodeSoundsBool;
	private AudioSource	myaudio ;
	
	private IEnumerator Start ()
	{
		if (explodeSoundsBool == true) {
			myaudio = GetComponent<AudioSource> ();
		}
	
		if (Timeoff == false) {
			Destroy (gameObject, waitTime);
		}
			
		if (explodeSoundsBool == true) {
			// Picks from slot 1 onward. The swap below moves the clip just played into slot 0, so
			// the same clip does not play twice in a row.
			int n = Random.Range (1, explodeSounds.Length);
			myaudio.clip = explodeSounds [n];
			myaudio.pitch = 0.9f + 0.1f * Random.value;
			myaudio.PlayOneShot (myaudio.clip);
			explodeSounds [n] = explodeSounds [0];
			explodeSounds [0] = myaudio.clip;
		}
		
		Vector3 explosionPos = transform.position;
		Collider[] colliders = Physics.OverlapSphere (explosionPos, radius);
		foreach (Collider hit in colliders) {
			// A collider destroyed during an earlier wait is skipped.
			if (hit == null) continue;
			// Objects holding Destrukce_domu get it enabled and receive damage cast to int (150.7
			// becomes 150). Other objects get Damage through SendMessageUpwards, which reaches the
			// collider's object or its parents and passes silently if none answer.
			if (hit.gameObject.GetComponent<Destrukce_domu> () != null) {
				
			
				
				
				hit.gameObject.GetComponentInChildren<Destrukce_domu> ().enabled = true;
				hit.gameObject.GetComponentInChildren<Destrukce_domu> ().Damage ((int)damage);
				
			} else {
				hit.transform.SendMessageUpwards ("Damage", damage, SendMessageOptions.DontRequireReceiver);
			}
						
			yield return new WaitForSeconds (0.05f);
			
			
			
			if (hit != null && hit.GetComponent<Rigidbody> () != null) {
				Rigidbody rb = hit.GetComponent<Rigidbody> ();
				rb.AddExplosionForce (power, explosionPos, radius, 3.0F);
			}
		}
	}
	
}
