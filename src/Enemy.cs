/*
 * Runs one destructible enemy unit. Hits arrive through Damage or youHitMe, and when life reaches
 * zero the unit pays out coins and credits, spawns effects, hides parts, pushes debris with
 * physics, plays explosion audio and swaps in a fractured model. Movement comes from HOTween
 * tweens that animate mySpeed, locrotAngle and the transform, while FixedUpdate turns mySpeed and
 * panicMove into rigidbody force and drives helicopters. OnEnable records the starting pose and
 * schedules laterMove, and OnDisable stops coroutines and leaves a restart flag that FixedUpdate
 * acts on. Soldiers pass through playAnimationRun, walkDelayed, the AnimWalkingStarted and
 * AnimIddleStarted callbacks and walkFinished before they may aim.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using System.Collections.Generic;

public class Enemy : MonoBehaviour
{
    /* START VALUE SECTION */
    public int myID;
    /// <summary>
    /// Lowered by youHitMe. Awake copies it into myStartLife so that resetEnemyState can restore
    /// it.
    /// </summary>
    public float myLife = 10f;
    public float targetingDistance = 55f; // how far is enemi from drone when start firing
    public float myGunPower = 1f;
    public float myRocketPower = 50f;
    public bool hasGun = true;
    public float reloadTime = 3;
    /// <summary>
    /// Added to DroneObject.CREDITS once, on the hit that takes life to zero or below.
    /// </summary>
    public float myCreditValue = 5;
    public float myCoinsValue = 1;
    /// <summary>
    /// When true, OnEnable fills Rockets from the children of rocketsContainer, and death hides
    /// that container, so rocketsContainer must be assigned.
    /// </summary>
    public bool rocketThrower = false;
    public bool isHeli;
    public bool isBlockingDrone;
    public GameObject rocketsContainer;
    /* END VALUE SECTION */
    
    
    /* START SHOW HIDE EFFECT SECTION */
    public GameObject myHitEffect;
    /// <summary>
    /// When this list is non-empty, death spawns one random entry and ignores myHitEffect.
    /// </summary>
    public GameObject[] myHitEffectsList;
    public GameObject fireeffect;
    public AudioClip explosionSound;
    /// <summary>
    /// When this list is non-empty, one random clip plays at the drone's position and
    /// explosionSound is skipped.
    /// </summary>
    public AudioClip[] explosionSounds;
    public AudioClip aimedSound;
    public AudioClip aimedRocketSound;
    public GameObject[] objectsToHideAfterCollision;
    /// <summary>
    /// Only entries whose Collider has an attached Rigidbody get the explosion force.
    /// </summary>
    public GameObject[] objectsToAddForceAfterCollision;
    public GameObject MyFracturedObject;
    /* END SHOW HIDE EFFECT SECTION */
    
   
    
    /* START HERE INTERNAL VARIABLES */
    public static int enemiesKilled  = 0;
    /// <summary>
    /// Damage ignores calls while this is false. youHitMe clears it and zapnout sets it again 0.5 s
    /// later, so Damage lands at most about once per half second.
    /// </summary>
    private bool zapnuto = true;
    private AudioSource soundPlayer;
    /// <summary>
    /// Filled in child order on enable; nextLaunchRocket searches it by index.
    /// </summary>
    private List<ProjectileEnemy> Rockets = new List<ProjectileEnemy>();
    public bool isDestroyed;
    public bool isCivil;
    public bool IAmReady = false;
    private Collider myCollider;
    public bool IAmOnShip = false;
    /// <summary>
    /// OnDisable sets this on a living unit and FixedUpdate consumes it to restart laterMove. While
    /// it is set, OnEnable skips its own start, so only one move loop begins.
    /// </summary>
    private bool restartCoroutine = false;
    private float myStartLife;
    /* END HERE INTERNAL VARIABLES */
    
    
	/* START MOVEMENT VARIABLES */
	public bool goAndStop = false;
    /// <summary>
    /// Tweened in laterMove and set by AnimWalkingStarted. FixedUpdate multiplies it by 900 to get
    /// forward force.
    /// </summary>
    public float mySpeed = 0;
    public bool CanMove = false;
    public bool IAmHuman = false;
    public float maxSpeed = 10;
    public bool JustMove = true;
    public bool MoveAndRotate = true;
    public bool rotateLeft = true;
    /// <summary>
    /// laterMove reverses direction once the unit is farther than moveMaxDist*maxSpeed from
    /// myInitPosition, for example 1*10 = 10 units.
    /// </summary>
    public float moveMaxDist = 1f;
    public float rotateFactor = 1;
    public bool randomFwd = true;
    public float AutoMaxTime = 6; // time for start-end movement 6*(1/4)=1,5s for start-stop movement
    /// <summary>
    /// Set once laterMove has actually started a move. FixedUpdate applies no force before that.
    /// </summary>
    private bool myMoveStarted = false;
    /// <summary>
    /// Decays by 1% each FixedUpdate and snaps to zero once its magnitude drops under 0.5. For
    /// example, 1.0 falls below 0.5 after 69 steps (0.99^69 ≈ 0.4998).
    /// </summary>
    public float panicMove = 0;
    /// <summary>
    /// Largest random x offset from myInitPosition that MoveHeli picks.
    /// </summary>
    private float maxX = 10;
    /// <summary>
    /// Tween target. updatelocrot adds its current value to the local y angle on every tween
    /// update, so the turn accumulates over the tween.
    /// </summary>
    public float locrotAngle = 0;
    public bool isCloseToDrone = false;
    public bool fwd = false;
	public bool willHeliLookAt = false;
    private bool wasdestroyed = false;
    /// <summary>
    /// True while a helicopter tween runs. FixedUpdate calls MoveHeli only when it is false, and
    /// moveCompleted clears it, which chains one move after another.
    /// </summary>
    private bool tweenMove = true;
    /// <summary>
    /// Makes the helicopter approach, or the switch to MoveHeli, happen only once.
    /// </summary>
    private bool heliLaunched = false;
    private bool moveLeft = false;
    /// <summary>
    /// A y of exactly zero means there is no approach position: FixedUpdate goes straight to
    /// MoveHeli, and OnEnable keeps the actual position as myInitPosition.
    /// </summary>
    public Vector3 finalHeliPosition;
    /* END MOVEMENT VARIABLES */
    
    
    /* START HERE ANIMATION VARIABLES */
    private bool coroutineStarted = false;
    private bool floatup = true;
    /// <summary>
    /// Set by walkFinished. Until then AnimIddleStarted does nothing.
    /// </summary>
    private bool finishedWalkingDelayed = false;
    /// <summary>
    /// Makes AnimWalkingStarted act only on its first call.
    /// </summary>
    private bool isWalking = false;
    private Animator myAnimator;
    public GameObject animatedObject;
	public GameObject notAnimatedObject;
    public bool canSoldierStartAiming = false; // soldier will try to fire drone
    /// <summary>
    /// playAnimationRun does nothing for 0. Values 1, 2 and 3 choose the GoWalk, GoRunSlow and
    /// GoRun triggers and speeds of 1, 1.8 and 2.5.
    /// </summary>
    public int walkType = 0; // walk speed none,slow,fast
    public float walkingTime = 2f;
    /// <summary>
    /// Makes playAnimationRun one-shot; nothing in this class clears it.
    /// </summary>
    private bool runStarted = false;
	/// <summary>
	/// Captured in OnEnable. laterMove measures distance from it, and MoveHeli oscillates around
	/// it.
	/// </summary>
	public Vector3 myInitPosition;
    public Quaternion myInitRotation;
     /* END ANIMATION VARIABLES */

       void setupInitValues()
      {
     
      }
    /// <summary>
    /// Awake runs once, before the first OnEnable, so myStartLife keeps the configured life even
    /// after the unit is damaged and re-enabled.
    /// </summary>
    void Awake()
    {
        myStartLife = myLife;
    }
    /// <summary>
    /// Only the fire effect, the destroyed flag, life and the shared kill count are restored here.
    /// </summary>
    public void resetEnemyState()
    {
        setupInitValues();
        if (fireeffect != null)
        {
            fireeffect.SetActive(false);
        }
        isDestroyed = false;
        myLife = myStartLife;
        // The counter is static, so resetting any one enemy clears the count for all of them.
        enemiesKilled = 0;
     }

    /// <summary>
    /// Uses the unit's own position as the impact point.
    /// </summary>
    public void Damage(float killValue)
    {
        if (!zapnuto) return;
        youHitMe(killValue, this.gameObject.transform.position);
    }
    
	public void zapnout(){
		zapnuto = true;
	}
	
    /// <summary>
    /// Each call subtracts killValue. For example, life 10 hit by 4 three times goes 6, 2, -2 and
    /// dies on the third hit. The death branch runs once, because isDestroyed then blocks every
    /// later hit.
    /// </summary>
    public void youHitMe(float killValue, Vector3 impactPosition)
    {
        zapnuto = false;
        Invoke("zapnout",0.5f);
        
        // The gate is closed and its reopening scheduled even for an already destroyed unit,
        // before this return.
        if (isDestroyed) return;
        myLife -= killValue;
       
        if (myLife <= 0)
        {
            stopSounds();
            // Civil units die without adding to the kill count.
            if (!isDestroyed && !isCivil)
            {
                enemiesKilled++;
            }
            isDestroyed = true;
            if (!IAmHuman)
            {
            /* Shock */
            DroneGame.inst.shakeMyCam(Random.Range(0.2f, 0.6f));
            }
            DroneObject.COINS += myCoinsValue;
            DroneObject.CREDITS += myCreditValue;
            DroneGame.inst.updateScores();
            //any hit effects?
            if (myHitEffectsList.Length > 0)
            {
                int hits = Random.Range(0, myHitEffectsList.Length);
                Instantiate(myHitEffectsList[hits], impactPosition, Quaternion.identity);

            }
            else if (myHitEffect != null)
            {
                Instantiate(myHitEffect, impactPosition, Quaternion.identity);
            }

            if (fireeffect != null)
            {
                fireeffect.SetActive(true);
            }
            //hide unnecessary parts
            if (objectsToHideAfterCollision.Length > 0)
            {
                for (int i = 0; i < objectsToHideAfterCollision.Length; i++)
                {
                    objectsToHideAfterCollision[i].SetActive(false);
                }
            }
            //enable objects with Physic and add explosion force
            if (objectsToAddForceAfterCollision.Length > 0)
            {
                for (int f = 0; f < objectsToAddForceAfterCollision.Length; f++)
                {
                    Collider tempCld = objectsToAddForceAfterCollision[f].gameObject.GetComponent<Collider>();
                    if (tempCld != null && tempCld.attachedRigidbody != null)
                    {
                        Vector3 exPos = objectsToAddForceAfterCollision[f].gameObject.transform.position;
                        // Jitters the explosion origin around the part and puts it 1 to 3 units
                        // below, so parts are pushed upward; force is 100 to 400 and radius 10 to
                        // 70.
                        exPos.z += Random.Range(-3f, 3f);
                        exPos.y -= Random.Range(1f, 3f);
                        exPos.x += Random.Range(-2f, 3f);
                        tempCld.attachedRigidbody.AddExplosionForce(Random.Range(100f, 400f), exPos, Random.Range(10f, 70f));
                    }
                }
            }
        // The stored "sound" setting is on a 0–100 scale, and the default of 50 gives a volume of
        // 0.5.
        soundPlayer.volume = (PlayerPrefs.GetFloat("sound", 50f))/100;
            if (explosionSounds.Length > 0)
            {
                AudioSource.PlayClipAtPoint(explosionSounds[Random.Range(0, explosionSounds.Length)], DroneGame.inst.Drone.transform.position);
            }
            else
            {
                soundPlayer.PlayOneShot(explosionSound);
            }
            
            // Ship-mounted units keep their rigidbody and collider.
            if (myCollider != null && myCollider.attachedRigidbody != null && !IAmOnShip)
            {
                Destroy(myCollider.attachedRigidbody);
                myCollider.enabled = false;
            }
            if (rocketThrower)
            {
                rocketsContainer.gameObject.SetActive(false);
            }
            MeshRenderer meshr = GetComponent<MeshRenderer>();
            if (meshr != null)
            {
                meshr.enabled = false;
            }
            // Fractured chunks get a weaker push for humans (10 to 50) than for machines (100 to
            // 400). laterShowChunks turns their renderers on 0.05 s later.
            if (MyFracturedObject != null)
            {
                MyFracturedObject.SetActive(true);
                FracturedObject temp = MyFracturedObject.gameObject.GetComponent<FracturedObject>();
                temp.enabled = true;
                if (IAmHuman)
                {
                   temp.Explode(transform.position, Random.Range(10f, 50f));
                }
                else
                {
                 temp.Explode(transform.position, Random.Range(100f, 400f));
                }
               
                StartCoroutine(laterShowChunks());
            }

            DroneGame.inst.processLightExplosion(this.gameObject.transform.position, 0.9f);
            if (IAmOnShip)
            {
                // The Ship is looked up two transform levels up, so a ship-mounted unit needs a
                // parent and a grandparent.
                Ship sf = (Ship)transform.parent.gameObject.transform.parent.gameObject.GetComponent(typeof(Ship));
                if (sf != null)
                {
                    sf.oneEnemyOut();
                }
            }
        }
    }
	
	
	
	/// <summary>
	/// Marks the owning Ship ready, using the same grandparent lookup as youHitMe.
	/// </summary>
	public void actvateShip(){
	if (IAmOnShip)
            {
                Ship sf = (Ship)transform.parent.gameObject.transform.parent.gameObject.GetComponent(typeof(Ship));
                if (sf != null)
                {
                    sf.isReady = true;
                }
            }
	}
    /// <summary>
    /// StopAllCoroutines also kills a pending laterMove, which is why a living unit flags a
    /// restart.
    /// </summary>
    void OnDisable()
    {
        if (!isDestroyed)
        {
            restartCoroutine = true;
        }
        StopAllCoroutines();
    }
    
    /// <summary>
    /// Both comparisons are strict, so a unit exactly on minxGlob or maxxGlob counts as outside.
    /// </summary>
    bool isInsideGameBounds(){
	 bool returnValue = false;
    	if(DroneGame.inst.minxGlob<this.gameObject.transform.position.x){
     	 if(DroneGame.inst.maxxGlob>this.gameObject.transform.position.x){
     		returnValue=true;
     	 	}
     	}
    return returnValue;
    }
    
    /// <summary>
    /// Polling move loop. If the unit is alive, near the drone and in bounds, a human starts
    /// running and any other unit gets speed and turn tweens. Otherwise it retries after 1 to 2 s.
    /// </summary>
    IEnumerator laterMove(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        bool fired = false;
        if (myCollider != null && !isDestroyed && myCollider.attachedRigidbody != null && isCloseToDrone && isInsideGameBounds())
        {
          
            if (IAmHuman)
            {
                fired = true;
                playAnimationRun();
            }
            else
            {
                TweenParms parms_start = new TweenParms();
                parms_start.Ease(EaseType.EaseOutQuart);
                mySpeed = 0f;
                float currspeed = 0;
                float dist = Vector3.Distance(myInitPosition, this.transform.position);
                if (fwd)
                {
                    currspeed =  maxSpeed;
                }
                else
                {
                    currspeed = -1* maxSpeed;
                }

                // Example: fwd true with maxSpeed 10 and moveMaxDist 1. At a distance of 12 from
                // the start, 12 > 10, so the speed flips to -10 and the unit heads back.
                if (dist > moveMaxDist * maxSpeed)
                {
                    currspeed *= -1;
                }

                parms_start.Prop("mySpeed", currspeed);
                // This second Ease call replaces EaseOutQuart, so speed ramps up linearly.
                parms_start.Ease(EaseType.Linear);
                float tottime = AutoMaxTime;
                // With AutoMaxTime 6, subtime is 1.5: speed ramps up over 0–1.5 s, holds, and the
                // end tween, delayed 4.5 s, ramps it to zero by 6 s.
                float subtime = tottime / 4f;


                if (JustMove)
                {
                    HOTween.To(this, subtime, parms_start);
                    TweenParms parms_end = new TweenParms();
                    parms_end.Ease(EaseType.EaseOutQuart);
                    parms_end.Delay(3 * subtime);
                    parms_end.Prop("mySpeed", 0);
                    HOTween.To(this, subtime, parms_end);
                }
                if (MoveAndRotate)
                {
                    TweenParms parms_start2 = new TweenParms();
                    float maxRtoNum = rotateFactor;
                    if (rotateLeft)
                    {
                        maxRtoNum *= -1;
                    }
                    float locrot = Random.Range( maxRtoNum/2, maxRtoNum);
                    locrotAngle = 0;
                    parms_start2.Prop("locrotAngle", locrot);
                    parms_start2.Ease(EaseType.EaseInOutSine);
                    parms_start2.OnUpdate(updatelocrot);
                    // The turn starts after a random delay of up to half the cycle, 0 to 3 s when
                    // AutoMaxTime is 6.
                    parms_start2.Delay(Random.Range(0, subtime * 2));
                    HOTween.To(this, subtime, parms_start2);
                }
                fired = true;
                if (!goAndStop)
                {
                    // Unless goAndStop is set, the next move is scheduled 5 to 8 s after this
                    // cycle ends.
                    StartCoroutine("laterMove", tottime+Random.Range(5f,8f));
                }
            }
            // Flips direction after every started move, humans included.
            if (randomFwd)
            {
                fwd = !fwd;
            }
        }
        if (!fired)
        {
            StartCoroutine("laterMove", Random.Range(1f, 2f));
        }
        else
        {
            myMoveStarted = true;
        }
       
    }
    
    /// <summary>
    /// Humans scale each step randomly by -1 to 1, so their heading jitters instead of turning
    /// smoothly.
    /// </summary>
    void updatelocrot()
    {
        Vector3 euler = transform.localEulerAngles;
        if (IAmHuman)
        {
            euler.y += locrotAngle* Random.Range(-1f,1f);
            transform.localEulerAngles = euler;
        }
        else
        {
            euler.y += locrotAngle;
            transform.localEulerAngles = euler;
        }
    }
    
    /// <summary>
    /// The unit reports itself ready 4 s after each enable.
    /// </summary>
    IEnumerator laterActivate()
    {
        yield return new WaitForSeconds(4);
        IAmReady = true;
    }
    IEnumerator laterShowChunks()
    {
        yield return new WaitForSeconds(0.05f);
        FracturedObject temp = MyFracturedObject.gameObject.GetComponent<FracturedObject>();
        List<FracturedChunk> flist = temp.ListFracturedChunks;
        for (int i = 0; i < flist.Count; i++)
        {
            FracturedChunk fc = flist[i];
            MeshRenderer fMesh = fc.gameObject.GetComponent<MeshRenderer>();
            fMesh.enabled = true;
        }
    }
    /// <summary>
    /// Handles, in order: the pending move restart, helicopter facing and oscillation, applying
    /// movement force, and the one-time helicopter approach.
    /// </summary>
    void FixedUpdate()
    {
        if (restartCoroutine)
        {
            if (CanMove)
            {
                StartCoroutine("laterMove", Random.Range(1f, 2f));
            }
            restartCoroutine = false;
        }
        if (!isDestroyed && isHeli)
        {
	   	    if (!DroneGame.isGameOver && willHeliLookAt)
	    	{
           		 this.gameObject.transform.LookAt(DroneGame.inst.Drone.transform.position);
	    	}
            if (!tweenMove)
            {
                MoveHeli();
            }
        }
        if (!isDestroyed && myMoveStarted)
        {
            if (CanMove)
            {
               if(isInsideGameBounds()){
                if (mySpeed != 0 || panicMove != 0)
                {
                    // Example: mySpeed 10, panicMove 0 and fixedDeltaTime 0.02 give 10*900*0.6 =
                    // 5400 along forward each step.
                    myCollider.attachedRigidbody.AddForce((transform.forward * mySpeed * 900f + transform.forward * panicMove * 60f) * (30f * Time.fixedDeltaTime));
                    if (panicMove != 0)
                    {
                        panicMove *= 0.99f;
                        if (Mathf.Abs(panicMove * 100f) < 50f)
                        {
                            panicMove = 0;
                        }
                    }
                }
              }
             }
        }
        //HELIs  ONLY  part heli moves
        if (!isDestroyed && isCloseToDrone && isHeli && !heliLaunched)
        {
            // The approach tweens localPosition for 8 s. When it completes, moveCompleted clears
            // tweenMove and the MoveHeli cycle begins. tweenMove starts true, so MoveHeli cannot
            // run before then.
            if (finalHeliPosition.y != 0)
            {
                TweenParms parms_end = new TweenParms();
                parms_end.Prop("localPosition", finalHeliPosition);
                parms_end.Ease(EaseType.EaseInOutCubic);
                parms_end.OnComplete(moveCompleted);
               
                    HOTween.To(transform, 8, parms_end);
            }
            else
            {
                tweenMove =false;
            }
            heliLaunched = true;
        }
    }

    #region moveHeli And Soldier


    /// <summary>
    /// Alternates sides on each call, picking x in [init-10, init] or [init, init+10] when maxX is
    /// 10, then tweens there over 5 s after a 0 to 3 s delay.
    /// </summary>
    void MoveHeli()
    {
        tweenMove = true;
        moveLeft = !moveLeft;
        float myX = myInitPosition.x;
        if (moveLeft)
        {
            myX -= Random.Range(0, maxX);
        }
        else
        {
            myX += Random.Range(0, maxX);
        }
        Vector3 pos = myInitPosition;
        pos.x = myX;
        TweenParms parms_end = new TweenParms();
        parms_end.Prop("position", pos);
        float mydel = Random.Range(0f, 3f);
        parms_end.Delay(mydel);
        parms_end.Ease(EaseType.EaseInOutCubic);
        parms_end.OnComplete(moveCompleted);
        HOTween.To(transform, 5, parms_end);
    }

    void moveCompleted()
    {
        tweenMove = false;
    }

    /// <summary>
    /// Flips floatup after one second; floatingdown flips it back.
    /// </summary>
    IEnumerator floatingup()
    {
        coroutineStarted = true;
        yield return new WaitForSeconds(1);
        floatup = false;
        coroutineStarted = false;
    }

    IEnumerator floatingdown()
    {
        coroutineStarted = true;
        yield return new WaitForSeconds(1);
        floatup = true;
        coroutineStarted = false;
    }

    /// <summary>
    /// Freezes physics and requests idle. AnimIddleStarted acts only after finishedWalkingDelayed
    /// is set here.
    /// </summary>
    IEnumerator walkFinished(float finishtime)
    {
        yield return new WaitForSeconds(finishtime);
        GetComponent<Rigidbody>().isKinematic = true;
        myAnimator.SetTrigger("GoIddle");
        finishedWalkingDelayed = true;
    }

    /// <summary>
    /// Sets the walk speed once, tweens a turn over half of walkingTime, and schedules walkFinished
    /// after walkingTime plus up to 20% more. For example, 2 s gives 2 to 2.4 s.
    /// </summary>
    public void AnimWalkingStarted()
    {
        if (!isWalking)
        {
            isWalking = true;

            if (walkType == 1)
            {
                mySpeed = 1;
            }
            else if (walkType == 2)
            {
                mySpeed = 1.8f;
            }
            else if (walkType == 3)
            {
                mySpeed = 2.5f;
            }
            if (MoveAndRotate)
            {
                TweenParms parms_start2 = new TweenParms();
                float maxRtoNum = rotateFactor;
                if (rotateLeft)
                {
                    maxRtoNum *= -1;
                }
                float locrot = Random.Range(maxRtoNum / 2, maxRtoNum);
                locrotAngle = 0;
                parms_start2.Prop("locrotAngle", locrot);
                parms_start2.Ease(EaseType.EaseOutBounce);
                parms_start2.OnUpdate(updatelocrot);
                parms_start2.Delay(Random.Range(0, walkingTime / 2));
                HOTween.To(this, walkingTime / 2, parms_start2);
            }
            StartCoroutine("walkFinished", walkingTime + Random.Range(0, 0.2f * walkingTime));
        }
    }

    /// <summary>
    /// Stops movement. Non-civil units then switch to the static model and may start aiming.
    /// </summary>
    public void AnimIddleStarted()
    {
        if (isWalking && finishedWalkingDelayed)
        {
            mySpeed = 0;
            myCollider.attachedRigidbody.velocity = Vector3.zero;
            if (!isCivil)
            {
                animatedObject.SetActive(false);
                notAnimatedObject.SetActive(true);
                canSoldierStartAiming = true;
            }
        }
    }

    /// <summary>
    /// Non-civil fast runners are downgraded to a slow run with double the walking time, for
    /// example 2 s becomes 4 s.
    /// </summary>
    public void playAnimationRun()
    {
        if (runStarted)
        {
            return;
        }
        runStarted = true;
        if(walkType==0){
		    return;
		}
        
         if (walkType == 3 && !isCivil)
         {
             walkType = 2;
             walkingTime = 2*walkingTime;
         }
        StartCoroutine("walkDelayed", Random.Range(0.1f, 0.4f));
      }

    IEnumerator walkDelayed(float finishtime)
    {
        yield return new WaitForSeconds(finishtime);
        
        animatedObject.SetActive(true);
        notAnimatedObject.SetActive(false);
        // The body must be non-kinematic for FixedUpdate's forces to move it; walkFinished makes
        // it kinematic again.
        GetComponent<Rigidbody>().isKinematic = false;
        if (walkType == 1)
        {
            myAnimator.SetTrigger("GoWalk");
        }
        else if (walkType == 2)
        {
            myAnimator.SetTrigger("GoRunSlow");
        }
        else if (walkType == 3)
        {
            myAnimator.SetTrigger("GoRun");
        }

        
    }
#endregion
    /// <summary>
    /// Re-captures the pose on every enable, hides the animated and fractured models, and schedules
    /// readiness and movement.
    /// </summary>
    void OnEnable()
    {
        myInitPosition = transform.position;
        myInitRotation = transform.rotation;
        
        if(finalHeliPosition.y!=0){
        // finalHeliPosition is local to the parent; converting it to world space makes MoveHeli
        // oscillate around the approach target.
        myInitPosition = transform.parent.TransformPoint(finalHeliPosition);
		}
        
        if (animatedObject != null)
        {
            myAnimator = animatedObject.GetComponent<Animator>();
            animatedObject.SetActive(false);// because OFF animator leads to stop colider inside object
        }
        soundPlayer = GetComponent<AudioSource>();
        if (MyFracturedObject != null)
        {
            MyFracturedObject.SetActive(false);
        }
        setupInitValues();
        myCollider = GetComponent<Collider>();
        // Random.Range with ints returns 0 to 99, so the check passes for 51 to 99, 49 times in
        // 100.
        if (randomFwd && Random.Range(0, 100) > 50)
        {
            fwd = true;
        }
        StartCoroutine("laterActivate");
        if (rocketThrower)
        {
            // A child without ProjectileEnemy adds a null entry, which nextLaunchRocket skips.
            foreach (Transform child in rocketsContainer.transform)
            {
                ProjectileEnemy pre = (ProjectileEnemy)child.gameObject.GetComponent(typeof(ProjectileEnemy));
                Rockets.Add(pre);
            }
        }

        if (CanMove)
        {
            // A unit re-enabled alive gets its move back from FixedUpdate.
            if (!restartCoroutine)
            {
                StartCoroutine("laterMove", Random.Range(1f, 2f));
            }
        }
        else if(IAmHuman)
        {
            canSoldierStartAiming = true;
        }
    }

    /// <summary>
    /// Returns the index of the first non-null, unlaunched rocket, or -1 when the list is empty or
    /// fully used.
    /// </summary>
    public int nextLaunchRocket()
    {
        int retnum = -1;
        for(int i = 0; i < Rockets.Count; i++)
        {
            if (Rockets[i] != null && !Rockets[i].launched)
            {
                retnum = i;
                break;
            }
        }
        return retnum;
    }
    
    /// <summary>
    /// Aims 3 units above the drone and 2 units toward negative z. It hands the projectile its
    /// power and owner and marks it launched so it is not chosen again.
    /// </summary>
    public void launchRocket()
    {
        int nxrocket = nextLaunchRocket();
        if (nxrocket != -1)
        {
            Vector3 myLocalPos = DroneGame.inst.Drone.gameObject.transform.position;
            myLocalPos.y += 3;
            myLocalPos.z -= 2;
            ProjectileEnemy pe = Rockets[nextLaunchRocket()];
            pe.destructionForce = myRocketPower;
            pe.launched = true;
            pe.myOwner = this;
            pe.fire(myLocalPos);
        }
    }

    /// <summary>
    /// Restarts the source with the aimed clip looping, at the volume from the stored sound
    /// setting.
    /// </summary>
    public void playAimedSound()
    {
        soundPlayer.Stop();
        soundPlayer.volume = (PlayerPrefs.GetFloat("sound", 50f))/100;
        soundPlayer.clip = aimedSound;
        soundPlayer.loop = true;
        soundPlayer.Play();
    }

    /// <summary>
    /// Clearing the clip stops a looping aim sound; death calls this before its explosion sound.
    /// </summary>
    public void stopSounds()
    {
        soundPlayer.clip = null;
        soundPlayer.Stop();
    }
}
