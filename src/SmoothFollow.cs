/*
 * Moves a camera-like object each physics step toward a point height above and distance behind the
 * target, in the target's local space. It turns toward the target either smoothly or instantly.
 * Pressing Escape quits the application.
 */
using UnityEngine;

public class SmoothFollow : MonoBehaviour {

	public Transform target;
	public float distance = 3.0f;
	public float height = 3.0f;
	public float damping = 5.0f;
	public bool smoothRotation = true;
	public float rotationDamping = 10.0f;

	void  FixedUpdate (){
		Vector3 wantedPosition = target.TransformPoint(0, height, -distance);
		// Covers a fixed fraction of the remaining gap each step; with a 0.02 s step and damping
		// 5, that is one tenth.
		transform.position = Vector3.Lerp(transform.position, wantedPosition, Time.deltaTime * damping);
		
		if (smoothRotation) {		
			Quaternion wantedRotation = Quaternion.LookRotation(target.position - transform.position,target.up);
			transform.rotation = Quaternion.Slerp(transform.rotation, wantedRotation, Time.deltaTime * rotationDamping);
		}
		else transform.LookAt(target, target.up);


	}
	
	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
			Application.Quit();
	}
}
