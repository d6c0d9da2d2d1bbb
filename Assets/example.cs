/*
 * Draws two buttons that, when a GameObject named QualatraVideoAds exists, send it a message by
 * name to show a video ad, either at once or timed, passing this GameObject along.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class example : MonoBehaviour {

	void OnGUI()
	{
		if(GUI.Button(new Rect(215, 525, 450, 100), "SHOW VIDEO ADS"))
		{
			if(GameObject.Find("QualatraVideoAds"))
			{
				GameObject.Find("QualatraVideoAds").SendMessage("QualatraShowVideoAd", gameObject);
			}
		}

		if(GUI.Button(new Rect(215, 725, 450, 100), "SHOW VIDEO ADS when Time is arrived"))
		{
			if(GameObject.Find("QualatraVideoAds"))
			{
				GameObject.Find("QualatraVideoAds").SendMessage("QualatraShowVideoAdTimed", gameObject);
			}
		}
	}


	public void QualatraVideoAdFinished(bool videoPlayStatus)
	{
		Debug.Log("I'm Back. Video Played? "+videoPlayStatus);
		// Loads the scene at build index 2 whether or not the video played.
		SceneManager.LoadScene (2);
	}


}
