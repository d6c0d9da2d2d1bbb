/*
 * Unity component with empty Start and Update methods, so it does nothing.
 */
using UnityEngine;

public class QualatraWindowsInterstitialAdapter : MonoBehaviour {

	void Start () {
	    	
	}
	
	void Update () {
	
	}
}
