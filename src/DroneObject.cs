/*
 * Keeps the player drone's loadout and currency in PlayerPrefs, shows the chosen weapon, motor and
 * cooling models, and flies, fires and destroys the drone. Saved selections are indices into the
 * group ID arrays. An ID then indexes WeaponsIDsList, initPositions and the preview arrays, and
 * SelectedMotor picks which of three engine sets the selector properties return. Start must record
 * rest rotations and weapon positions before Update, the demo flyout or enableWeapon tween
 * anything relative to them. Damage flows from Hit to destroyMe, which sets destroyingme; only
 * then does a collision call explodeMe, which forces game over and swaps the drone for a fractured
 * copy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class DroneObject : MonoBehaviour
{
    /// <summary>
    /// False for the first two seconds after Start, until the invoked zapnout sets it. While false,
    /// riffle1Fire returns on a raycast hit without damaging anything or draining the overheating
    /// budget.
    /// </summary>
    bool zapnuto=false;
    /// <summary>
    /// Set in Start and resetLife and cleared in OnDisable, so it is null while the drone object is
    /// inactive, for example after laterShowChunks hides it.
    /// </summary>
    public static DroneObject inst;
    static public bool gamecenterReady = false;
    /// <summary>
    /// Read from PlayerPrefs on every access, with no cached copy. The setter stores 0 for any
    /// negative result, so subtracting 50 from 10 credits stores 0, not -40.
    /// </summary>
    static public float CREDITS
    {
        get {
            return PlayerPrefs.GetFloat(preString + "CREDITS", 0);
        }
        set {
            if(value<0) PlayerPrefs.SetFloat(preString + "CREDITS", 0);
            else PlayerPrefs.SetFloat(preString + "CREDITS", value);
        }
    }
    /// <summary>
    /// Same clamping as CREDITS, but an unset key reads as 12 instead of 0.
    /// </summary>
    static public float COINS
    {
        get { 
            return PlayerPrefs.GetFloat(preString + "COINS", 12); 
        }
        set { 
            if(value<0) PlayerPrefs.SetFloat(preString + "COINS", 0);
            else PlayerPrefs.SetFloat(preString + "COINS", value);
        }
    }

    /// <summary>
    /// Stores an index into groupAids, not a weapon ID. The default of 0 means group A always has a
    /// weapon, so rifflesA, GunASounds, OverHeatingValuesA and DestructionValuesA are indexed by it
    /// without any check for -1.
    /// </summary>
    static public int SelectedWeaponA
    {
        get
        {
            return PlayerPrefs.GetInt(preString + "SelectedWeaponA", 0);
        }
        set { 
            PlayerPrefs.SetInt(preString + "SelectedWeaponA", value); 
        }
    }

    /// <summary>
    /// A value of -1 means no weapon in this slot. forceDisplayMyWeapons and refill4Rockets test
    /// for it before indexing groupBids or groupBnumRockets.
    /// </summary>
    static public int SelectedWeaponB
    {
        get { 
            return PlayerPrefs.GetInt(preString + "SelectedWeaponB", -1); 
        }
        set { 
            PlayerPrefs.SetInt(preString + "SelectedWeaponB", value); 
        }
    }

    static public int SelectedWeaponC
    {
        get { 
            return PlayerPrefs.GetInt(preString + "SelectedWeaponC", -1); 
        }
        set { 
            PlayerPrefs.SetInt(preString + "SelectedWeaponC", value); 
        }
    }

    static public int SelectedWeaponD
    {
        get { 
            return PlayerPrefs.GetInt(preString + "SelectedWeaponD", -1); 
        }
        set { 
            PlayerPrefs.SetInt(preString + "SelectedWeaponD", value); 
        }
    }

    /// <summary>
    /// Values 0 and 1 pick the first and second engine sets in every selector property. Any other
    /// value falls through to the third set, but forceDisplayMyWeapons shows no console pair for
    /// values outside 0 to 2.
    /// </summary>
    static public int SelectedMotor
    {
        get { 
            return PlayerPrefs.GetInt(preString + "SelectedMotor", 0); 
        }
        set { 
            PlayerPrefs.SetInt(preString + "SelectedMotor", value); 
        }
    }

    /// <summary>
    /// Only 0 shows the cooling models; -1 and any other value hide them.
    /// </summary>
    static public int SelectedCooling
    {
        get { 
            return PlayerPrefs.GetInt(preString + "SelectedCooling", -1); 
        }
        set { 
            PlayerPrefs.SetInt(preString + "SelectedCooling", value); 
        }
    }

    // ulozi vyber z aktualne zvoleneho tlacitka upgradu
    public static void updateSelectedWeapon()
    {
        // Copies the selected upgrade button's currentItem into the slot named by its groupType,
        // "a" to "f". Any other groupType stores nothing. selectedButton is dereferenced without a
        // null test, and the stored value must be a valid index into the matching group array.
        if (UpgradeButton.selectedButton.groupType == "a")
        {
            SelectedWeaponA = UpgradeButton.selectedButton.currentItem;
        }
        else if (UpgradeButton.selectedButton.groupType == "b")
        {
            SelectedWeaponB = UpgradeButton.selectedButton.currentItem;
        }
        else if (UpgradeButton.selectedButton.groupType == "c")
        {
            SelectedWeaponC = UpgradeButton.selectedButton.currentItem;
        }
        else if (UpgradeButton.selectedButton.groupType == "d")
        {
            SelectedWeaponD = UpgradeButton.selectedButton.currentItem;
        }
        else if (UpgradeButton.selectedButton.groupType == "e")
        {
            SelectedMotor = UpgradeButton.selectedButton.currentItem;
        }
        else if (UpgradeButton.selectedButton.groupType == "f")
        {
            SelectedCooling = UpgradeButton.selectedButton.currentItem;
        }
    }

    /*
	 * High level seznam ID cisel ze kterych si muzu vybrat  
	 * Muj seznam itemu bude obsahovat ID cisla dalsich polozek
	 * jednotlive polozky mi urcuji velikost nabijeci doby, ci dosah projectilu
	 * jestli se mi taha do zem a podobne
	 * */

    public static int[] groupAids = new int[] { 1, 2, 3, 4, 5, 6, 7 };
    /// <summary>
    /// Each group array turns a saved selection index into a weapon ID. For example,
    /// SelectedWeaponB 2 gives ID 11, and that ID then indexes WeaponsIDsList,
    /// WeaponsIDsListSingles, initPositions and WeaponsSinglesPositionCorrection.
    /// </summary>
    public static int[] groupBids = new int[] { 9, 10, 11, 12, 13 };
    /// <summary>
    /// Parallel to groupBids: the same selection index gives the rocket count, so index 2 (ID 11)
    /// loads 6 bottom rockets into rocketsBnum.
    /// </summary>
    public static int[] groupBnumRockets = new int[] { 2, 4, 6, 8, 10 };
    public static int[] groupCids = new int[] { 21, 22, 23, 24 };
    public static int[] groupDids = new int[] { 41, 42, 43, 44, 45, 46, 47, 48, 49 };
    /// <summary>
    /// Group E IDs never reach WeaponsIDsList in enableWeapon or disableWeapon; both methods handle
    /// them by switching console pairs, with 66, 67 and 68 matched to the first, second and third
    /// pair.
    /// </summary>
    public static int[] groupEids = new int[] { 66, 67, 68 };
    /// <summary>
    /// The single group F ID is matched directly as 69 in enableWeapon, which then shows both
    /// cooling objects.
    /// </summary>
    public static int[] groupFids = new int[] { 69 };
    int overheatingGunID = 0;

    /// <summary>
    /// Prefixed to every loadout and currency key. The "sound" volume key read in rfire1 and rfire2
    /// is used without it.
    /// </summary>
    static private string preString = "drn";

    /// <summary>
    /// Static, so any script can read the latest value. Hit forces it to 0 once the computed
    /// percentage drops below 0.01, so a negative result is replaced by 0 at that point.
    /// </summary>
    public static float MY_LIFE_PERCENTAGE=100;

    /// <summary>
    /// Volume is the summed rotor speeds divided by 50. At base speed 10 per rotor this gives 0.4,
    /// and with one rotor at 50 and the other at 10 it gives 1.2. Game over mutes the engines.
    /// </summary>
    void setupEnginesSound()
    {
        float newvol=(leftEngineSpeed+rightEngineSpeed)/50;
        if (soundPlayerEngines != null)
        {
            if(DroneGame.isGameOver) soundPlayerEngines.volume =0;
            else soundPlayerEngines.volume = newvol;
        }
    }

    /// <summary>
    /// Used as is only when isDemo is true; otherwise Start overwrites it with DroneContainer's
    /// world position, and resetPosition moves the container back to it.
    /// </summary>
    public Vector3 myInitPosition=new Vector3(3.6f,0.6f,-66f);

	/// <summary>
	/// Subtracted from COINS in destroyMe, alongside MyKillCreditsDownsize from CREDITS; both
	/// properties clamp the result at zero.
	/// </summary>
	public float MyKillCoinsDownsize=10;
    public float MyKillCreditsDownsize = 50;
	// start & setup
	void Start () {

        // After two seconds zapnout sets zapnuto, which lets riffle1Fire act on its hits.
        Invoke("zapnout", 2);
		// The engine loop plays from an AudioSource added to aimingTargetOnMe's object.
		// soundPlayer, the drone's own source, stays free for guns and rockets, so both can play
		// at once.
		if (aimingTargetOnMe != null) {
			soundPlayerEngines = aimingTargetOnMe.gameObject.AddComponent<AudioSource> ();
			soundPlayerEngines.clip=EngineSounds;
			soundPlayerEngines.loop=true;
			soundPlayerEngines.playOnAwake = true;
			soundPlayerEngines.volume = 0.1f;
			soundPlayerEngines.Play ();
		}
		// zaznamenaj stavy uchycovadel u vsech motoru!
		for (int i = 0; i < leftEngineGrakes1.Length; i++) {
			// Rest rotations are stored for all three motor sets, not just the selected one,
			// because the LeftBrakes and RightBrakes selectors follow SelectedMotor. Each list
			// must keep the same order and length as its array, since Update, startDemoFly and
			// animateFlyout tilt element i relative to quaternion i.
			GameObject grr = leftEngineGrakes1 [i];
			Quaternion rot = grr.transform.localRotation;
            LeftBrakes1.Add(rot);
		}
		for (int i = 0; i < rightEngineGrakes1.Length; i++) {
			GameObject grr = rightEngineGrakes1 [i];
			Quaternion rot = grr.transform.localRotation;
			RightBrakes1.Add(rot);
		}
		for (int i = 0; i < leftEngineGrakes2.Length; i++) {
			GameObject grr = leftEngineGrakes2 [i];
			Quaternion rot = grr.transform.localRotation;
			LeftBrakes2.Add(rot);
		}
		for (int i = 0; i < rightEngineGrakes2.Length; i++) {
			GameObject grr = rightEngineGrakes2 [i];
			Quaternion rot = grr.transform.localRotation;
			RightBrakes2.Add(rot);
		}
		for (int i = 0; i < leftEngineGrakes3.Length; i++) {
			GameObject grr = leftEngineGrakes3 [i];
			Quaternion rot = grr.transform.localRotation;
			LeftBrakes3.Add(rot);
		}
		for (int i = 0; i < rightEngineGrakes3.Length; i++) {
			GameObject grr = rightEngineGrakes3 [i];
			Quaternion rot = grr.transform.localRotation;
			RightBrakes3.Add(rot);
		}

		// nasetuj init pozice. Davam si do vsech weapons noveho Empty objectu
		// jenom zde certovina WeaponsIDsList jsou ve skutecnosti Weapons kontejnery, u kterych si pocitam inicializacni pozici

		for (int i = 0; i<WeaponsIDsList.Length; i++) {
            // A zero vector is stored for each null slot, so initPositions stays indexable by
            // weapon ID exactly like WeaponsIDsList. enableWeapon reads initPositions[weaponID] to
            // send an animated container home.
            if (WeaponsIDsList[i] != null)
            {
                Vector3 pos = WeaponsIDsList[i].transform.localPosition;
                initPositions.Add(pos);
            } else
            {
                Vector3 pos = new Vector3(0,0,0);
                initPositions.Add(pos);
            }
        }
        // Set before forceDisplayMyWeapons and the demo start, so other scripts can reach the
        // drone through inst from this point.
        inst = this;
			// A 100-pixel horizontal drag in the hangar turns the container by -40 degrees around
			// y (see UpdateDragging).
			_sensitivity = 0.4f;
			_rotation = Vector3.zero;

        soundPlayer = GetComponent<AudioSource>();
        // In the game, the start position is taken from wherever the container was placed, so
        // resetPosition returns it there.
        if(!isDemo)myInitPosition = DroneContainer.transform.position;
		// In the hangar neither the delayed life setup runs nor LaserRender is fetched.
		// LaserRender therefore stays null there, and Update never calls the fire methods while
		// isInHangar is true.
		if(!isInHangar){
			// Runs setupDroneLife half a second later; that method dereferences
			// DroneGame.inst.gunSight.
			StartCoroutine("laterSetupLife");
            LaserRender = GetComponent<LineRenderer>();
		}
		
		// Shows the saved loadout before the rack of group D rockets is collected.
		forceDisplayMyWeapons ();

		// setup raket, zobrazeni rakoteometru
		if(SelectedWeaponD!=-1 && !isInHangar){
			// The children of the selected group D container become the launchable rockets, and
			// their child order is the order nextLaunchRocket hands them out.
			foreach (Transform child in WeaponsIDsList[groupDids[SelectedWeaponD]].transform) {
                Projectile rocket = (Projectile)child.gameObject.GetComponent( typeof(Projectile) );
                rockets.Add(rocket);
			}
		}
		
		// pokud se rakety nepodarilo najit, tak
		if (DroneGame.inst != null && DroneGame.inst.rocketLauncherButton != null) {
			// With no group D weapon the list is empty, nextLaunchRocket returns -1 and the button
			// is hidden.
			if (nextLaunchRocket () == -1) {
				DroneGame.inst.rocketLauncherButton.SetActive (false);
			}
		}
		
		// loadgame v prvnim demu
		if (DroneGame.inst != null && DroneGame.inst.IsDemo) {
			// Puts the rotors, emitters and brake parts into their parked pose; animateFlyout
			// later releases them.
			startDemoFly ();
		}

	}
	
	// zobrazi itemy z userData
	public void forceDisplayMyWeapons(){
		
		// !!! Tyto zavolame ty, co v datech, proto najdeme jejich ID, kde byli zobrazeni. Vsechny ostatni   ZABIJEME
		hideThisWeaponGroup (groupAids);
		// Every container of groups A to D is hidden first, so at most one model per group is
		// visible afterwards. enableWeapon with animateWeapon false then only switches a container
		// on, with no preview clone.
		hideThisWeaponGroup (groupBids);
		hideThisWeaponGroup (groupCids);
		hideThisWeaponGroup (groupDids);
		
		// group A
		if(SelectedWeaponA!=-1){
			// Converts the saved index to an ID: the default index 0 gives ID 1, so
			// WeaponsIDsList[1] is shown.
			enableWeapon(groupAids[SelectedWeaponA], false);  
		}
		
		// group B
		rocketsBnum=0;
		// rocketsBnum is reset to 0 first, so clearing slot B also clears the count. Index 3 gives
		// ID 12 and 8 rockets.
		if(SelectedWeaponB!=-1){
			enableWeapon(groupBids[SelectedWeaponB], false);  
			rocketsBnum=groupBnumRockets[SelectedWeaponB];
		}
		
		// group C
		if(SelectedWeaponC!=-1){
			enableWeapon(groupCids[SelectedWeaponC], false);  
		}
		
		// group D
		if(SelectedWeaponD!=-1){
			enableWeapon(groupDids[SelectedWeaponD], false);  
		}
		
		// E motor
		leftEngineConsole1.gameObject.SetActive (false);
		rightEngineConsole1.gameObject.SetActive (false);
		leftEngineConsole2.gameObject.SetActive (false);
		rightEngineConsole2.gameObject.SetActive (false);
		leftEngineConsole3.gameObject.SetActive (false);
		rightEngineConsole3.gameObject.SetActive (false);
		
		// All six consoles were switched off just above, so exactly one pair is turned back on for
		// motors 0 to 2, and none for any other value.
		if (SelectedMotor == 0) {
			leftEngineConsole1.gameObject.SetActive (true);
			rightEngineConsole1.gameObject.SetActive (true);
		} else
		if (SelectedMotor == 1) {
			leftEngineConsole2.gameObject.SetActive (true);
			rightEngineConsole2.gameObject.SetActive (true);
		} else
		if (SelectedMotor == 2) {
			leftEngineConsole3.gameObject.SetActive (true);
			rightEngineConsole3.gameObject.SetActive (true);
		}
		
		// F cooling
		if (SelectedCooling == 0) {
			// Whether CoolingObject is active is also what maxSpeed and the overheating budget
			// check, so showing it raises both by a factor of 1.1.
			CoolingObject.gameObject.SetActive (true);
			if(CoolingObject2!=null){
				CoolingObject2.gameObject.SetActive (true);
			}
		} else {
			CoolingObject.gameObject.SetActive (false);
			if(CoolingObject2!=null){
				CoolingObject2.gameObject.SetActive (false);
			}
		}
		
	}
	
	
	// ziskam natazenou zivotnost zavolanim nejake super kocicky
	public void setupDroneLife () {
		// Life is restored to full, so the percentage sent to the gun sight here is always 100.
		MyLife = droneLife;
        float _percent = 100 * MyLife / droneLife;
        MY_LIFE_PERCENTAGE = _percent;
		DroneGame.inst.gunSight.setupMyLife (_percent);
	}
	
	// delayed volani setupu zivota
	IEnumerator laterSetupLife(){
		yield return new WaitForSeconds(0.5f);
		setupDroneLife ();
	}
	
	// zasahnuti, umreni, trochu uberu kreditu 
	public void Hit (float value) {
		// Damage is scaled by 1.25, and a fifth of the scaled value is taken from CREDITS. A hit
		// of 40 becomes 50: life drops from 1000 to 950, credits drop by 10, and the sight shows
		// 95 percent.
		float rvalue = value * 1.25f;
		MyLife -= rvalue;
		CREDITS -= rvalue / 5f;
        float _percent = 100 * MyLife / droneLife;
        MY_LIFE_PERCENTAGE = _percent;
		DroneGame.inst.gunSight.setupMyLife (_percent);
		// destroyingme is set before destroyMe runs and is checked together with game over, so the
		// death sequence and its coin and credit penalty happen only once per life even if more
		// hits arrive.
		if (_percent < 0.01f) {
			if(!DroneGame.isGameOver && !destroyingme){
                destroyingme = true;
				destroyMe ();
			}
            MY_LIFE_PERCENTAGE = 0;
		}
        // Scores are refreshed after every hit, not only the fatal one.
        DroneGame.inst.updateScores();
	}

    void destroyMe()
    {
        // The penalties are applied once here; the property setters stop both balances at zero.
        COINS -= MyKillCoinsDownsize;
        CREDITS -= MyKillCreditsDownsize;
		if(smokeObject!=null)smokeObject.SetActive (true);
		DroneGame.inst.updateScores();
		
		// The container falls over 3 s, after a 0.5 s delay, to 40 units further along z and 40
		// lower, with a random sideways offset of up to 10. A second tween tumbles the body at
		// random. While falling, destroyingme makes oncollisiondone act on contacts.
		TweenParms parms = new TweenParms();
		
		Vector3 container =DroneContainer.transform.position;
		container.z+=40;
		container.y-=40;
		container.x+=UnityEngine.Random.Range(-10f,10f);
		
		parms.Prop("position", container);
		parms.Ease(EaseType.EaseInSine);
		parms.Delay(0.5f);
		
		HOTween.To(DroneContainer.transform, 3, parms);
		
		
		TweenParms parms2 = new TweenParms();
		
		Vector3 rota =transform.localEulerAngles;
		rota.z+=UnityEngine.Random.Range(-250f,270f);
		rota.x+=UnityEngine.Random.Range(-150f,150f);
        rota.y += UnityEngine.Random.Range(-150f, 150f);
		
		parms2.Prop("localEulerAngles", rota);
		parms2.Ease(EaseType.EaseInSine);
		parms2.Delay(0.5f);
		
		HOTween.To(transform, 2.5f, parms2);
    }
	
	void OnTriggerEnter(Collider other) {
		oncollisiondone (other.gameObject);
	}
	
	void oncollisiondone(GameObject collisionGameObject){
        // Contacts matter only while the drone is falling after death; while alive this returns at
        // once, and damage comes through Hit instead.
        if (destroyingme == false)
        {
            return;
        }
		// Enemy projectiles touching the falling drone are ignored, so only a crash into other
		// objects counts.
		ProjectileEnemy pp = (ProjectileEnemy)collisionGameObject.gameObject.GetComponent(typeof(ProjectileEnemy));
		if (pp != null) {
			return;
		}
		
        // isCollided lets only the first crash contact run the explosion, and it also makes Update
        // stop everything except the engine volume.
        if (isCollided == false)
        {
			isCollided = true;
			// An enemy it crashes into gets 1000 damage. Otherwise a fractured object explodes, a
			// loose chunk gets an impact, or, if the object is neither, the camera only shakes.
			Enemy en=(Enemy)collisionGameObject.gameObject.GetComponent(typeof(Enemy));
			if(en!=null){
				en.youHitMe(1000,collisionGameObject.gameObject.transform.position);
				DroneGame.inst.processLightExplosion(collisionGameObject.gameObject.transform.position,0.8f);
			}
			else{
                FracturedObject fo = (FracturedObject)collisionGameObject.gameObject.GetComponent(typeof(FracturedObject));
                if (fo)
                {
                    fo.Explode(collisionGameObject.gameObject.transform.position, UnityEngine.Random.Range(200f, 500f));
                }
                else
                {
                    FracturedChunk fc = (FracturedChunk)collisionGameObject.gameObject.GetComponent(typeof(FracturedChunk));
                    if (fc)
                    {
                        fc.Impact(collisionGameObject.gameObject.transform.position, UnityEngine.Random.Range(200f, 500f), 10, true);
                    }
                    else
                    {
                        DroneGame.inst.shakeMyCam(UnityEngine.Random.Range(1f, 2f));
                    }
                }
                DroneGame.inst.processLightExplosion(collisionGameObject.gameObject.transform.position, 0.8f);
			}

            // Everything within 20 units of the crash point is pushed with force 500 over a
            // 50-unit radius. Capsules get a random rocket hit, and other enemies take 100 damage.
            Collider[] cols = Physics.OverlapSphere(collisionGameObject.gameObject.transform.position, 20);
            foreach (Collider newcol in cols)
            {
                Rigidbody rb = newcol.GetComponent<Rigidbody>();
                if (rb != null)
                {
                    rb.AddExplosionForce(500, collisionGameObject.gameObject.transform.position, 50, 2);
                }
                MetalCapsule me = (MetalCapsule)newcol.gameObject.GetComponent(typeof(MetalCapsule));
                if (me)
                {
                    me.RandomRocketHit();
                }
                // en is null when the crash target was not an enemy, so then every enemy in the
                // sphere takes the 100 damage. The one directly hit is excluded because it already
                // took 1000.
                Enemy en2 = (Enemy)newcol.gameObject.GetComponent(typeof(Enemy));
                if (en2 && en2!=en)
                {
                    en2.youHitMe(100, en2.gameObject.transform.position);
                }
                FracturedChunk fc2 = (FracturedChunk)newcol.gameObject.GetComponent(typeof(FracturedChunk));
                // Chunks that are already detached are skipped, so only chunks still attached get
                // the impact.
                if (fc2 && !fc2.IsDetachedChunk)
                {
                    fc2.Impact(collisionGameObject.gameObject.transform.position, UnityEngine.Random.Range(200f, 500f),10,true );
                }
            }

			// explodeMe runs last, after all nearby objects have been hit, because it ends the
			// game and hides the drone.
			DroneGame.inst.playBigHit();
			explodeMe();

		}
	}
	
	void OnCollisionStay (Collision collisionInfo) {
		
	}
	
	void OnCollisionEnter (Collision collision) {
		oncollisiondone (collision.collider.gameObject);
	}

    void explodeMe()
    {
		Debug.Log("explodeMe");
        // Game over is forced first, so Update's first check stops all movement and firing from
        // the next frame on.
        DroneGame.inst.forceGameOver();
		if (bigNuke != null) bigNuke.SetActive (true);

        // Spawns a fractured replacement at the drone's position; laterShowChunks breaks it apart
        // and then hides the real drone.
        GameObject chunk = Instantiate(MyFracturedObject, base.transform.position, Quaternion.identity) as GameObject;
        DroneGame.inst.shakeMyCam(5);
        playHitSound();
        StartCoroutine(laterShowChunks(chunk));
    }

    IEnumerator laterShowChunks(GameObject fractObj)
    {
        // Waits 0.025 s after spawning before exploding the copy. The explosion origin sits 101
        // units below the container, and every chunk renderer is switched on after the explosion.
        yield return new WaitForSeconds(0.025f);
        FracturedObject fo = fractObj.gameObject.GetComponent<FracturedObject>();
        Vector3 explodepos = DroneContainer.transform.position;
        explodepos.y -=101;
        fo.Explode(explodepos, 500);
        List<FracturedChunk> flist = fo.ListFracturedChunks;
        for (int i = 0; i < flist.Count; i++)
        {
            FracturedChunk fc = flist[i];
            MeshRenderer fMesh = fc.gameObject.GetComponent<MeshRenderer>();
            fMesh.enabled = true;
        }
        // Deactivating the drone triggers OnDisable, which clears inst.
        gameObject.SetActive(false);
    }
	
	public float getMyLife(){
		return MyLife;
	}
	
	public void resetLife(){
		// Undoes the death state in reverse: the flags are cleared, life is refilled and the
		// object reactivated. inst is reassigned because OnDisable cleared it when the drone was
		// hidden.
		destroyingme = false;
		isCollided = false;
		setupDroneLife();
		gameObject.SetActive(true);
		inst = this;
	}
	
	void OnDisable(){
		inst=null;
	}


	public void resetPosition () {
        Debug.Log("2 myInitPosition: "+myInitPosition);
        // Moves the container, not this transform, back to the position recorded in Start, or to
        // the default in the demo.
        DroneContainer.transform.position = myInitPosition;
	}

	/// <summary>
	/// A group E ID hides all six consoles, whichever motor it names, and a group F ID hides both
	/// cooling objects. Any other ID hides only its own entry in WeaponsIDsList, if that entry is
	/// not null.
	/// </summary>
	public void disableWeapon(int weaponID) {

		// skryju preddefinovane skupiny - hromadne skryti
		if (System.Array.IndexOf (groupEids, weaponID) != -1) {
			// hledcam ve skupine E
			leftEngineConsole1.gameObject.SetActive (false);
			rightEngineConsole1.gameObject.SetActive (false);
			leftEngineConsole2.gameObject.SetActive (false);
			rightEngineConsole2.gameObject.SetActive (false);
			leftEngineConsole3.gameObject.SetActive (false);
			rightEngineConsole3.gameObject.SetActive (false);
		}
		else if (System.Array.IndexOf(groupFids, weaponID) != -1) {
			// hledam ve groupe F
			CoolingObject.gameObject.SetActive(false);
			if(CoolingObject2!=null)CoolingObject2.gameObject.SetActive(false);
		}
		else {
			
			// jednotliva konkretni skryvani
			GameObject cont = WeaponsIDsList [weaponID];
			if (cont != null) {
				cont.SetActive(false);
			}
			
		}
	}
	
	/// <summary>
	/// Hides the rest of the ID's group before showing it. Group F and group E IDs are handled by
	/// special branches that return early; every other ID switches on its container in
	/// WeaponsIDsList. With animateWeapon true, a temporary preview model also spins in front
	/// before the container flies back into place.
	/// </summary>
	public void enableWeapon(int weaponID, bool animateWeapon){
		Debug.Log ("enableWeapon: "+weaponID+" - animateWeapon "+animateWeapon);

		// nejdriv hromadne zhasni ostatni jednotliva WeaponsIDsList patrici do hlavnich skupin
		if(System.Array.IndexOf(groupAids, weaponID)!=-1) hideThisWeaponGroup(groupAids);
		// An ID outside groups A to D hides nothing here, so sibling models stay visible.
		if(System.Array.IndexOf(groupBids, weaponID)!=-1) hideThisWeaponGroup(groupBids);
		if(System.Array.IndexOf(groupCids, weaponID)!=-1) hideThisWeaponGroup(groupCids);
		if(System.Array.IndexOf(groupDids, weaponID)!=-1) hideThisWeaponGroup(groupDids);
		// The only group F ID is 69, so this branch always ends with both cooling objects shown
		// and returns.
		if (System.Array.IndexOf(groupFids, weaponID) != -1) {
			// group F specialni ochlazovadla - jenso ID 69
			CoolingObject.gameObject.SetActive(false);
			if(CoolingObject2!=null)CoolingObject2.gameObject.SetActive(false);
			if (weaponID == 69) {
				CoolingObject.gameObject.SetActive(true);
				if(CoolingObject2!=null)CoolingObject2.gameObject.SetActive(true);
				return;
			}
		}
		// zvlastni tech motoru, kde se tahaji kabeloidni plosinky!
		if (System.Array.IndexOf(groupEids, weaponID) != -1) {
			// group E
			leftEngineConsole1.gameObject.SetActive (false);
			rightEngineConsole1.gameObject.SetActive (false);
			leftEngineConsole2.gameObject.SetActive (false);
			rightEngineConsole2.gameObject.SetActive (false);
			leftEngineConsole3.gameObject.SetActive (false);
			rightEngineConsole3.gameObject.SetActive (false);
			// The six consoles were just hidden, so only the matching pair reappears; the E branch
			// returns without touching WeaponsIDsList.
			if (weaponID == 66) {
				leftEngineConsole1.gameObject.SetActive (true);
				rightEngineConsole1.gameObject.SetActive (true);
			} else
			if (weaponID == 67) {
				leftEngineConsole2.gameObject.SetActive (true);
				rightEngineConsole2.gameObject.SetActive (true);
			} else
			if (weaponID == 68) {
				leftEngineConsole3.gameObject.SetActive (true);
				rightEngineConsole3.gameObject.SetActive (true);
			}
			return;
		}
		
		// a zase vratim na puvodni scale a pozici modulu zbrane
		GameObject cont = WeaponsIDsList [weaponID];
		if (cont != null) {
			cont.SetActive(true);
			if(animateWeapon){
				// HOTween.Kill() with no arguments stops every running tween, including the
				// movement and tilt tweens on this component, not only an earlier preview.
				HOTween.Kill();
				if(clone!=null)DestroyImmediate(clone);
				
				
				// The preview model spawns at frontObjectPreview, shifted by this ID's correction
				// vector.
				Vector3 destPos=frontObjectPreview.transform.position;
				destPos.x+=WeaponsSinglesPositionCorrection[weaponID].x;
				destPos.z+=WeaponsSinglesPositionCorrection[weaponID].z;
				destPos.y+=WeaponsSinglesPositionCorrection[weaponID].y;
				
				// Only one preview exists at a time: the old one is destroyed just above, and this
				// one is put on the "drone" layer, along with its direct children.
				clone = Instantiate(WeaponsIDsListSingles[weaponID], destPos, Quaternion.identity) as GameObject;
				clone.layer=LayerMask.NameToLayer("drone");
				foreach (Transform tr in clone.gameObject.transform) {
					tr.gameObject.layer=LayerMask.NameToLayer("drone");
				}
				
				// hlavni objekt bude mit skalu 1,1,1 takze v poho..
				TweenParms p1 = new TweenParms();
				
				// The container is reset to unit scale and its recorded home position before those
				// values are captured as the return targets. Otherwise a preview cut short could
				// leave a shrunken or displaced pose as the targets.
				cont.transform.localScale=new Vector3(1,1,1);
				cont.transform.localPosition=initPositions[weaponID];
				
				Vector3 scl1 = cont.transform.localScale;
				Vector3 pos1 = cont.transform.localPosition;
				
				Vector3 withclScale = cont.transform.localScale;
				// The container is moved to the preview point in world space and shrunk to zero,
				// so it is invisible while the clone plays. withclScale is twice the unit scale,
				// that is (2,2,2).
				cont.transform.position=frontObjectPreview.transform.position;
				withclScale.Scale(new Vector3(2,2,2));
				cont.transform.localScale=new Vector3(0,0,0);
				
				// The clone is placed under the container's parent, so its local rotation and
				// scale tweens work in the same space as the weapon model.
				clone.transform.parent=cont.transform.parent;
				clone.transform.position=destPos;
				clone.transform.localEulerAngles=new Vector3(0,0,0);
				clone.transform.localScale=new Vector3(1,1,1);
				// The clone lives 3 s, matching its 3 s spin; its 1 s growth to double scale ends
				// well before that.
				Destroy(clone, 3);
				
				TweenParms newp = new TweenParms();
				newp.Prop("localEulerAngles", new Vector3(0,360,0));
				newp.Ease(EaseType.EaseOutCirc);
				HOTween.To(clone.transform, 3f, newp);
				
				TweenParms newp2 = new TweenParms();
				newp2.Prop("localScale", withclScale);
				newp2.Ease(EaseType.EaseOutCirc);
				HOTween.To(clone.transform, 1f, newp2);
				
				// The handover to the container follows: at 3 s it pops to double scale within 0.1
				// s, from 3.1 s it shrinks back to unit scale over 1 s, and from 3 s it glides
				// home over 1 s.
				TweenParms dtweenparms = new TweenParms();
				dtweenparms.Prop("localScale", withclScale);
				dtweenparms.Ease(EaseType.Linear);
				dtweenparms.Delay(3);
				HOTween.To(cont.transform, 0.1f, dtweenparms);
				
				p1.Prop("localScale", scl1);
				p1.Ease(EaseType.EaseOutQuint);
				p1.Delay(3.1f);
				HOTween.To(cont.transform, 1, p1);
				
				TweenParms p2 = new TweenParms();
				p2.Prop("localPosition", pos1);
				p2.Ease(EaseType.EaseOutQuint);
				p2.Delay(3f);
				HOTween.To(cont.transform, 1, p2);
			}
		}
	}
	
	/// <summary>
	/// Entries are weapon IDs used directly as WeaponsIDsList indices, and null entries are
	/// skipped.
	/// </summary>
	private void hideThisWeaponGroup(int[] array){
		for (int i=0; i < array.Length; i++) {
			GameObject cont = WeaponsIDsList [array[i]];
			if (cont != null) 
				cont.SetActive(false);
		}
	}

	/// <summary>
	/// Indexed by SelectedWeaponC without a -1 check; rfire2, its only caller here, returns early
	/// when slot C is empty.
	/// </summary>
	private AudioClip gattlingSound {
		get {
			return GunCSounds[SelectedWeaponC];
		}
	}
	private AudioClip riffleSound {
		get {
			return GunASounds[SelectedWeaponA];
		}
	}

	/// <summary>
	/// These selectors pick from the first, second or third engine set by SelectedMotor, so the
	/// code that uses them always drives the currently fitted motor.
	/// </summary>
	private GameObject leftEngineConsole{
		get {
			if(SelectedMotor==0){
				return leftEngineConsole1;
			}else
				if(SelectedMotor==1){
				return leftEngineConsole2;
			}else{
				return leftEngineConsole3;
			}
		}
	}
	private GameObject rightEngineConsole{
		get {
			if(SelectedMotor==0){
				return rightEngineConsole1;
			}else
				if(SelectedMotor==1){
				return rightEngineConsole2;
			}else{
				return rightEngineConsole3;
			}
		}
	}
	/// <summary>
	/// Base speeds per motor are 0.4, 0.5 and 0.65, multiplied by 1.1 when cooling is shown, so
	/// motor 1 with cooling gives 0.55. Update divides the movement values by this to get the tilt
	/// and rotor percentages.
	/// </summary>
	public float maxSpeed{
		get {
            float cmulti = 1;
            if (CoolingObject.activeSelf) { cmulti = 1.1f; }
            if (SelectedMotor==0){
				return 0.4f*cmulti;
			}else
				if(SelectedMotor==1){
				return 0.5f*cmulti;
			}else{
				return 0.65f*cmulti;
			}
		}
	}
	/// <summary>
	/// Rotor objects spun by Update; the choice follows SelectedMotor, so changing it moves the
	/// spinning to another rotor pair.
	/// </summary>
	private GameObject LeftEngine{
		get {
			if(SelectedMotor==0){
				return LeftEngine1;
			}else
			if(SelectedMotor==1){
				return LeftEngine2;
			}else{
				return LeftEngine3;
			}
		}
	}
	
	private GameObject RightEngine{
		get {
			if(SelectedMotor==0){
				return RightEngine1;
			}else
				if(SelectedMotor==1){
				return RightEngine2;
			}else{
				return RightEngine3;
			}
		}
	}

    /// <summary>
    /// Exhaust emitters for the fitted motor; Update sets their startSpeed and the demo methods
    /// turn their emission on and off.
    /// </summary>
    private ParticleSystem leftEmitter
    {
        get
        {
            if (SelectedMotor == 0)
            {
               return leftEmitter1;
            }
            else
                if (SelectedMotor == 1)
                {
                   return leftEmitter2;
                }
                else
                {
                    return leftEmitter3;
                }
        }
    }
    private ParticleSystem rightEmitter
    {
        get
        {
            if (SelectedMotor == 0)
            {
                return rightEmitter1;
            }
            else
                if (SelectedMotor == 1)
                {
                    return rightEmitter2;
                }
                else
                {
                    return rightEmitter3;
                }
        }
    }

	/// <summary>
	/// No guard for -1, since slot A defaults to index 0.
	/// </summary>
	public GameObject riffle1 {
		get {return  rifflesA[SelectedWeaponA];}
	}
	/// <summary>
	/// Returns null when slot C is empty; stpriffle checks for that, while rfire2 returns before
	/// reaching it.
	/// </summary>
	private GameObject riffle2 {
		get {
			if(SelectedWeaponC!=-1)
				return rifflesC[SelectedWeaponC];
			else
				return null;
		}
	}
	
	/// <summary>
	/// Brake-part arrays for the fitted motor. Their indices line up with the RightBrakes and
	/// LeftBrakes quaternion lists filled in Start.
	/// </summary>
	private GameObject[] rightEngineGrakes	{
		get {
			if(SelectedMotor==0){
				return rightEngineGrakes1;
			}else
				if(SelectedMotor==1){
				return rightEngineGrakes2;
			}else{
				return rightEngineGrakes3;
			}
		}
	}

	
	private GameObject[] leftEngineGrakes {
		get {
			if(SelectedMotor==0){
				return leftEngineGrakes1;
			}else
				if(SelectedMotor==1){
				return leftEngineGrakes2;
			}else{
				return leftEngineGrakes3;
			}
		}
	}

    /// <summary>
    /// Rest rotations recorded in Start for the fitted motor; element i belongs to part i of the
    /// matching array.
    /// </summary>
    private List<Quaternion> LeftBrakes
    {
        get
        {
            if (SelectedMotor == 0)
            {
                return LeftBrakes1;
            }
            else
                if (SelectedMotor == 1)
                {
                    return LeftBrakes2;
                }
                else
                {
                    return LeftBrakes3;
                }
        }
    }
    private List<Quaternion> RightBrakes
    {
        get
        {
            if (SelectedMotor == 0)
            {
                return RightBrakes1;
            }
            else
                if (SelectedMotor == 1)
                {
                    return RightBrakes2;
                }
                else
                {
                    return RightBrakes3;
                }
        }
    }

	/// <summary>
	/// Filled once in Start and never cleared, so each holds one quaternion per element of its
	/// array.
	/// </summary>
	private List<Quaternion> LeftBrakes1 = new List<Quaternion>();
	private List<Quaternion> RightBrakes1 = new List<Quaternion>();
	private List<Quaternion> LeftBrakes2 = new List<Quaternion>();
	private List<Quaternion> RightBrakes2 = new List<Quaternion>();
	private List<Quaternion> LeftBrakes3 = new List<Quaternion>();
	private List<Quaternion> RightBrakes3 = new List<Quaternion>();
	
    /// <summary>
    /// Indexed by weapon ID, with a zero vector for slots that have no container.
    /// </summary>
    private List<Vector3> initPositions=new List<Vector3>();
	// end setup	
	
	
	// rotace a pohyb
    private float[] OverHeatingValuesA = new float[] { 9999, 9999, 9999, 9999, 9999, 9999, 9999 };
    /// <summary>
    /// Parallel to the slot C selection index. riffle1Fire subtracts ten times the frame time on
    /// each shot. At 60 fps with riffleSpeed 5 a shot comes every 6th frame and costs about 0.17,
    /// so a budget of 3 lasts about 18 shots. The 9999 entries for slot A last thousands of shots.
    /// </summary>
    private float[] OverHeatingValuesC=new float[]{3,5,7,10};
    /// <summary>
    /// Parallel to the selection index and copied into gunPower. Enemies take a random amount
    /// between gunPower and twice that, and capsules are pushed with gunPower times 500.
    /// </summary>
    private float[] DestructionValuesA = new float[] { 1, 2, 3, 4, 3, 6, 9 };
    private float[] DestructionValuesC=new float[]{3,5,9,13};
    private float gunPower=0;

    /// <summary>
    /// Full life and the divisor for the life percentage: 950 of 1000 shows as 95.
    /// </summary>
    public float droneLife =1000f;
    /// <summary>
    /// Degrees added to each rotor's z angle per frame at rest. Update raises it to base times (1 +
    /// 2 × side percentage), so full sideways input on one side gives 30.
    /// </summary>
    public float baseRotorSpeed=10;
    public float leftEngineSpeed = 5;
    public float rightEngineSpeed = 5;
    /// <summary>
    /// Current life. Hit lowers it, and setupDroneLife resets it to droneLife.
    /// </summary>
    private float MyLife=100;
    /// <summary>
    /// Duration in seconds of every movement and tilt tween; the rotate-ready helpers use half of
    /// it.
    /// </summary>
    private float moveTime = 2f;
	/// <summary>
	/// Factor applied to sidesMovingNum every frame and to upDownMovingNum every 0.1 s. A value
	/// whose magnitude falls below 0.001 snaps to zero instead.
	/// </summary>
	public float movingReduction=2;
	/// <summary>
	/// Limits for the container's local x and z; Update clamps the moved position to them before
	/// applying it.
	/// </summary>
	public float maxX=37;
	public float minX=-28;
	public float maxZ=-20;
	public float minZ=-70;

	/// <summary>
	/// Console pitch with a level body; Update adds 1.5 times the body pitch, so a body pitch of 10
	/// gives 285.
	/// </summary>
	private float engineConsoleBaseRotation=270f;

	/// <summary>
	/// Recomputed by nextLaunchRocket as the rack size minus the launched rockets before the first
	/// free one. Rockets launch in order, so with 4 on the rack and 2 fired it reads 2.
	/// </summary>
	public int numRocketsA=0;
	
	private float xDeg = 180.0f;
	private float yDeg;
	private Quaternion fromRotation;
	private Quaternion toRotation;
	
	/// <summary>
	/// A shot happens only when the frame counter exceeds this, so 5 means one raycast every 6th
	/// frame.
	/// </summary>
	public int riffleSpeed=5;
    /// <summary>
    /// Slot A indices from 4 up draw a laser beam; these are the indices that LaserEffectEmitter
    /// maps to its three emitters.
    /// </summary>
    private int frontLaserIsFromId = 4;
    /// <summary>
    /// fire1 makes Update call riffle1Fire every frame. fire2 is raised together with it by rfire2,
    /// so the slot C gun uses the same shooting code but never draws a laser.
    /// </summary>
    private bool fire1 = false;
    private bool fire2 = false;
	
	/// <summary>
	/// Keeps the default myInitPosition in Start instead of reading the container's position.
	/// </summary>
	public bool isDemo=false;// demo se neprohazuje z menu
	/// <summary>
	/// Public so other code can see the death state. It stops firing, rockets and movement, and
	/// enables crash handling in oncollisiondone.
	/// </summary>
	public bool destroyingme=false;

    public GameObject DroneContainer;
	public GameObject DroneBody;
	
	public GameObject[] rifflesA;
	public GameObject[] rifflesC;
	
	/// <summary>
	/// Added to the container's local x every frame. moveDroneSides tweens it toward ±0.1, or
	/// toward 0 when the input is released.
	/// </summary>
	public float sidesMovingNum=0;
	public float upDownMovingNum=0;

	/// <summary>
	/// Handles kept so each new movement or tilt tween can kill the previous one on the same value
	/// before starting.
	/// </summary>
	private Tweener TW_rotate_sides;
	private Tweener TW_move;
	private Tweener TW_move_sides;
	private Tweener TW_rotate_engines;
	private Tweener TW_rotate_UpDown;
	
	public GameObject riffleAim;
	public GunSight gunAim;
	
	/// <summary>
	/// Tween targets, not read each frame: the OnUpdate callbacks copy the up-down or sides vector
	/// into the container's local rotation while their tweens run.
	/// </summary>
	public Vector3 runningTweenRotationupDownVector;
	public Vector3 runningTweenRotationSidesVector;
	public Vector3 runningTweenRotationEnginesVector;
	
	private bool isMoving=false;
	
	// jednotlivy pro projectili|jsou klony stejneho global objektu, tudi je inicializuju ze cpu
    public GameObject projectil;
    public Projectile bottomRocket;
	
	// impacty na povrchy vsechny
    public GameObject[] impactSand;
    public GameObject impactWater;
    public GameObject impactTank;
    public GameObject impactHuman;
	public GameObject ground;
    public GameObject CoolingObject;
    public GameObject CoolingObject2;
    public GameObject MyFracturedObject;

    /// <summary>
    /// Offset per weapon ID added to frontObjectPreview's position when the preview clone spawns.
    /// </summary>
    public Vector3[] WeaponsSinglesPositionCorrection;
    // vsechny prvky, hlavni modely "prev diagram"
    public GameObject frontObjectPreview;
    /// <summary>
    /// Indexed by weapon ID; slots may be null, and every user checks for that except the rocket
    /// lookup in Start and emitLaser.
    /// </summary>
    public GameObject[] WeaponsIDsList;
    public GameObject[] WeaponsIDsListSingles;
    /// <summary>
    /// Bottom rockets left; set from groupBnumRockets and reduced by one on each launchRocketBottom
    /// call.
    /// </summary>
    public int rocketsBnum=0;
    /// <summary>
    /// The rack of group D rockets collected in Start. The rack objects are never fired: each
    /// launch fires a copy, then hides the original and flags it launched.
    /// </summary>
    private List<Projectile> rockets = new List<Projectile>();
    /// <summary>
    /// The single preview model from enableWeapon, destroyed before a new one is made and after 3 s
    /// in any case.
    /// </summary>
    GameObject clone;
    GameObject aktivovatObjekt;
	// konec weapon itemu

	// hangarove controly
	public GameObject leftEngineConsole1;
	public GameObject rightEngineConsole1;
	public GameObject leftEngineConsole2;
	public GameObject rightEngineConsole2;
	public GameObject leftEngineConsole3;
	public GameObject rightEngineConsole3;
	public GameObject LeftEngine1;
	public GameObject RightEngine1;
	public GameObject LeftEngine2;
	public GameObject RightEngine2;
	public GameObject LeftEngine3;
	public GameObject RightEngine3;

	public ParticleSystem leftEmitter1;
	public ParticleSystem rightEmitter1;
	public ParticleSystem leftEmitter2;
	public ParticleSystem rightEmitter2;
	public ParticleSystem leftEmitter3;
	public ParticleSystem rightEmitter3;
	
	/// <summary>
	/// Accumulated rotor angles. The left one decreases and the right one increases, so the two
	/// rotors spin in opposite directions.
	/// </summary>
	private float lrot=0;
	private float rrot=0;
	/// <summary>
	/// Smoothed body pitch and roll, carried between frames so Update can ease toward each new
	/// target.
	/// </summary>
	private float bodyRotX;
	private float bodyRotZ;

	// konec hangarovych controlu

	public GameObject frontLegs;
	public GameObject backLegs;
	public GameObject legsContainer;

	public GameObject smokeObject;
	public GameObject bigNuke;
	
	public GameObject[] leftEngineGrakes1;
	public GameObject[] rightEngineGrakes1;
	public GameObject[] leftEngineGrakes2;
	public GameObject[] rightEngineGrakes2;
	public GameObject[] leftEngineGrakes3;
	public GameObject[] rightEngineGrakes3;

	// kontrolni boolean, ze dron je v hangaru
	public bool isInHangar=false;
	/// <summary>
	/// Times of the last brake update (cas, every 0.5 s) and the last emitter and up-down update
	/// (cas2, every 0.1 s).
	/// </summary>
	private float cas=0;
	private float cas2=0;
	public GameObject aimingTargetOnMe;
	private AudioSource soundPlayerEngines; // zvuk motoru na zastreleni
	private bool aimingReset;
    private AudioSource soundPlayer; // zvuk pro laser, rakety a pan.slunce
	public AudioClip EngineSounds;
	public AudioClip emptyGunSound;
	public AudioClip hitMeSound;
    public AudioClip[] GunCSounds; // zvuk pro laser
    public AudioClip[] GunASounds; // zvuk pro laser
	public AudioClip rocketSound;

	// zamezeni pohybu dronem u tutorialu
	public bool blockmyMovement=false;
	public float blockMovementPoz=0;

    /// <summary>
    /// Scratch values reused by Update on every frame.
    /// </summary>
    private Vector3 rotleft;
    private Vector3 rotRight;
    private Vector3 moveTo;
    private Vector3 tempPos;
    private float MaxZPosition;
    private float percsideLeft;
    private float percsideRight;
    private Vector3 bodyrot;
    private float newrotX;
    private float dXrot;
    private float newrotZ;
    private float dZrot;
    private Vector3 engineleftrot;
    private GameObject gr;
    private Quaternion rot;
    private GameObject gr2;
    private Quaternion rot2;

    private LineRenderer LaserRender;

    // vraceni demo animaci do vychoziho stavu
    public void resetDemoAnimations()
    {
        // Snaps the legs to the same angles latermoveupdrone tweens them to, turns the exhaust
        // back on and stops every running tween.
        Vector3 backrot = backLegs.transform.localEulerAngles;
        backrot.x = 40;
        backLegs.transform.localEulerAngles = backrot;
        Vector3 frontrot = frontLegs.transform.localEulerAngles;
        frontrot.x = -20;
        frontLegs.transform.localEulerAngles = frontrot;
        leftEmitter.enableEmission = true;
        rightEmitter.enableEmission = true;
        HOTween.Kill();
    }

    // odlet drona v demu
    public void animateFlyout()
    {
        // Two tweens drive the same console angle. The undelayed 4 s tween swings the consoles to
        // -90, and the one delayed by 4 s then turns them to 315 over 3 s.
        Vector3 consoleRot = new Vector3(315, 0, 0);
        TweenParms parms_start1 = new TweenParms();
        parms_start1.Prop("localEulerAngles", consoleRot);
        parms_start1.Delay(4);
        parms_start1.Ease(EaseType.EaseInOutSine);
        HOTween.To(leftEngineConsole.transform, 3, parms_start1);
        HOTween.To(rightEngineConsole.transform, 3, parms_start1);

        Vector3 consoleRot2 = new Vector3(-90, 0, 0);
        TweenParms parms_start2 = new TweenParms();
        parms_start2.Prop("localEulerAngles", consoleRot2);
        parms_start2.Ease(EaseType.EaseInOutSine);
        HOTween.To(leftEngineConsole.transform, 4, parms_start2);
        HOTween.To(rightEngineConsole.transform, 4, parms_start2);

        // Exhaust and rotors spin up over 5 s. In demo mode Update spins the rotors but returns
        // before recomputing their speeds, so these tweened speeds hold.
        leftEmitter.enableEmission = true;
        rightEmitter.enableEmission = true;
        TweenParms parms_start3 = new TweenParms();
        parms_start3.Prop("startSpeed", 20f);
        parms_start3.Ease(EaseType.EaseInOutElastic);
        HOTween.To(leftEmitter, 5, parms_start3);
        HOTween.To(rightEmitter, 5, parms_start3);

        TweenParms parms_left = new TweenParms();
        parms_left.Prop("leftEngineSpeed", 20f);
        parms_left.Ease(EaseType.EaseInSine);
        TweenParms parms_right = new TweenParms();
        parms_right.Prop("rightEngineSpeed", 20f);
        parms_right.Ease(EaseType.EaseInSine);
        HOTween.To(this, 5, parms_left);
        HOTween.To(this, 5, parms_right);

        // Brakes ease from the -35 degree parked tilt set by startDemoFly to -5 degrees relative
        // to rest over 6 s.
        for (int i = 0; i < leftEngineGrakes.Length; i++)
        {
            GameObject grr = leftEngineGrakes[i];
            Quaternion brakeRot = LeftBrakes[i];
            TweenParms parms_brake = new TweenParms();
            Quaternion newRot = brakeRot * Quaternion.Euler(-5, 0, 0);
            parms_brake.Prop("localRotation", newRot);
            parms_brake.Ease(EaseType.EaseInOutElastic);
            HOTween.To(grr.transform, 6, parms_brake);
        }
        for (int i = 0; i < rightEngineGrakes.Length; i++)
        {
            GameObject grr = rightEngineGrakes[i];
            Quaternion brakeRot = RightBrakes[i];
            TweenParms parms_brake = new TweenParms();
            Quaternion newRot = brakeRot * Quaternion.Euler(-5, 0, 0);
            parms_brake.Prop("localRotation", newRot);
            parms_brake.Ease(EaseType.EaseInOutElastic);
            HOTween.To(grr.transform, 6, parms_brake);
        }
        StartCoroutine("latermoveupdrone");
    }

    IEnumerator latermoveupdrone()
    {
        // The climb starts 3 s into the flyout: the container's Animator gets the "gomove"
        // trigger, and the legs fold over 5 s.
        yield return new WaitForSeconds(3);
        Animator anim = DroneContainer.GetComponent<Animator>();
        anim.SetTrigger("gomove");

        TweenParms parms_start5 = new TweenParms();
        Vector3 loceu1 = backLegs.transform.localEulerAngles;
        loceu1.x = 40;
        parms_start5.Prop("localEulerAngles", loceu1);
        parms_start5.Ease(EaseType.EaseInSine);
        HOTween.To(backLegs.transform, 5, parms_start5);

        TweenParms parms_start6 = new TweenParms();
        Vector3 loceu2 = frontLegs.transform.localEulerAngles;
        loceu2.x = -20;
        parms_start6.Prop("localEulerAngles", loceu2);
        parms_start6.Ease(EaseType.EaseInSine);
        HOTween.To(frontLegs.transform, 5, parms_start6);
    }

    // pripravi drona na demo odlet
    public void startDemoFly()
    {
        // Parks the drone: rotors crawl at 1, the exhaust is stopped, and each brake part is
        // tilted -35 degrees from its rest rotation recorded in Start.
        Debug.Log("startDemoFly");
        leftEngineSpeed = 1;
        rightEngineSpeed = 1;
        leftEmitter.startSpeed = 0;
        rightEmitter.startSpeed = 0;
        leftEmitter.enableEmission = false;
        rightEmitter.enableEmission = false;
        for (int i = 0; i < leftEngineGrakes.Length; i++)
        {
            GameObject grr = leftEngineGrakes[i];
            Quaternion brakeRot = LeftBrakes[i];
            grr.transform.localRotation = brakeRot * Quaternion.Euler(-35, 0, 0);
        }
        for (int i = 0; i < rightEngineGrakes.Length; i++)
        {
            GameObject grr = rightEngineGrakes[i];
            Quaternion brakeRot = RightBrakes[i];
            grr.transform.localRotation = brakeRot * Quaternion.Euler(-35, 0, 0);
        }
    }

    void Update() {
        // After game over or a crash only the engine volume updates; setupEnginesSound mutes it on
        // game over.
        if (DroneGame.isGameOver || isCollided)
        {
            setupEnginesSound();
            return; // ukonci se update drona, pokud je game over
        }

        if (!isInHangar) // the hangar has no sight or laser line to fire with
        {
            // Keyboard controls: Space fires slot A, Keypad 0 fires slot C, releasing either stops
            // both guns, and Keypad 1 launches a rack rocket.
            if (Input.GetKeyDown(KeyCode.Space))
            {
                rfire1();// riffle
            }
            else if (Input.GetKeyUp(KeyCode.Space))
            {
                stopRiffles();
            }
            if (Input.GetKeyDown(KeyCode.Keypad0))
            {
                rfire2();// gattling flash
            }
            else if (Input.GetKeyUp(KeyCode.Keypad0))
            {
                stopRiffles();
            }
            if (Input.GetKeyDown(KeyCode.Keypad1))
            {
                launchRocket();// store
            }
        }


        // Rotors spin by a fixed angle per frame, so their speed depends on the frame rate. They
        // spin even in the demo, which returns right after this.
        rotleft = LeftEngine.transform.localEulerAngles;
        lrot -= leftEngineSpeed;
        rotleft.z = lrot;
        LeftEngine.transform.localEulerAngles = rotleft;

        rotRight = RightEngine.transform.localEulerAngles;
        rrot += rightEngineSpeed;
        rotRight.z = rrot;
        RightEngine.transform.localEulerAngles = rotRight;

        setupEnginesSound();
        // In the demo the fly-out tweens drive the drone, so none of the movement code below runs.
        if (DroneGame.inst != null && DroneGame.inst.IsDemo)
        {
            return;
        }

        // A falling drone keeps spinning its rotors but ignores all input while destroyMe's tweens
        // move it.
        if (destroyingme)
        {
            return;
        }


        // kontrola jestli se da pohybovat
        if (blockmyMovement && upDownMovingNum > 0) upDownMovingNum = 0;


        // KONTROLA MOVE NaHORU A DOLU
        moveTo = DroneContainer.transform.localPosition;
        // The new position is the current local position plus the side input on x and the up-down
        // input on z. Starting at x 36.95 with input 0.1 gives 37.05, which is then clamped to
        // maxX, 37.
        moveTo.z += upDownMovingNum;
        moveTo.x += sidesMovingNum;
        tempPos = Camera.main.WorldToScreenPoint(moveTo);

        // zarazky left&&right
        if (moveTo.x > maxX)
        {
            moveTo.x = maxX;
        }
        else if (moveTo.x < minX)
        {
            moveTo.x = minX;
        }

        // dle zoom faktoru max&&min pozice
        MaxZPosition = maxZ;
        // z stays between minZ and maxZ, by default -70 to -20.
        if (moveTo.z > MaxZPosition)
        {
            moveTo.z = MaxZPosition;
        }
        else if (moveTo.z < minZ)
        {
            moveTo.z = minZ;
        }
        // In the hangar the clamped position is computed but not applied, so the container stays
        // where it is.
        if (isInHangar == false)
        { //  pri ingame zmacknuti enginu nemusim posouvat container
            DroneContainer.transform.localPosition = moveTo;
        }

        percsideLeft = 0;
        percsideRight = 0;
        // Side input is scaled by movingReduction and then split by sign into one rotor's
        // percentage of maxSpeed. A value of 0.2 with motor 0 and no cooling gives a left
        // percentage of 0.5 and a right percentage of 0.
        if (Mathf.Abs(sidesMovingNum) < 0.001)
        {
            sidesMovingNum = 0;
            percsideLeft = 0;
            percsideRight = 0;
        }
        else
        {
            sidesMovingNum = sidesMovingNum * movingReduction;
            if (sidesMovingNum > 0)
            {
                percsideLeft = sidesMovingNum / maxSpeed;
            }

            if (sidesMovingNum < 0)
            {
                percsideRight = Mathf.Abs(sidesMovingNum) / maxSpeed;
            }
        }

        // The body's current angles are read so only x and z are replaced below; y is kept.
        bodyrot = DroneBody.transform.localEulerAngles;

        // kontrola ANIMACE nahoru dolu
        newrotX = 20f * (upDownMovingNum / maxSpeed);
        // The target pitch is 20 degrees at full up-down input. If it differs from the current
        // pitch by more than a degree, only a quarter of the gap is closed per frame: going from 0
        // to 10 gives 2.5, then 4.375.
        dXrot = Mathf.Abs(bodyRotX - newrotX);
        if (dXrot > 1)
        {
            newrotX = bodyRotX - (bodyRotX - newrotX) * 0.25f;
        }
        bodyRotX = newrotX;

        // kontrola ANIMACE do stran
        newrotZ = -15f * (sidesMovingNum / maxSpeed);
        // The target roll is -15 degrees at full side input, eased the same way.
        dZrot = Mathf.Abs(bodyRotZ - newrotZ);
        if (dZrot > 1)
        {
            newrotZ = bodyRotZ - (bodyRotZ - newrotZ) * 0.25f;
        }
        bodyRotZ = newrotZ;

        bodyrot.z = bodyRotZ;
        bodyrot.x = bodyRotX;

        engineleftrot = leftEngineConsole.transform.localEulerAngles;
        // Both consoles get the same pitch, and y and z are zeroed so they only swing around x.
        engineleftrot.x = engineConsoleBaseRotation + (1.5f * bodyRotX);
        // sous povoleny jenom ty rotace jako v animpreview objektu!
        engineleftrot.y = 0;
        engineleftrot.z = 0;

        leftEngineConsole.transform.localEulerAngles = engineleftrot;
        rightEngineConsole.transform.localEulerAngles = engineleftrot;

        DroneBody.transform.localEulerAngles = bodyrot;

        // With no side input both rotors run at base speed; the rotor on the side of travel runs
        // up to three times faster.
        leftEngineSpeed = baseRotorSpeed + (2 * percsideLeft * baseRotorSpeed);
        rightEngineSpeed = baseRotorSpeed + (2 * percsideRight * baseRotorSpeed);

        // Brake parts are updated only twice a second, each tilted -35 degrees times its side's
        // percentage from its rest rotation.
        if (UnityEngine.Time.time - cas > 0.5f)
        { // kazdych pul sekundy zkontroluju uchycovadla
            cas = UnityEngine.Time.time;

            for (int i = 0; i < leftEngineGrakes.Length; i++)
            {
                gr = leftEngineGrakes[i];
                rot = LeftBrakes[i];
                gr.transform.localRotation = rot * Quaternion.Euler(-percsideLeft * 35, 0, 0);
            }
            for (int i = 0; i < rightEngineGrakes.Length; i++)
            {
                gr2 = rightEngineGrakes[i];
                rot2 = RightBrakes[i];
                gr2.transform.localRotation = rot2 * Quaternion.Euler(-percsideRight * 35, 0, 0);
            }
            // konec brzditka

        }
        // Every 0.1 s the exhaust speed is set to 10 plus 20 times the side percentage, and the
        // up-down input is scaled by movingReduction or snapped to 0 below 0.001.
        if (Time.time - cas2 > 0.1f)
        { // reseting update
            cas2 = Time.time;
            if (leftEmitter != null)
            {
                leftEmitter.startSpeed = 10 + (20 * percsideLeft);
            }
            if (rightEmitter != null)
            {
                rightEmitter.startSpeed = 10 + (20 * percsideRight);
            }

            // KONTROLA MOVE NaHORU A DOLU
            if (Mathf.Abs(upDownMovingNum) < 0.001)
            {
                upDownMovingNum = 0;
            }
            else
            {
                upDownMovingNum = upDownMovingNum * movingReduction;
            }
        }

        // Does nothing unless the drone is in the hangar and a drag is active.
        UpdateDragging();

        // fire1 stays true from rfire1 or rfire2 until stopRiffles, so the gun is checked every
        // frame and its frame counter sets the fire rate.
        if (fire1)
        {
            riffle1Fire();// sipka
        }


        if (!isInHangar)
        {
            // A hover bob: this transform, not the container, drifts 0.1 units per second up, then
            // down. The direction flips every second. coroutineStarted keeps only one flip
            // coroutine running at a time.
            if (floatup)
            {
                Vector3 ppp = transform.position;
                ppp.y += 0.1f * Time.deltaTime;
                transform.position = ppp;

                if (!coroutineStarted) StartCoroutine(floatingup());
            }
            else
                if (floatup == false)
                {
                    Vector3 ppp = transform.position;
                    ppp.y -= 0.1f * Time.deltaTime;
                    transform.position = ppp;

                    if (!coroutineStarted) StartCoroutine(floatingdown());
                }
        }
    }
    /// <summary>
    /// True while a flip coroutine is waiting; it stops Update from starting another one each
    /// frame.
    /// </summary>
    private bool coroutineStarted = false;
    private bool floatup = false;

    /// <summary>
    /// After a second of rising, switches to sinking; floatingdown does the reverse.
    /// </summary>
    IEnumerator floatingup() {
		coroutineStarted = true;
		yield return new WaitForSeconds(1);
		floatup = false;
		coroutineStarted = false;
	}
    IEnumerator floatingdown() {
		coroutineStarted = true;
		yield return new WaitForSeconds(1);
		floatup = true;
		coroutineStarted = false;
	}
    private float _sensitivity;
    private Vector3 _mouseReference;
    private Vector3 _mouseOffset;
    private Vector3 _rotation;
    private bool _isRotating;

	// Droneeeeeeeeel control
    public int speed; 
    public float friction;
    public float lerpSpeed;

    /// <summary>
    /// The horizontal mouse movement since the previous frame, times -sensitivity, is added to the
    /// container's yaw. The reference is reset each frame, so the rotation follows the drag rather
    /// than the total drag distance.
    /// </summary>
    void UpdateDragging() {
		if (isInHangar && _isRotating)
		{
			_mouseOffset = (Input.mousePosition - _mouseReference);
			_rotation.y = -(_mouseOffset.x) * _sensitivity;
			DroneContainer.transform.eulerAngles +=_rotation;
			_mouseReference = Input.mousePosition;
		}
		
	}
    /// <summary>
    /// Unity sends this only when the mouse goes down over this object's collider, so a drag must
    /// start on the drone.
    /// </summary>
    void OnMouseDown() {
		if (isInHangar) { 
			_isRotating = true;
			_mouseReference = Input.mousePosition;
		}
	}
    void OnMouseUp() {
		if (isInHangar) {
			_isRotating = false;
		}
	}
	
    /// <summary>
    /// Sets the right rotor to 50 and tweens the side input to -0.1 and the roll to 25 degrees.
    /// Update recomputes both rotor speeds on its next pass through movement, so the 50 only lasts
    /// until then.
    /// </summary>
    public void goLeft(){ // left
		isMoving = true;
		
		rightEngineSpeed=50;	
		moveDroneSides (-0.1f);
		rotateDroneSides(25);
	}
    /// <summary>
    /// Mirror of goLeft: left rotor, input +0.1, roll -25 degrees.
    /// </summary>
    public void goRight(){ // right
		isMoving = true;
		
		leftEngineSpeed=50;
		moveDroneSides (0.1f);
		rotateDroneSides(-25);
	}
    /// <summary>
    /// Up and down differ only in the sign of the input and in the console and pitch targets, 355
    /// and 10 versus 220 and -10.
    /// </summary>
    public void goUp(){ // up
		isMoving = true;

		moveDroneUpDown (0.1f);
		rotateDroneEngineConsoles(355, 10);
	}
	
    public void goDown(){ // down
		isMoving = true;

		moveDroneUpDown (-0.1f);
		rotateDroneEngineConsoles(220, -10);
	}
	
    /// <summary>
    /// Every running movement and tilt tween is killed first, so the return-to-neutral tweens below
    /// start from wherever the drone is now.
    /// </summary>
    public void stopGoing ()  // typek pri releasu
	{

		if (TW_rotate_engines != null)TW_rotate_engines.Kill();
		if (TW_move != null)TW_move.Kill();
		if (TW_rotate_sides != null)TW_rotate_sides.Kill();
		if (TW_move_sides != null)TW_move_sides.Kill();
		if (TW_rotate_UpDown != null)TW_rotate_UpDown.Kill();
		isMoving = false;
		// Neutral means zero input, console target 300, zero roll and the body lowered back to
		// local y 0.
		moveDroneUpDown (0);
		rotateDroneEngineConsoles (300,0);
		
		moveDroneSides (0);
		animateMeUpDown (0);
		rotateDroneSides(0);

	}
	
	/// <summary>
	/// Kills the previous tween on upDownMovingNum, then eases it to the target over moveTime. Both
	/// rotor speeds are set to 50 until Update recomputes them.
	/// </summary>
	private void moveDroneUpDown(float _move){
		if (TW_move != null) TW_move.Kill();
		
		TweenParms parms = new TweenParms();
		parms.Prop("upDownMovingNum", _move);
		parms.Ease(EaseType.EaseInSine);
		TW_move = HOTween.To(this, moveTime, parms);
		
		leftEngineSpeed=50;
		rightEngineSpeed=50;
	}
	/// <summary>
	/// TW_rotate_UpDown is killed only when TW_rotate_engines is not null; both are always assigned
	/// together, so they are either both null or both set.
	/// </summary>
	private void rotateDroneEngineConsoles(float _rot, float _subrot) {
		if (TW_rotate_engines != null){
			TW_rotate_engines.Kill();
			TW_rotate_UpDown.Kill();
		}
		TweenParms parms = new TweenParms();
		Vector3 newRot = new Vector3 (_rot, 0, 0);
		parms.Prop("runningTweenRotationEnginesVector", newRot);
		parms.Ease(EaseType.EaseOutBack);
		// The callback copies runningTweenRotationupDownVector, not the engine vector, into the
		// container's local rotation, so the container pitches toward _subrot while both tweens
		// run.
		parms.OnUpdate(tweenEnginesUpdate);
		TW_rotate_engines = HOTween.To(this,moveTime, parms);
		
		TweenParms parms1 = new TweenParms();
		Vector3 newRot1 = new Vector3 (_subrot, 0, 0);
		parms1.Prop("runningTweenRotationupDownVector", newRot1);
		parms1.Ease(EaseType.EaseOutBack);
		TW_rotate_UpDown = HOTween.To(this,moveTime, parms1);
		
		animateMeUpDown (1);
	}
	
	/// <summary>
	/// Only the body's local y changes, to level, over moveTime after 0.2 s; x and z are taken when
	/// the tween is created.
	/// </summary>
	void animateMeUpDown(float level){
		Vector3 bodyPosition = DroneBody.transform.localPosition;
		bodyPosition.y = level;
		
		TweenParms parms2 = new TweenParms();
		parms2.Prop("localPosition", bodyPosition);
		parms2.Ease(EaseType.EaseInOutCubic);
		parms2.Delay(0.2f);
		HOTween.To(DroneBody.transform, moveTime, parms2);
	}
	
	/// <summary>
	/// Replaces the container's entire local rotation. tweenSidesUpdate does the same with the
	/// sides vector, so while both tweens run, the later callback in a frame decides the rotation.
	/// </summary>
	void tweenEnginesUpdate() {
		DroneContainer.transform.localEulerAngles = runningTweenRotationupDownVector;
	}
	void tweenRotateEnginesReady() {
		TweenParms parms = new TweenParms();
		Vector3 newRot = new Vector3 (300, 0, 0);
		parms.Prop("runningTweenRotationEnginesVector", newRot);
		parms.OnUpdate(tweenEnginesUpdate);
		parms.Ease(EaseType.EaseInOutCubic);
		TW_rotate_engines = HOTween.To(this,moveTime/2, parms);
		
		TweenParms parms1 = new TweenParms();
		Vector3 newRot1 = new Vector3 (0, 0, 0);
		parms1.Prop("runningTweenRotationupDownVector", newRot1);
		parms1.Ease(EaseType.EaseOutBack);
		TW_rotate_UpDown = HOTween.To(this,moveTime/2, parms1);
		
		animateMeUpDown (0);
	}
	
	/// <summary>
	/// Kills the previous side tween, then eases sidesMovingNum to the target over moveTime; Update
	/// then turns it into motion and roll every frame.
	/// </summary>
	private void moveDroneSides(float _move){
		if (TW_move_sides != null) TW_move_sides.Kill();
		TweenParms parms = new TweenParms();
		parms.Prop("sidesMovingNum", _move);
		parms.Ease(EaseType.EaseInSine);
		TW_move_sides = HOTween.To(this, moveTime, parms);
	}
	/// <summary>
	/// Rolls the container around z by copying the tweened vector in tweenSidesUpdate, and lifts
	/// the body to local y 1.
	/// </summary>
	private void rotateDroneSides(float _rot) {
		if (TW_rotate_sides != null) TW_rotate_sides.Kill();
		TweenParms parms = new TweenParms();
		Vector3 newRot = new Vector3 (0, 0, _rot);
		parms.Prop("runningTweenRotationSidesVector", newRot);
		parms.Ease(EaseType.EaseOutBack);
		parms.OnUpdate(tweenSidesUpdate);
		TW_rotate_sides = HOTween.To(this,moveTime, parms);
		
		animateMeUpDown (1);
	}
	
	private void tweenSidesUpdate() {
		DroneContainer.transform.localEulerAngles = runningTweenRotationSidesVector;
	}
	private void tweenRotateReady() {
		TweenParms parms = new TweenParms();
		Vector3 newRot = new Vector3 (0, 0, 0);
		parms.Prop("runningTweenRotationSidesVector", newRot);
		parms.OnUpdate(tweenSidesUpdate);
		parms.Ease(EaseType.EaseOutBack);
		TW_rotate_sides = HOTween.To(this,moveTime/2, parms);
		
		animateMeUpDown (0);
	}


	// doplnovani raket, kolecek
	public void refill4Rockets() {
        // Every rocket on the rack is shown and unflagged, so nextLaunchRocket starts again from
        // the first rocket; the button is shown only when slot D is filled. DroneGame.inst must
        // exist.
        if (SelectedWeaponD != -1)
        {
            for (int i = 0; i < rockets.Count; i++)
            {
                rockets[i].launched = false;
                rockets[i].gameObject.SetActive(true);
            }
            DroneGame.inst.rocketLauncherButton.SetActive(true);
        }
        
		// Bottom rockets are refilled from the parallel count array, or set to 0 when slot B is
		// empty.
		rocketsBnum=0;

        if (SelectedWeaponB != -1)
        {
            rocketsBnum = groupBnumRockets[SelectedWeaponB];
            DroneGame.inst.FrontBottomRocketLauncherButton.SetActive(true);
        }
	}

	// dalsi raketa k odpaleni
	public int nextLaunchRocket() {
		// Returns the first rocket whose launched flag is clear. With flags [true, true, false,
		// false], it returns 2 and leaves numRocketsA at 2.
		int ret=-1; // when return -1, nothing to launch
		numRocketsA = rockets.Count;
		for (int i = 0; i < rockets.Count; i++) {
			if (rockets [i].launched) {
				numRocketsA--;
			}
			if (rockets [i].launched == false) {
				ret = i;
				break;
			}
		}
		return ret;
	}
			

	// riffle number 2
	public void rfire1() {
        // The gun, its looping sound and the stop of the other gun are started only when riffle1
        // is not already shown, so holding or repeating the key does not restart the sound.
        if (riffle1.activeSelf == false)
        {
			stpriffle();
			riffle1.SetActive (true);
			
			// The "sound" preference runs from 0 to 100 and defaults to 50, giving volume 0.5.
			soundPlayer.volume=PlayerPrefs.GetFloat("sound",50)/100;
			soundPlayer.clip=riffleSound;
			soundPlayer.loop=true;
			soundPlayer.Play();
		}
        // Each press refills the overheating budget. With cooling shown the maximum is 1.1 times
        // the budget, so the gauge ratio riffle1Fire computes starts near 0.91 instead of 1.
        overHeatingValue =OverHeatingValuesA[SelectedWeaponA];
        gunPower = DestructionValuesA[SelectedWeaponA];
        overheatingGunID = SelectedWeaponA;
        maxOverheatingValue = overHeatingValue;
        if (CoolingObject.activeSelf) maxOverheatingValue *= 1.1f;

        DroneGame.inst.gunSight.setupOverheating(1f);
        fire1 = true;
    }

    public void rfire2()
    {
        // With slot C empty nothing starts; otherwise the slot C gun reuses riffle1Fire with its
        // own power and budget.
        if (SelectedWeaponC == -1) return;
        if (riffle2.activeSelf == false)
        {
			
			stpriffle();
			riffle2.SetActive (true);
			soundPlayer.volume=PlayerPrefs.GetFloat("sound",50)/100;
			
			soundPlayer.clip=gattlingSound;
			soundPlayer.loop=true;
			soundPlayer.Play();
		}

        gunPower = DestructionValuesC[SelectedWeaponC];
        overheatingGunID = SelectedWeaponC;
        overHeatingValue =OverHeatingValuesC[SelectedWeaponC];
        maxOverheatingValue = overHeatingValue;
        if (CoolingObject.activeSelf) maxOverheatingValue *= 1.1f;

        DroneGame.inst.gunSight.setupOverheating(1f);
        // fire2 keeps riffle1Fire from drawing the slot A laser while the slot C gun is firing.
        fire1 = true;fire2=true;
    }
    private int lastRiffleFireNum=0;
    /// <summary>
    /// Budget left for the current press; riffle1Fire stops both guns once its ratio to
    /// maxOverheatingValue falls below zero.
    /// </summary>
    private float overHeatingValue;
    private float maxOverheatingValue;
    private bool laserEmited=false;

    public GameObject LaserEffectEmitter1;
    public GameObject LaserEffectEmitter2;
    public GameObject LaserEffectEmitter3;

    /// <summary>
    /// Slot A indices 4, 5 and 6 each have their own effect emitter; every other index gets null.
    /// </summary>
    private GameObject LaserEffectEmitter
    {
        get
        {
            if (SelectedWeaponA == 4)
            {
                return LaserEffectEmitter1;
            }
            else if (SelectedWeaponA == 5)
            {
                return LaserEffectEmitter2;
            }
            else if (SelectedWeaponA == 6)
            {
                return LaserEffectEmitter3;
            }
            else
            {
                return null;
            }
        }
    }

    /// <summary>
    /// Each array supplies the start and end colours of the beam (elements 0 and 1) for slot A
    /// indices 4, 5 and 6.
    /// </summary>
    public Color[] laserColors1;
    public Color[] laserColors2;
    public Color[] laserColors3;

    /// <summary>
    /// Draws a line from the slot A container to the hit point and sends the effect emitter along
    /// it in 0.1 s. laserEmited blocks a new beam until laserComplete runs at the end of that
    /// tween.
    /// </summary>
    void emitLaser(Vector3 hitPoint)
    {
        laserEmited = true;
        GameObject cont = WeaponsIDsList[groupAids[SelectedWeaponA]];
        LaserRender.enabled = true;
        LaserRender.SetPosition(0, cont.transform.position);
        LaserRender.SetPosition(1, hitPoint);
        
        if (SelectedWeaponA == 4)
        {
            LaserRender.SetColors(laserColors1[0],laserColors1[1]);
        }
        else if (SelectedWeaponA == 5)
        {
            LaserRender.SetColors(laserColors2[0], laserColors2[1]);
        }
        else if (SelectedWeaponA == 6)
        {
            LaserRender.SetColors(laserColors3[0], laserColors3[1]);
        }
        // The emitter is reset to the gun muzzle before being shown, so every beam's effect starts
        // at the gun.
        LaserEffectEmitter.transform.position = cont.transform.position;
        LaserEffectEmitter.SetActive(true);
        TweenParms nt = new TweenParms();
        nt.Prop("position", hitPoint);
        nt.Ease(EaseType.Linear);
        nt.OnComplete(laserComplete);
        HOTween.To(LaserEffectEmitter.transform, 0.1f, nt);
    }

    /// <summary>
    /// Hides only the travelling effect; the line renderer stays on until stpriffle disables it.
    /// </summary>
    void laserComplete()
    {
        laserEmited = false;
        LaserEffectEmitter.SetActive(false);
    }

    void zapnout()
    {
        zapnuto = true;
    }
	/// <summary>
	/// Runs every frame while a gun is held. It casts a ray from riffleAim through gunAim, applies
	/// overheating, and sends damage and impact effects to whatever the ray hits.
	/// </summary>
	void riffle1Fire(){ // amunice 
        if (destroyingme)
        {
            return;
        }
      

            // The counter grows each frame and a shot fires once it passes riffleSpeed, then
            // resets to 0 at the end, whether or not the ray hit.
            lastRiffleFireNum++;
            if (lastRiffleFireNum > riffleSpeed)
            {

                RaycastHit hit;
                Vector3 direction = gunAim.transform.position - riffleAim.transform.position;
                Vector3 lineOrigin = riffleAim.transform.position;
                Ray ray = new Ray(lineOrigin, direction);
                

                if (Physics.Raycast(ray, out hit) && hit.collider)
                { //
                  
                    
                    
                    // Returning here skips the counter reset, so until zapnuto is set the raycast
                    // repeats every frame.
                    if (zapnuto == false){
                        return;
                    }

                    // GetComponentInChildren also searches the hit object itself, so it finds the
                    // component confirmed there; gunPower is truncated to an int, so 3.0 deals 3.
                    if (hit.collider.gameObject.GetComponent<Destrukce_domu>() != null)
                    {
                        hit.collider.gameObject.GetComponentInChildren<Destrukce_domu>().enabled = true;
                        hit.collider.gameObject.GetComponentInChildren<Destrukce_domu>().Damage((int)gunPower);
                        
                    }

                    // Only laser weapons (index 4 and up) draw a beam, and only when the slot C
                    // gun is not firing and no beam is already travelling.
                    if (SelectedWeaponA >= frontLaserIsFromId && !fire2 && !laserEmited)
                    {
                        emitLaser(hit.point);
                    }

                    // The budget only drains on shots that hit something; a ray that hits nothing
                    // costs nothing.
                    overHeatingValue -= UnityEngine.Time.deltaTime*10;
                    float newVal=overHeatingValue / maxOverheatingValue;
                    DroneGame.inst.gunSight.setupOverheating(newVal); 
                    if (newVal < 0)
                    {
                        stopRiffles();
                        soundPlayer.PlayOneShot(emptyGunSound);

                        return;
                    }
						// Impact effects are placed 90 percent of the way from the gun to the hit
						// point, not on the surface itself.
						Vector3 hitPoint = Vector3.Lerp(riffleAim.transform.position, hit.point, 0.9f);
						Enemy em = (Enemy)hit.collider.gameObject.GetComponent(typeof(Enemy));
						
						
						// Capsules are recognised by the name of the hit collider; the push is
						// applied only if the capsule is not yet destroyed and has a rigidbody.
						if (hit.collider.name.IndexOf("Capsule")!=-1) {
							MetalCapsule mec = (MetalCapsule)hit.collider.gameObject.GetComponent(typeof(MetalCapsule));
							if(mec!=null){
								mec.youHitMe(hitPoint);
								if(!mec.destroyed && hit.collider.attachedRigidbody!=null){
                                    hit.collider.attachedRigidbody.AddExplosionForce(gunPower * 500, hitPoint, 50, 3);
                                }
							}
							
						}
						else if (em != null) {
							// Destroyed enemies take no damage and spawn no effects; humans get
							// impactHuman if it is set, everything else gets impactTank.
							if(em.isDestroyed==false){
								em.youHitMe(Random.Range(gunPower, gunPower*2),hitPoint);

								if(em.IAmHuman){
									if(impactHuman){
										Instantiate(impactHuman, hitPoint, Quaternion.identity);
									}
								}else{
									Instantiate(impactTank, hitPoint, Quaternion.identity);
								}
								
								DroneGame.inst.processLightImpact (hitPoint,0.3f);
							}
						} else {

                        // A hit object that is not a capsule or an enemy can get both a fractured
                        // object explosion and a chunk impact, then always a surface effect.
                        FracturedObject fo = (FracturedObject)hit.collider.gameObject.GetComponent(typeof(FracturedObject));
                        if (fo)
                        {
                            fo.Explode(hitPoint, Random.Range(10f, 50f));
                        }

                        FracturedChunk fc = (FracturedChunk)hit.collider.gameObject.GetComponent(typeof(FracturedChunk));
                        if (fc)
                        {
                            fc.Impact(hitPoint, Random.Range(5f, 20f),20,true);
                        }
                        

							if(hit.collider.gameObject.name.IndexOf("Ocean")!=-1){
								// The integer Random.Range excludes its upper bound, so this
								// returns 0 or 1 and the effect spawns on half the shots; the
								// impact sound plays every time.
								if(Random.Range(0,2)==0){
									Instantiate(impactWater, hit.point, Quaternion.identity);
								}
								DroneGame.inst.playWaterImpactSound();
							}else{
								if(Random.Range(0,2)==0){
									Instantiate(impactSand[Random.Range(0,impactSand.Length)], hit.point, Quaternion.identity);
								}
								DroneGame.inst.playSandImpactSound();
							}
						DroneGame.inst.processLightImpact (hit.point,0.3f);
						}
                }


				
				
				lastRiffleFireNum=0;
			}
    }
	
	// launch Rocket onscreenButton
    public void launchRocket() {
        // Each call to nextLaunchRocket before the launched flag is set returns the same index, so
        // all these lookups refer to one rack rocket. A copy is spawned at its position and fired,
        // and the rack rocket is then hidden and flagged.
        if (destroyingme) {
            return;
        }

        Vector3 startPosition;
        Vector3 direction;
        Vector3 lineOrigin;
        if (nextLaunchRocket () != -1) {
            
            // rakety staci zahodit a srazka spusti exploduj!
            direction = gunAim.transform.position - riffleAim.transform.position;
            startPosition = rockets[nextLaunchRocket()].gameObject.transform.position;
            Projectile rok= Instantiate(rockets[nextLaunchRocket()], startPosition, Quaternion.identity) as Projectile;
						
						
            rok.initRotX=rockets[nextLaunchRocket()].gameObject.transform.localEulerAngles.x;
            
            lineOrigin = riffleAim.transform.position;
            Ray ray = new Ray(lineOrigin, direction);
            RaycastHit hit;
            // If the ray hits nothing, the copy is destroyed and the rack rocket stays available,
            // so a miss costs no rocket.
            if (Physics.Raycast(ray, out hit))
            {
               
                rockets[nextLaunchRocket()].gameObject.SetActive(false);
                rockets[nextLaunchRocket()].launched = true;
                rok.fire(hit.point);
                soundPlayer.PlayOneShot(rocketSound);

                // After the flag is set this lookup finds the next rocket; the button is hidden
                // once none are left.
                if (nextLaunchRocket() == -1)
                {
                    DroneGame.inst.rocketLauncherButton.SetActive(false);
                }
            }
            else
            {
                Destroy(rok.gameObject);
            }
            // Counters are refreshed whenever a rack rocket was available, even when the ray
            // missed.
            DroneGame.inst.updateRocketsCounters();
        }
    }


	
	// launch Rocket onscreenButton
	public void launchRocketBottom()
    {
        // The count drops before the raycast, so the rocket is used up even when the ray hits
        // nothing and the copy is destroyed.
        if (rocketsBnum>0) {
            // rakety staci zahodit a srazka spusti exploduj!
            rocketsBnum--;

			Vector3 direction = gunAim.transform.position - riffleAim.transform.position;
			Vector3 startPosition = bottomRocket.transform.position;
			Projectile rok= Instantiate(bottomRocket, startPosition, Quaternion.identity) as Projectile;
			// The copy is switched on explicitly, so the bottomRocket template itself can stay
			// inactive.
			rok.gameObject.SetActive(true);
			rok.initRotX=bottomRocket.gameObject.transform.localEulerAngles.x;
			
			
			Vector3 lineOrigin = riffleAim.transform.position;
			Ray ray = new Ray(lineOrigin, direction);
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit))
			{
				rok.fire(hit.point);
                soundPlayer.PlayOneShot(rocketSound);
				
				
				if(rocketsBnum==0){
					DroneGame.inst.FrontBottomRocketLauncherButton.SetActive(false);
				}
			}
			else
			{
				Destroy(rok.gameObject);
			}
			DroneGame.inst.updateRocketsCounters ();
		}
	}	
    
	// other methods
	public void playHitSound(){
		soundPlayer.PlayOneShot(hitMeSound);
	}
	public void riffle2Fire(){
    }
	
	/// <summary>
	/// Hides both guns and the laser line. LaserRender is only fetched outside the hangar, so this
	/// expects the drone to be in the game scene.
	/// </summary>
	private void stpriffle(){
		LaserRender.enabled = false;
		riffle1.SetActive (false);
		if (riffle2 != null) {
			riffle2.SetActive (false);
		}
	}


	/// <summary>
	/// Clears both fire flags so Update stops shooting, resets the gauge to full and stops the
	/// looping gun sound.
	/// </summary>
	public void stopRiffles(){
		fire1 = false;
		fire2 = false;
        DroneGame.inst.gunSight.setupOverheating(1f);
        soundPlayer.Stop (); 
		stpriffle();
		
	}
    /// <summary>
    /// Set by the first crash contact after death; Update then does only the engine volume, and
    /// resetLife clears it.
    /// </summary>
    private bool isCollided = false;
}
