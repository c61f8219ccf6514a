using UnityEngine;

public class MovingGround : MonoBehaviour {

	public GameObject subPlate;

	// Use this for initialization
	void Start () {
		// subPlate must have a Renderer, or reading bounds throws at start.
		Renderer re=subPlate.GetComponent<Renderer>();
		Debug.Log ("r.bounds: "+re.bounds);
	}

	// Update is called once per frame
	void Update () {
	
	}
}
