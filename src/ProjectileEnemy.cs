/*
 * Enemy rocket that stays inert until fire() is called. fire starts a looping flight sound taken
 * from the owner and detaches the rocket. It then tweens the rocket to the target over
 * runningTime, turns on collisions 0.5 s later and gives each particle system a random start
 * color. The flight ends either at the first collision or when the tween completes. Both endings
 * stop the sound, kill the tween, drop the owner, hide the rocket and destroy it after 3 s. Only a
 * collision with a DroneObject damages the drone.
 */
using UnityEngine;
using System.Collections;      
using Holoville.HOTween; 

public class ProjectileEnemy : MonoBehaviour {
	public GameObject effectEmitter;
	public GameObject myHitEffect;
	public Enemy myOwner;
	public bool launched;
	/// <summary>
	/// When true, the rocket keeps the plain LookAt pitch instead of adding its starting tilt.
	/// </summary>
	public bool fixLocalRot=false;
	private AudioSource soundPlayer;//useful when a enemy destroyed, we have to get this non-child
	public float initRotX;
	private bool splashed=false;
	
	public float runForce=500f;
	public float destructionForce=200f;
	
	/// <summary>
	/// Kept so that either ending path can stop the movement tween.
	/// </summary>
	private Tweener myMoveTween;
	
	private bool isFiring=false;

	private Vector3 aimingTo;
	private Vector3 initPosition;
	public float runningTime=1.6f;

	// Use this for initialization
	void Start () {
		if(!isFiring){
			initRotX=transform.localEulerAngles.x;
			Rigidbody myrb=gameObject.GetComponent<Rigidbody>();
			if(myrb){
				myrb.detectCollisions=false;
				myrb.isKinematic=true;
				Collider mc=gameObject.GetComponent<Collider>();
				mc.enabled=false;
			}	
		}
		
	}
	
	void playRocketFlySound(){

			if(myOwner.aimedRocketSound!=null){
				// A new AudioSource is added to the rocket itself, and only when the owner has a
				// rocket sound assigned.
				soundPlayer=gameObject.AddComponent<AudioSource>();
				// The stored "sound" preference is on a 0 to 100 scale with a default of 50, which
				// gives a volume of 0.5.
				soundPlayer.volume=(PlayerPrefs.GetFloat("sound",50.0f)/100f);
				soundPlayer.clip=myOwner.aimedRocketSound;
				soundPlayer.loop=true;
				soundPlayer.Play();
			}
	}
	

	void OnCollisionEnter(Collision collision) {
		if(splashed)return;
		splashed=true;
		Debug.Log("OnCollisionEnter: "+gameObject.name);
		Debug.Log("collision.collider.gameObject: "+collision.collider.gameObject.name);
		DroneObject myDrone=(DroneObject)(collision.collider.gameObject.GetComponent(typeof(DroneObject)));
		// The hit effect spawns on any collision, whether or not the drone was struck.
		GameObject.Instantiate(myHitEffect,transform.position,Quaternion.identity);
		if(myDrone!=null){
			DroneGame.inst.Drone.playHitSound();
			DroneGame.inst.shakeMyCam(.5f);
			// Damage falls between half and all of destructionForce, so 100 to 200 at the default.
			DroneGame.inst.Drone.Hit(Random.Range(destructionForce/2f,destructionForce));
		}
		
		if(soundPlayer!=null){
			soundPlayer.clip=null;
			soundPlayer.Stop();
		}
		// Stops the tween so it no longer drives the transform after impact.
		myMoveTween.Kill();
		myOwner=null;
		disableParticles();
		Destroy(gameObject,3);
	}
	
	public void fire(Vector3 target){
		playRocketFlySound();
		Rigidbody myrb=gameObject.GetComponent<Rigidbody>();
		if(myrb){
			isFiring=true;
			aimingTo=target;
			initPosition=transform.position;
			// Collisions turn on only after a 0.5 s delay, so the rocket passes through anything
			// it meets in that time.
			StartCoroutine(laterActivateColliders());
			transform.SetParent(null);
			
			TweenParms newTweenParms=new TweenParms();
			newTweenParms.Prop("position",aimingTo);
			newTweenParms.Ease(EaseType.EaseInSine);
			newTweenParms.OnComplete(onFinished);
			newTweenParms.OnUpdate(tweenSidesUpdate);
			myMoveTween=HOTween.To(transform,runningTime,newTweenParms);
		}
		if(soundPlayer!=null){
			soundPlayer.Play();
		}
		effectEmitter.SetActive(true);
		randomizeParticlesColor();
	}
	
	/// <summary>
	/// Assumes a Rigidbody and Collider exist; it is started only inside fire's Rigidbody check.
	/// </summary>
	IEnumerator laterActivateColliders(){
		yield return new WaitForSeconds(0.5f);
		Rigidbody myrb=gameObject.GetComponent<Rigidbody>();
		myrb.detectCollisions=true;
		myrb.isKinematic=false;
		Collider mc=gameObject.GetComponent<Collider>();
		mc.enabled=true;
	}
	
	/// <summary>
	/// Runs when the tween reaches the target without a collision, and performs the same teardown
	/// without a hit effect or damage.
	/// </summary>
	void onFinished(){
		print("onFinished: "+gameObject.name);
		if(soundPlayer!=null){
			soundPlayer.clip=null;
			soundPlayer.Stop();
		}
		myMoveTween.Kill();
		disableParticles();
		myOwner=null;
		
		Destroy(gameObject,3);
	}
	
	void disableParticles(){
			foreach (ParticleSystem ps in effectEmitter.transform.GetComponentsInChildren<ParticleSystem>()){
				ps.enableEmission=false;
				ps.emissionRate=0f;
			}
			MeshRenderer mr=gameObject.GetComponent<MeshRenderer>();
			mr.enabled=false;
			BoxCollider mc=gameObject.GetComponent<BoxCollider>();
			mc.attachedRigidbody.detectCollisions=false;
			mc.enabled=false;
	}
	
	void randomizeParticlesColor(){
			foreach (ParticleSystem ps in effectEmitter.transform.GetComponentsInChildren<ParticleSystem>()){
				// Color's three-argument constructor sets alpha to 1, so only the hue varies.
				ps.startColor=new Color(Random.value,Random.value,Random.value);
			}
	}
	
	void tweenSidesUpdate(){
		transform.LookAt(aimingTo);
		Vector3 eulers;
		eulers=transform.localEulerAngles;
		// With fixLocalRot set, the LookAt pitch is used as it is.
		if(!fixLocalRot)eulers.x+=initRotX;
		transform.localEulerAngles=eulers;
	}
}
