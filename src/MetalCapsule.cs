using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Capsule hit by enemies and rockets; once its life drops below zero it breaks into fragments,
/// then removes itself after 4 s.
/// </summary>
public class MetalCapsule : MonoBehaviour {

	public GameObject[] fireeffects;
	public GameObject[] myHitEffects;
	public AudioClip[] hitSounds;
	public GameObject MyFracturedObject;

	private bool zapnuto;
	public bool destroyed;

	private float MyMaxLife=10;
	public float myLife = 5;
	public float maxHitRange=8;

	private Collider[] myCollider;

	private bool isRockethit;

	void Awake(){
		// zapnuto starts false, so Damage is ignored until this runs 2 s in; youHitMe does not
		// check it.
		Invoke ("zapnout",2f);
	}
	// Use this for initialization
	void Start () {
		MyMaxLife = myLife;//save startup life
		MyFracturedObject.SetActive (false);
		myCollider = GetComponents<Collider>();
		//select random effect from available..
		int r = Random.Range (0, fireeffects.Length*10);
		if (r < fireeffects.Length) {
			fireeffects [r].SetActive (true);	//switch on random fireeffect.
				}
	}
	public void Damage(float killValue){
		if (!zapnuto)return;
		if (destroyed)return;		//do not destroy again
		myLife -= killValue;
		// Life must go below zero, so exactly zero keeps the capsule alive.
		if (myLife < 0)destroyme ();
	}
	public void zapnout(){
		zapnuto = true;
	}
	public void youHitMe(Vector3 impactPosition){
		//be sure to switch off capsule for a while
		zapnuto = false;
		// Each hit blocks Damage for 0.5 s.
		Invoke ("zapnout",0.5f);


				if (destroyed)		//do not destroy again
						return;

		//impactPosition making impact effect
		int r = Random.Range (0, myHitEffects.Length);
		Instantiate (myHitEffects [r], impactPosition, Quaternion.identity);
		//play sound
		int s = Random.Range (0, hitSounds.Length);
		AudioSource.PlayClipAtPoint (hitSounds [s], impactPosition);
		//decrement life..
		myLife -= Random.Range (maxHitRange / 10, maxHitRange);
		if (myLife < 0)destroyme ();
	}
	void destroyme(){
		if (destroyed)		//do not destroy again
						return;
		destroyed = true;
		Buoyancy2 Mybuof = GetComponent<Buoyancy2> ();
		if (Mybuof != null) {
						Mybuof.inactive = true;		//disable float server for it..
				}
		//disable all colliders  (hits)
		if(myCollider.Length>0)
			for(int i=0;i<myCollider.Length;i++){
				Collider c=myCollider[i];
				if(c.attachedRigidbody!=null)Destroy(c.attachedRigidbody);
				c.enabled=false;

			}
		for (int i=0; i<fireeffects.Length; i++) {
						fireeffects [i].SetActive (false);
				}
		//destroy mesh..
		MeshRenderer m = GetComponent<MeshRenderer> ();
		if (m != null) {
						m.enabled = false;
				}

		MyFracturedObject.SetActive (true);
		if (GetComponent<Buoyancy2> () != null)	GetComponent<Buoyancy2> ().enabled = false;
		FracturedObject fo = MyFracturedObject.gameObject.GetComponent<FracturedObject>();
		fo.enabled = true;
		if (isRockethit)
			fo.Explode (transform.position, Random.Range (800f, 2000f));
		else {
						fo.Explode(transform.position,Random.Range(100f,400f));
				}
		StartCoroutine(laterShowChunks());
		//light explosion effect even when not visible
		DroneGame.inst.processLightExplosion (gameObject.transform.position,0.9f);
		// The capsule stays 4 s after breaking before it is removed.
		Destroy (gameObject, 4f);
	}

	void OnCollisionEnter(Collision collision) {
		if (collision.collider.gameObject.name.IndexOf ("enemy") == -1)
						return;		//colide only with enemy
		// Only objects named with "enemy" that also carry Enemy count; the first contact point
		// places the effect and light.
		Enemy e = (Enemy)collision.collider.gameObject.GetComponent (typeof(Enemy));
		if (e != null) {
						youHitMe (collision.contacts [0].point);
			DroneGame.inst.processLightExplosion (collision.contacts [0].point,0.8f);
				}
	}
	public void RandomRocketHit(){
		Debug.Log ("RandomRocketHit: ");
		//damage..
		myLife -= Random.Range (MyMaxLife / 2, MyMaxLife * 1.2f);
		//play sound
		int s = Random.Range (0, hitSounds.Length);
		AudioSource.PlayClipAtPoint (hitSounds [s], transform.position);
		if (myLife < 0) {
						// Set before destroyme so Explode uses the stronger 800–2000 range.
						isRockethit=true;		//need make more range explosion
						destroyme ();
				}
	}
	IEnumerator laterShowChunks(){
		yield return new WaitForSeconds(0.05f);
		FracturedObject fo = MyFracturedObject.gameObject.GetComponent<FracturedObject>();
		List<FracturedChunk> flist = fo.ListFracturedChunks;
		for (int i=0; i<flist.Count; i++) {
			FracturedChunk fc=flist[i];
			MeshRenderer fMesh =fc.gameObject.GetComponent<MeshRenderer>();
			fMesh.enabled=true;
		}
	}
	void Update () {
	
	}
}
