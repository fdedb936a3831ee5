/*
 * Keeps an in-cab camera at relativePosition on the Player-tagged object, matches its rotation,
 * widens the field of view with forward speed and tilts the view with Vehicle throttle and steer.
 */
using UnityEngine;

public class internalCam : MonoBehaviour {

	public Vector3 relativePosition;
	private Transform parentObj;
	// Use this for initialization
	void Start () {
		parentObj = GameObject.FindWithTag("Player").GetComponent<Transform>();
	}
	
	// Update is called once per frame
	void Update () {
		transform.position = parentObj.TransformPoint(relativePosition);
		transform.eulerAngles = parentObj.eulerAngles;

		// A forward speed of 0 gives a field of view of 53, and 25 or more gives 70, since Lerp
		// clamps its fraction.
		transform.GetComponent<Camera>().fieldOfView =Mathf.Lerp(53,70,parentObj.InverseTransformDirection(parentObj.GetComponent<Rigidbody>().velocity).z/25) ;

		transform.Rotate(-Vehicle.throttle, Vehicle.steer* 0.5f, -Vehicle.steer*0.5f);
	}
}
