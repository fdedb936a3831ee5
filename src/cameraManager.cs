/*
 * Switches the camera between its SmoothFollow and internalCam components, starting external, then
 * polling gui_script's camExt each frame and toggling the pair only when that flag changes.
 */
using UnityEngine;

public class cameraManager : MonoBehaviour {

	bool externalCam;
	
	// Use this for initialization
	void Start () {
		externalCam = true;
		GetComponent<SmoothFollow>().enabled = true;
		GetComponent<internalCam>().enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
		if(externalCam != Singleton<gui_script>.Instance.camExt)
		{
			externalCam = Singleton<gui_script>.Instance.camExt;
			
			if(externalCam)
			{
				GetComponent<SmoothFollow>().enabled = true;
				GetComponent<internalCam>().enabled = false;
			}
			else
			{
				GetComponent<SmoothFollow>().enabled = false;
				GetComponent<internalCam>().enabled = true;
			}
		}
	}
}
