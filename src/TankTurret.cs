using UnityEngine;
using System.Collections;

/// <summary>
/// Aims its parent Enemy's turret and gun at the drone. Fires when the sight ray from the gun
/// reaches the drone and the reload timer has run out.
/// </summary>
public class TankTurret : MonoBehaviour {
	public GameObject gun;
	private Enemy myOwner;
	//tank auto aim system
	public GameObject mySight;
	public GameObject aimingTarget;
	public ParticleSystem myHitEffect;
	public GameObject flash;
	private SpriteRenderer sightRender;
	public  float speedRotation = 1.0f;
	private float timetoReload;
	private float aimingDistanceReduction=.68f;
	private bool droneAimed=false;
	private float distanceToDrone;
	private bool wasDestroyed=false;
	private bool newAiming=true;
	public Color baseSightColor=Color.black;
	public Color baseSightColorAimed=Color.red;

	// Use this for initialization
	void Start () {
		// Needs a parent carrying an Enemy.
		myOwner=(Enemy)transform.parent.gameObject.GetComponent(typeof(Enemy));
		// The first shot waits 5–10 s. Later waits come from refreshAiming.
		timetoReload=Random.Range(5f,10f);
		Rigidbody myrb=gameObject.GetComponent<Rigidbody>();
		if(myrb){
				myrb.detectCollisions=false;
				myrb.isKinematic=true;
				MeshCollider mc=gameObject.GetComponent<MeshCollider>();
				mc.enabled=false;
		}
		if(mySight!=null){
			 sightRender=mySight.GetComponent<SpriteRenderer>();
		}
	}
	
	void refreshAiming(){
		myOwner.stopSounds();
		if(myOwner.isBlockingDrone){
			timetoReload=0.6f;//IF isBlockingDrone is on , lower the timeReload, he should go inmediately to action
		}else{
			timetoReload=myOwner.reloadTime;
		}
		newAiming=true;
	}
	
	/// <summary>
	/// Lets the turret drop loose as a physics body under gravity.
	/// </summary>
	public void deactivateMe(){
		Rigidbody myrb=gameObject.GetComponent<Rigidbody>();
		if(myrb){
				myrb.detectCollisions=true;
				myrb.useGravity=true;
				myrb.isKinematic=false;
				MeshCollider mc=gameObject.GetComponent<MeshCollider>();
				mc.enabled=true;
		}
		if(mySight!=null && mySight.activeSelf){
			//if destroyed from outside (partially destroyed) will deactivate the sight- useful for sniper
			mySight.SetActive(false);
		}
	}
	
	void FixedUpdate () {
		if(myOwner==null)return;
		if(DroneGame.isGameOver){
			if(!myOwner.isCivil){
				//hide firing flash
				flash.SetActive(false);
				//reset aiming counters
				refreshAiming();
			}
			// Removes only this component, so no more aiming after game over.
			Destroy(this);
		}else{
			//IF THE ENEMY IS NOT ACTIVE - return
			if(!myOwner.gameObject.activeSelf)return;
			// A rocket thrower with no gun stops here once nextLaunchRocket reports -1. mySight
			// must be set for such enemies.
			if(myOwner.rocketThrower && myOwner.nextLaunchRocket()==-1 && !myOwner.hasGun){
				//clean aiming variables
				refreshAiming();
				if(mySight.activeSelf){
					mySight.SetActive(false);
				}
				return;//the one that throws rockets make no rotation
			}
			if (!myOwner.IAmReady){
				//enemy should start every operation when is ready
				refreshAiming();
				if(mySight!=null && mySight.activeSelf){
					mySight.SetActive(false);
				}
				return;
			}
			
			
			// wasDestroyed keeps deactivateMe to a single call.
			if (myOwner.isDestroyed && !wasDestroyed){
					deactivateMe();
					wasDestroyed=true;
			}

			GameObject droneGameObject;
			if(DroneGame.inst!=null){
				droneGameObject=DroneGame.inst.Drone.aimingTargetOnMe;
			}else{
				return;
			}
			Quaternion turretRotation=transform.rotation;
			Vector3 eulerAngles=turretRotation.eulerAngles;
			//If is not destroyed
			if (!myOwner.isDestroyed){
				//NORMAL Gun- WEAK
				float myspeedRotation=speedRotation;
				// Moving enemies turn twice as fast. Blockers then multiply that by 100.
				if(myOwner.mySpeed!=0.0f){
					myspeedRotation=speedRotation*2;
				}
				//AUTOMATIC TURRET - strong
				if(myOwner.isBlockingDrone==true){
					myspeedRotation=myspeedRotation*100;
				}
				
				if(!(myOwner.IAmHuman && !myOwner.canSoldierStartAiming)){
						Quaternion looktoTarget=Quaternion.LookRotation(droneGameObject.transform.position-transform.position);//body that is on target		
						Quaternion calc=Quaternion.RotateTowards(transform.rotation,looktoTarget,myspeedRotation*Time.deltaTime);					
						// Only yaw is taken from the step toward the drone. Local x and z are then
						// zeroed, keeping the body level on its parent.
						eulerAngles.y=calc.eulerAngles.y;
						turretRotation.eulerAngles=eulerAngles;
						transform.rotation=turretRotation;
						Vector3 localEulersFix=transform.localEulerAngles;
						localEulersFix.x=0;
						localEulersFix.z=0;
						transform.localEulerAngles=localEulersFix;
						if(gun!=null){
							Quaternion gunLookTarget=Quaternion.LookRotation(droneGameObject.transform.position-gun.transform.position);
							turretRotation=gun.transform.rotation;
							Quaternion gunCalc=Quaternion.RotateTowards(gun.transform.rotation,gunLookTarget,myspeedRotation*Time.deltaTime);

							eulerAngles=turretRotation.eulerAngles;
							// The gun takes only pitch, leaving its yaw to the turret body.
							eulerAngles.x=gunCalc.eulerAngles.x;
							turretRotation.eulerAngles=eulerAngles;
							gun.transform.rotation=turretRotation;

						}
				}
				//Drone Catcher!
				distanceToDrone=Vector3.Distance(transform.position,droneGameObject.transform.position);
				droneAimed=false;
				// The 10% margin marks the enemy close slightly before the sight appears at
				// targetingDistance.
				if(distanceToDrone<(myOwner.targetingDistance*1.1f)){
					//the enemy is close to the drone!
					myOwner.isCloseToDrone=true;
				}else{
					myOwner.isCloseToDrone=false;
				}
				//IF mySight exists, the soldier has a sight mira
				if(mySight!=null){
					if(myOwner.IAmHuman){//IF is tagged as a human, aiming will start after a callback from the enemy soldierAnimScript
						mySight.SetActive(myOwner.canSoldierStartAiming);
						if(!myOwner.canSoldierStartAiming){
							//If this is a human and cannot aim now, obvious we dont have to move the sight
							return;
						}
					}
					//CHANGE COLOR MIRA
					Color newMiraColor=sightRender.color;
					if(distanceToDrone<myOwner.targetingDistance){
							if(!mySight.activeSelf){
								//Now show him a mira
								mySight.SetActive(true);
							}

							// Closeness factor from 0.5 at the edge of targetingDistance to 1 at
							// zero range. At half range it is 0.75.
							float timeReloadGettingCloser=0.5f+(1-(distanceToDrone/myOwner.targetingDistance))*0.5f;
							newMiraColor=baseSightColor;
							newMiraColor.a=0.3f;
							sightRender.color=newMiraColor;
							
							RaycastHit hit;

							Vector3 sightTarget=aimingTarget.transform.position;
							// gun and aimingTarget must be set for any enemy with a sight.
							Vector3 calcRayOrigin=gun.transform.position;
							Vector3 calcRayDirection=sightTarget-gun.transform.position;
							Ray ray = new Ray(calcRayOrigin, calcRayDirection); 
							//place the mira on the ray at the distance of the drone
							Vector3 positionOnRay = ray.GetPoint(distanceToDrone);
							mySight.transform.position=positionOnRay;
							mySight.transform.LookAt(mySight.transform.position+(DroneGame.inst.mainCamera.transform.rotation*Vector3.forward),DroneGame.inst.mainCamera.transform.rotation*Vector3.up);
							//found some body part of the player- if the collider name is the drone, found it!
							   if(Physics.Raycast(ray,out hit)){
								  if(hit.collider){
									  //pushes the aiming target point 90% closer to the gun for the sake of the direct sight concept
									  Vector3 visualTarget=Vector3.Lerp(gun.transform.position,hit.point,.9f);
									  // The drone is recognised only by a collider name containing
									  // "newDrone".
									  if(hit.collider.name.IndexOf("newDrone")!=-1){
										  newMiraColor=baseSightColorAimed;
										  newMiraColor.a=Random.Range(0.3f,0.7f);
										  sightRender.color=newMiraColor;
										  droneAimed=true;
										  // The aimed sound plays once per lock. refreshAiming
										  // re-arms it.
										  if(newAiming){
											  myOwner.playAimedSound();
											  newAiming=false;
										  }
										  //INFLUENCE ON GAME
										  if(timetoReload<0){
											  //TIME TO RELOAD AN SHOOT

											  refreshAiming();
													if(myOwner.rocketThrower && myOwner.nextLaunchRocket()!=-1){
															myOwner.launchRocket();
														
													}else if(myOwner.hasGun){//THIS IS A SNIPER- FIRE THIS DIRECT!!!!
														Instantiate(myHitEffect,visualTarget,Quaternion.identity);
														//turn FLASH ON!
														flash.SetActive(true);
														DroneGame.inst.processLightExplosion(gameObject.transform.position,.3f);
														StartCoroutine(laterHideFlash());
														// Damage is 10–100% of myGunPower scaled by
														// closeness: at half range, power 100 gives 7.5–75.
														DroneGame.inst.Drone.Hit(Random.Range(timeReloadGettingCloser*myOwner.myGunPower/10,timeReloadGettingCloser*myOwner.myGunPower));
														DroneGame.inst.Drone.playHitSound();
														//EACH TURRET HAS A DIFFERENT DPS SETTED IN THE ENEMY SCRIPT
													}
										  }
										  timetoReload-=Time.deltaTime;
									  }else{
										  //not found body part that is the sight target - refresh reload logic
										  refreshAiming();
									  }

								  }else{
									  refreshAiming();
								  }
								  
								}else{
									refreshAiming();
								}
					}else{
							if(mySight.activeSelf){
								//if the monster/turret is no aiming the drone but is deactivated the sight, deactivate this
								mySight.SetActive(false);
							}
							//the monster cant find the drone - reset the timings
							refreshAiming();
					}
				}
			}
		}
	}
	
	IEnumerator laterHideFlash(){
			// The flash stays visible for 0.1 s.
			yield return new WaitForSeconds(0.1f);
			flash.SetActive(false);
	}
}
