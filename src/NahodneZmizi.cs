using UnityEngine;

public class NahodneZmizi : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// The integer overload excludes 3, so one object in three is disabled.
		if (Random.Range (0, 3) == 1) {
						//disable objects..
						this.gameObject.SetActive (false);
				}
	}
	
}
