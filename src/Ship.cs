using UnityEngine;
using Holoville.HOTween;    

/// <summary>
/// Sinks once every child of myEnemiesContainer has reported out through oneEnemyOut.
/// </summary>
public class Ship : MonoBehaviour {
	public GameObject[] mySmokeEffects;
	public GameObject myEnemiesContainer;
	public bool isReady=false;
	public float shipSpeed=.5f;
	//Properties of the Class
	private int myEnemies;
	public float locrotAngle=0.0f;
	
	// Use this for initialization
	void Start () {
		for (int i=0;i<mySmokeEffects.Length;i++){
			mySmokeEffects[i].gameObject.SetActive(false);
		}
		// Counts direct children only, whether or not they carry an Enemy.
		foreach (Transform v in myEnemiesContainer.transform) {
			myEnemies++;
		}
	}
	
	public void oneEnemyOut(){
		myEnemies--;
		// With no children the count starts at 0, so the first report sinks the ship.
		if(myEnemies<1){
			destroyShip();
		}
	}
	
	void updatelocrot(){
			Vector3 newRot=transform.localEulerAngles;
			newRot.z+=locrotAngle;
			transform.localEulerAngles=newRot;
	}
	
	void destroyShip(){
			Buoyancy2 myBuoyancy2=(Buoyancy2)gameObject.GetComponent(typeof(Buoyancy2));
			// Requires a Buoyancy2 on the same object.
			myBuoyancy2.inactive=true;
			Collider[] ColliderList=GetComponents<Collider>();
			if(ColliderList.Length>0){
					for (int i=0;i<ColliderList.Length;i++){
						Collider myC=ColliderList[i];
						
						if(myC is MeshCollider){
							//if is the mesh collider, DO NOT REMOVE
							myC.enabled=true;
						}else{
							//If is a composite, turn enabled off
							myC.enabled=false;
						}	
					}
			}
			//declare the smoking system on the back of the ship
			for (int i=0;i<mySmokeEffects.Length;i++){
				mySmokeEffects[i].gameObject.SetActive(true);
			}
			//NOW SET LEFT OR RIGHT AXIS, and tween the quaternion
			TweenParms newUploadTweenParams=new TweenParms();
			// locrotAngle is tweened from 0 to this value over 3 s. Each update adds the current
			// value to local z, so the total roll is the sum over all updates.
			float doLeftOrRight=Random.Range(-1.5f,1.5f);
			locrotAngle=0.0f;
			newUploadTweenParams.Prop("locrotAngle",doLeftOrRight);
			newUploadTweenParams.Ease(EaseType.EaseInOutQuart);
			newUploadTweenParams.OnUpdate(updatelocrot);
			HOTween.To(this,3,newUploadTweenParams);
			
	}
	
	// Update is called once per frame
	void Update () {
	}
}
