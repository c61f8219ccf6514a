using UnityEngine;

public class SoldierAnimScript : MonoBehaviour {
	public bool fireevt=true;
	public Enemy myOwner;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	/// <summary>
	/// Animation event receivers. When fireevt is false, both events are ignored.
	/// </summary>
	public void iddleAterted(){
				if(!fireevt)return;
				myOwner.AnimIddleStarted();
	}
	public void walkingStarted(){
				if(!fireevt)return;
				myOwner.AnimWalkingStarted();
	}
}
