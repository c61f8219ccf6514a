/*
 * Does the same as explosionForce but without damage or waiting: in one Start call it plays a
 * sound, schedules self-destruction and pushes every rigidbody in radius at once.
 */
using UnityEngine;
using UnityStandardAssets.Effects;
 
public class explosionForceNacasovani : MonoBehaviour {
	
	public float radius = 5f;
    public float power = 200f;

	public float waitTime = 5f;
	public float damage = 150f;
	public bool	Timeoff;
    
	public AudioClip[]	explodeSounds; 
	public bool			explodeSoundsBool;
	private AudioSource	myaudio ;
 

    void Start(){
		
		if (explodeSoundsBool == true) {
					myaudio = GetComponent<AudioSource>();
			}
	
	if(Timeoff==false)
	{
		Destroy(gameObject,waitTime);
		}
		
		if (explodeSoundsBool==true)
		{
		// Skips slot 0 and swaps the played clip into it, so the same clip is not picked on the
		// next explosion.
		int n = Random.Range (1, explodeSounds.Length);
		myaudio.clip = explodeSounds[n];
		myaudio.pitch =  0.9f + 0.1f*Random.value;
		myaudio.PlayOneShot(myaudio.clip);
		explodeSounds[n] = explodeSounds[0];
		explodeSounds[0] = myaudio.clip;		
		}
		
		Vector3 explosionPos = transform.position;
        Collider[] colliders = Physics.OverlapSphere(explosionPos, radius);
        foreach (Collider hit in colliders) {
				if (hit.GetComponent<Rigidbody>() != null){
          		Rigidbody rb = hit.GetComponent<Rigidbody>();
          		// The upward modifier of 3 lifts bodies as well as pushing them outward.
          		rb.AddExplosionForce(power, explosionPos, radius, 3.0F);
        }
      
    	}
  
	}
 }
