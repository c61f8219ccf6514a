/*
 * Moves a targeting-sight sprite toward the current Enemy, turns a drone container to face it, and
 * swaps HUD sprites for aim progress, distance, life and overheating. Each frame Update calls
 * updateFnc. While MyTarget is set, aim progress grows and a HOTween tween turns the drone. When
 * the target is lost, resetAiming runs once and tweens the sight and drone back to their starting
 * pose. The rotation tweens animate the public field runningTweenRotationVector, and
 * tweenEnginesUpdate copies it onto the container. So the field must stay public and keep its name
 * for HOTween to find it.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

public class GunSight : MonoBehaviour
{
	
	public  Enemy			MyTarget;
	private SpriteRenderer	render;
	private SpriteRenderer	renderOverheating;
	private SpriteRenderer	renderAiming;
	private SpriteRenderer	renderMyLife;
	private SpriteRenderer	renderAimingDistance;
	

	
	public GameObject	gunAimed;
	public GameObject	gunAiming;
	public GameObject   myLifeSprite;
	public GameObject   aimingDistanceSprite;
	public GameObject 	overheatingSprite;
	
	public Sprite[]	aimingSprites;
	public Sprite[]	myLifeSprites;
	public Sprite[] distanceAimingSprites;
	public Sprite[] overheatingSprites;
	
	private float			distanceToCamZ;
	private Enemy lastTarget;
	
	/// <summary>
	/// Aim progress, from 0 up to about maxTargetingNum. It restarts at 0 whenever the target
	/// changes.
	/// </summary>
	private float targetingNum = 0;
	
	public bool dynamicAiming = true;
	private bool wasdynamicAiming = true;
	
	private Vector3 initRotation;
	
	public float	maxTargetingNum = 0.6f;
	public float	targetingSpeed = 0.003f;
	public float	clippingReduction = 1f;
	
	/// <summary>
	/// Overwritten in Start with the sight's starting local position, which resetAiming tweens back
	/// to.
	/// </summary>
	private Vector3 droneFrontSightPosition = new Vector3(0,-1.5f,14);

	private Tweener TW_move;
	private Tweener TW_rotate;
	public GameObject myDroneContainer;
	/// <summary>
	/// True while a turn tween is running; new turns are held back until tweenRotateReady clears
	/// it.
	/// </summary>
	private bool isRotating;
	public Vector3 runningTweenRotationVector;

	public AudioClip EngineSounds;
	
    void Start()
    {
		render			  		= (SpriteRenderer)GetComponent (typeof(SpriteRenderer));
		
		renderAiming      		= (SpriteRenderer)gunAiming.GetComponent (typeof(SpriteRenderer));
		renderMyLife      		= (SpriteRenderer)myLifeSprite.GetComponent (typeof(SpriteRenderer));
		renderAimingDistance 	= (SpriteRenderer)aimingDistanceSprite.GetComponent (typeof(SpriteRenderer));
		renderOverheating 		= (SpriteRenderer)overheatingSprite.GetComponent (typeof(SpriteRenderer));
		
		
		initRotation = transform.localEulerAngles;
		// Keeps the sight's starting place so resetAiming can return it there.
		droneFrontSightPosition = transform.localPosition;
		
		setAimed (false);
		
    }
	
	
	public void setupMyLife(float percentage){
		
		if (DroneGame.inst.IsDemo) return;
		
		int  numOfSprites 		= myLifeSprites.Length;
		// The value becomes an index as it is, with no scaling: 37.6 gives sprite 38, and values
		// at or above the array length are held to the last sprite.
		int  percentageToSprites = Mathf.RoundToInt(percentage);
		
		if (percentageToSprites < 0)  percentageToSprites = 0;
		if (percentageToSprites >= numOfSprites)  percentageToSprites = numOfSprites - 1;
		
		renderMyLife.sprite = myLifeSprites[percentageToSprites];
		
	}
	
	private void OnDisable(){
		
		StopAllCoroutines();
		
	}
	
	private void updateFnc(){
	
		if (MyTarget != null) {
			
			//do vystredu
			
			if (MyTarget != lastTarget) {
				targetingNum = 0;
			}
			
			// Grows by a fixed amount each frame, so the lock-on time depends on frame rate. With
			// 0.6 and 0.003 it takes 200 frames.
			if ( targetingNum <  maxTargetingNum) targetingNum += targetingSpeed;
			
			TweenParms 	parms = new TweenParms ();
			
			Vector3  screenPoint  =  DroneGame.inst.mainCamera.WorldToScreenPoint (MyTarget.gameObject.transform.position);
			// Projects the target to the screen, then back into the world just beyond the near
			// clip plane. This keeps the sight over the target on screen but in front of other
			// geometry.
			Vector3 wpoint = DroneGame.inst.mainCamera.ScreenToWorldPoint (new Vector3 (screenPoint.x, screenPoint.y, DroneGame.inst.mainCamera.nearClipPlane + clippingReduction));
						
			
			// Lerps from the current position each frame, so the sight closes a growing share of
			// the gap and eases in rather than jumping.
			Vector3 newTargetingVector = Vector3.Lerp (gameObject.transform.position,wpoint, targetingNum);
			
			
			if(dynamicAiming != wasdynamicAiming){
				resetAiming();
			}
			wasdynamicAiming = dynamicAiming;
			
			float distToTargetScreenperc = (1 - (Vector3.Distance (transform.position, MyTarget.transform.position) / DroneGame.inst.aimingDistance));
			
			distToTargetScreenperc += distToTargetScreenperc * 0.6f;
			
			if (distToTargetScreenperc > 1) {
				distToTargetScreenperc = 1;
			} else if (distToTargetScreenperc < 0) {
				distToTargetScreenperc = 0;
			}
				
			// Maps 0..1 onto indices 0..50, held to the last sprite in the array.
			int valueToSprites =  Mathf.RoundToInt(distToTargetScreenperc * 100 /2);	

			if (valueToSprites >= distanceAimingSprites.Length - 1)  valueToSprites = distanceAimingSprites.Length - 1;
			
			renderAimingDistance.sprite = distanceAimingSprites[valueToSprites];
			
			
			float targetingPercentage = ((targetingNum / maxTargetingNum));
			
			// The gun counts as aimed once progress passes 90% of maxTargetingNum.
			if (targetingPercentage > 0.9f) {
				setAimed (true);
			}else {
				setAimed(false);
			}
			
			
			int valueToTargetingSprites =  Mathf.RoundToInt((aimingSprites.Length - 1) * targetingPercentage);				
			
			
			renderAiming.sprite = aimingSprites[valueToTargetingSprites];
			
			transform.position = newTargetingVector;
			
			if (dynamicAiming == true) {			
				
	            
	            // Angle in degrees from the drone to the target on the XZ plane, measured from +X.
	            float degree = Mathf.Atan2(MyTarget.gameObject.transform.position.z - myDroneContainer.transform.position.z, MyTarget.gameObject.transform.position.x - myDroneContainer.transform.position.x) * 180 / Mathf.PI;
				
				// Turns the math angle into a Unity yaw measured from +Z. A target straight ahead
				// along +Z gives 90° and yaw 0, and a target along +X gives 0° and yaw 90.
				Vector3 newRot = new Vector3( 0f ,-1f*(degree - 90f),0f); 
								
				
				 // Starts a 0.5 s turn only when none is running. Until it finishes, the target's
				 // new bearing is ignored.
				 if(isRotating == false){
		                isRotating = true;
		                if (TW_move != null) TW_move.Kill();
		                if (TW_rotate != null) TW_rotate.Kill();
	                	parms.Prop ("runningTweenRotationVector", newRot);
		                parms.OnUpdate (tweenEnginesUpdate);
		                parms.OnComplete (tweenRotateReady);
		                parms.Ease (EaseType.EaseInSine);
		                TW_move = HOTween.To (this ,0.5f,  parms);
				}
			}
			
			// Cleared so the next frame without a target runs resetAiming once.
			aimingReset = false;
		} else {
			
			// The flag limits resetAiming to the first frame without a target, so a new reset
			// tween does not start each frame.
			if (aimingReset == false) {
				aimingReset = true;
				resetAiming ();
			}
		}
		// Billboards the sight so it faces the same way as the camera.
		transform.LookAt(transform.position + DroneGame.inst.mainCamera.transform.rotation * Vector3.forward,
		DroneGame.inst.mainCamera.transform.rotation * Vector3.up);

		// Kept for the next frame, to spot a target change and restart the aim progress.
		lastTarget = MyTarget;
	}
	
	private bool    aimingReset = false;
	
	private void Update(){
		updateFnc ();
		}
	
	private  void setAimed (bool vis)
	{
		
		gunAimed.gameObject.SetActive (vis);
	}
	
	
	
	//{tween // Zde zacina tween pro svislou rotace celeho dronu}//
	
	
	private void tweenEnginesUpdate(){
		
		// Runs on every tween step; the tween animates only this field, so the container turns
		// only through this copy.
		myDroneContainer.transform.localEulerAngles = runningTweenRotationVector;
		
	}
	
	private void tweenRotateReady(){
		
		isRotating = false;
	}
	
	#region controle metody
	
	public void setupOverheating(float valuePercentage){
		
		int maximalOverheatingSprite = 50;
		
		// Inverted scale: 0.3 gives round(0.7 × 50) = 35, and 1 gives sprite 0.
		int valueToSprites =  Mathf.RoundToInt((1f - valuePercentage) * maximalOverheatingSprite);
		
		if (valueToSprites < 0) {
			valueToSprites = 0;
		} else if (valueToSprites >= maximalOverheatingSprite) {
			valueToSprites = maximalOverheatingSprite;
		}
		
		renderOverheating.sprite = overheatingSprites[valueToSprites];
		
	}
	
	
	public void resetAiming(){
		
		
		if (TW_move != null) TW_move.Kill ();
		
		renderAiming.sprite 		= aimingSprites[0];
		renderAimingDistance.sprite = distanceAimingSprites[0];
		
		setAimed (false);
		
		// Cleared here because the reset turn tween has no OnComplete to clear it.
		isRotating			 = false;
		transform.localEulerAngles = initRotation;

	
		TweenParms 	parms = new TweenParms ();
		
		
		// tween position
	    Vector3 newPosition = droneFrontSightPosition;
	    parms.Prop("localPosition", newPosition);
		parms.Ease(EaseType.EaseInSine);
		TW_move = HOTween.To(transform, 1f, parms);
		
		// tween dron rotation
		TweenParms parmsRotation = new TweenParms ();
		Vector3 newRotation = new Vector3( 0,0,0);
		parmsRotation.Ease (EaseType.EaseInSine);
		
		parmsRotation.Prop ("runningTweenRotationVector", newRotation);
        parmsRotation.OnUpdate (tweenEnginesUpdate);
        // Kept apart from TW_move, so a new turn stops it.
        TW_rotate = HOTween.To (this ,0.5f,  parmsRotation);
	}
	
	#endregion
}
