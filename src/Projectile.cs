/*
 * Player missile that stays inert until fire() is called. fire turns physics on, detaches the
 * missile and tweens its position to the target over 1.6 s with an ease-in. Each tween step faces
 * the missile toward the target and adds back its starting X tilt. The first collision while
 * firing does damage based on what was hit, then pushes bodies and hits objects within
 * impactDistances. It then plays a sound chosen by destructionForce, hides the missile and
 * destroys it after 3 s. The isFiring and splashed flags decide whether a collision is handled at
 * all.
 */
using UnityEngine;
using Holoville.HOTween;        

public class Projectile : MonoBehaviour {
	public GameObject effectEmitter;
	public GameObject myHitEffect;
	public bool launched;
	public float initRotX;
	/// <summary>
	/// Set by the first handled collision so that later contacts in the same flight do nothing.
	/// </summary>
	private bool splashed=false;
	
	public float runForce=500f;
	public float destructionForce=200f;
	
	/// <summary>
	/// Stays false until fire() runs, so that Start and OnCollisionEnter keep missiles that have
	/// not been launched inert.
	/// </summary>
	private bool isFiring=false;
	public float speed=10.0f;
	
	private Vector3 aimingTo;
	private Vector3 initPosition;
	public float impactDistances=5f;

	// Use this for initialization
	void Start () {
		Debug.Log("missile started "+gameObject.name+" isFiring- "+isFiring);
		if(!isFiring){
			// Saves the model's own pitch before any LookAt, so that tweenSidesUpdate can re-add
			// it every frame.
			initRotX=transform.localEulerAngles.x;
			deactivateMe();
		}
	}
	
	void deactivateMe(){
		Rigidbody myrb=gameObject.GetComponent<Rigidbody>();
		// The collider is switched off only when a Rigidbody is present.
		if(myrb){
				myrb.detectCollisions=false;
				myrb.isKinematic=true;
				Collider mc=gameObject.GetComponent<Collider>();
				mc.enabled=false;
		}	
	}
	
	void disableParticles(){
			// Stops new emission on every particle system under the emitter, then hides the mesh
			// and turns off the box collider, leaving a spent missile that cannot collide.
			foreach (ParticleSystem ps in effectEmitter.transform.GetComponentsInChildren<ParticleSystem>()){
				ps.enableEmission=false;
				ps.emissionRate=0f;	
			}
			MeshRenderer mr=gameObject.GetComponent<MeshRenderer>();
			
			mr.enabled=false;
			BoxCollider mc=gameObject.GetComponent<BoxCollider>();
			if(mc.attachedRigidbody!=null){
					mc.attachedRigidbody.detectCollisions=false;
			}
			mc.enabled=false;
	}
	
	void OnCollisionEnter(Collision collision) {
		if(splashed)return;
		//event callback reactions are deactivated for the rigidbody or collider
		//the call might be coming from another projectile not yet "fired"
		if(!isFiring){deactivateMe();return;}
		
		// Set before any reaction, so contacts that arrive in the same frame are ignored.
		splashed=true;
		Debug.Log("OnCollisionEnter: "+gameObject.name);
		Debug.Log("collision.collider.gameObject: "+collision.collider.gameObject.name);
		
		Enemy myEnemy=(Enemy)(collision.collider.gameObject.GetComponent(typeof(Enemy)));
		if(myEnemy!=null){
			//if the main object is an enemy - the rocket explodes on contact
			GameObject.Instantiate(myHitEffect,transform.position,Quaternion.identity);
			myEnemy.youHitMe(destructionForce,collision.contacts[0].point);
			DroneGame.inst.processLightExplosion(collision.contacts[0].point,.8f);
		}else{
			// Not an enemy: a fractured object shatters with a random force of 500 to 1000.
			FracturedObject myFracture=(FracturedObject)(collision.collider.gameObject.GetComponent(typeof(FracturedObject)));
			if(myFracture!=null){
				Debug.Log("FO HIT");
				//IF the main object is a fractured chunk, it should break like a glass
				myFracture.Explode(collision.contacts[0].point, Random.Range(500f,1000f));
			}else{
				FracturedChunk myChunk=(FracturedChunk)(collision.collider.gameObject.GetComponent(typeof(FracturedChunk)));
				if(myChunk!=null){
					myChunk.Impact(collision.contacts[0].point, Random.Range(500f,1000f), 10, true); 
				}else{
					// Nothing breakable was hit, so only the camera shakes; with destructionForce
					// 200 the amount is between 0.4 and about 0.67.
					DroneGame.inst.shakeMyCam(Random.Range(destructionForce/500f,destructionForce/300f));
				}
			}		
			
			GameObject.Instantiate(myHitEffect,transform.position,Quaternion.identity);
			DroneGame.inst.processLightExplosion(collision.contacts[0].point,.8f);
		}
		//try to find every dinamic object into some distance- apply forces
		Collider[] hitColliders = Physics.OverlapSphere(collision.contacts[0].point,impactDistances);
		foreach (Collider c in hitColliders)
		{
			Rigidbody r=c.GetComponent<Rigidbody>();
			if(r!=null){
					// Explosion force is destructionForce*10 with radius destructionForce/10 and
					// an upward modifier of 2; at 200 that is force 2000 and radius 20, wider than
					// the 5-unit search sphere.
					r.AddExplosionForce(destructionForce*10,collision.contacts[0].point,destructionForce/10,2f);
			}
			
			MetalCapsule myMetal=(MetalCapsule)(c.gameObject.GetComponent(typeof(MetalCapsule)));
			if(myMetal!=null){
					myMetal.RandomRocketHit();
			}
			
			Enemy newEnemy=(Enemy)(c.gameObject.GetComponent(typeof(Enemy)));
			// The enemy hit directly was already damaged, so it is skipped here; other enemies
			// take 10% to 30% of destructionForce, which is 20 to 60 at 200.
			if(newEnemy!=null && newEnemy!=myEnemy){
					//Enemy receiving missile hit
					newEnemy.youHitMe(Random.Range(destructionForce/10,(3*destructionForce)/10),newEnemy.gameObject.transform.position);
			}
			
			FracturedChunk newChunk=(FracturedChunk)(c.gameObject.GetComponent(typeof(FracturedChunk)));
			// Chunks that are already detached are skipped.
			if(newChunk!=null && !newChunk.IsDetachedChunk){
				//if a bunch of fracture chunks detects the missile - broke one
				newChunk.Impact(collision.contacts[0].point, Random.Range(500f,1000f) , 10, true); 
			}
		}

		//Then play an explosion sound
		if(destructionForce<200.0f){
			DroneGame.inst.playSmallHit();
		}else{
			DroneGame.inst.playBigHit();
		}
		//Clean myself and wait to be collected
		disableParticles();
		// The object lingers for 3 seconds before removal.
		Destroy(gameObject,3);
	}
	
	/// <summary>
	/// The physics and tween setup runs only when a Rigidbody exists, but the effect emitter is
	/// turned on either way.
	/// </summary>
	public void fire(Vector3 target){
		Debug.Log("fire: "+target);
		Rigidbody myrb=gameObject.GetComponent<Rigidbody>();
		if(myrb){
			isFiring=true;
			aimingTo=target;
			initPosition=transform.position;
			
			myrb.detectCollisions=true;
			myrb.isKinematic=false;
			Collider mc=gameObject.GetComponent<Collider>();
			mc.enabled=true;
			// Detaching makes the world-space position tween independent of whatever launched the
			// missile.
			transform.SetParent(null);
			
			TweenParms missileTweenParms=new TweenParms();
			missileTweenParms.Prop("position",aimingTo);
			missileTweenParms.Ease(EaseType.EaseInSine);
			missileTweenParms.OnUpdate(tweenSidesUpdate);
			HOTween.To(transform,1.6f,missileTweenParms);
			
		}
		
		effectEmitter.SetActive(true);
	}
	
	void continueToTarget(){
		disableParticles();
		Destroy(gameObject,3);
	}
	
	void tweenSidesUpdate(){
		// LookAt overwrites the whole rotation on each update, so the saved pitch must be added
		// back; for example, an initRotX of 90 with a LookAt pitch of 10 gives 100.
		transform.LookAt(aimingTo);
		Vector3 eulers;
		eulers=transform.localEulerAngles;
		eulers.x+=initRotX;
		transform.localEulerAngles=eulers;
	}
}
