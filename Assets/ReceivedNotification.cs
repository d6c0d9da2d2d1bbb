/*
 * Shows an in-game panel and applies rewards after the app is opened or resumed from a
 * notification. startNotificationMessage waits on the flags of the qualatraNotification on the
 * NativeNotificationAgent object. It then maps each passed key/value of the clicked notification
 * through keySaveToPlayerPrefs to a message and a PlayerPrefs integer.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ReceivedNotification : MonoBehaviour
{
	public Text messageText;
	public GameObject pannel;
	public keySaveToPlayerPref[] keySaveToPlayerPrefs;
	public bool DebugOn;
	
	[System.Serializable]
	public class keySaveToPlayerPref{
		public string key = string.Empty;
		public string saveToPlayerPrefs = string.Empty;
		public bool addValue = true;
		public string messageText = string.Empty;
	}
	
	void Awake (){
		Object[] objs = FindObjectsOfType(GetType());
		if (objs.Length >= 2) {
			Destroy(gameObject);
		} else {
			DontDestroyOnLoad(gameObject);
		}
	}
	
	void Start () {
		// Runs only when the agent object exists. OnApplicationPause calls this again on resume.
		if(GameObject.Find("NativeNotificationAgent")){
			if(DebugOn){Debug.Log("KCB--QualatraNotification ***** ReceivedNotification --- 2");}
			StartCoroutine(startNotificationMessage());
		}
	}
	
	IEnumerator startNotificationMessage(){
		yield return new WaitForSeconds(0.1f);
		qualatraNotification KN = GameObject.Find("NativeNotificationAgent").GetComponent<qualatraNotification>();
		if(DebugOn){Debug.Log("KCB--QualatraNotification ***** ReceivedNotification --- Waiting for ContentHasBeenSet");}
		while(!KN.contentHasBeenSet){yield return new WaitForSeconds(0.1f);}
		if(DebugOn){Debug.Log("KCB--QualatraNotification ***** ReceivedNotification --- PrePostad?");}
		while(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "PrePostAd"){ yield return new WaitForSeconds(0.1f);	}
		int timeout = 0;
		if(DebugOn){Debug.Log("KCB--QualatraNotification ***** ReceivedNotification --- qualatraNotification.notificationReceivedAndElaborated: "+KN.notificationReceivedAndElaborated);}
		// 50000 polls of 0.1 s come to about 5000 s. After that the coroutine continues, and
		// whether anything happens depends on clickedId.
		while(!KN.notificationReceivedAndElaborated && timeout < 50000){ yield return new WaitForSeconds(0.1f); timeout++;	}
		if(DebugOn){Debug.Log("KCB--QualatraNotification ***** ReceivedNotification --- YES Clicked: "+KN.clickedId);}
		if(KN.clickedId != 0){
			if(DebugOn){Debug.Log("KCB--QualatraNotification ***** ReceivedNotification --- Notification Clicked");}
			pannel.SetActive(true);
			foreach(qualatraNotification.passedValue values in KN.passedValues){
				foreach(keySaveToPlayerPref myInfo in keySaveToPlayerPrefs){
					if(values.key == myInfo.key){
						if(myInfo.messageText != string.Empty){
							// "You got § coins" with value 50 gives "You got 50 coins". A later
							// match overwrites the text.
							messageText.text = myInfo.messageText.Replace("§",values.value);
						}
						if(myInfo.saveToPlayerPrefs != string.Empty){
							// The value must be an integer. If 100 is stored and the value is 50,
							// addValue gives 150, otherwise 50.
							int myValue = int.Parse(values.value);
							if(myInfo.addValue){
								myValue = PlayerPrefs.GetInt(myInfo.saveToPlayerPrefs,0) + myValue;
							}
							PlayerPrefs.SetInt(myInfo.saveToPlayerPrefs,myValue);
							if(DebugOn){Debug.Log("KCB--QualatraNotification ***** ReceivedNotification --- Saving Value = "+myValue+" in playerprefs "+myInfo.saveToPlayerPrefs+" = "+PlayerPrefs.GetInt(myInfo.saveToPlayerPrefs,0));}
						}
					}
				}
			}
		}
	// A later run that still finds 0 shows no panel.
	KN.clickedId = 0;
	}
	
		/// <summary>
		/// Unity passes false when the app resumes, so a notification that brought it back is
		/// handled.
		/// </summary>
		public void OnApplicationPause (bool pauseStatus)
		{
			if(!pauseStatus){
			if(DebugOn){Debug.Log("KCB--QualatraNotification ***** ReceivedNotification --- Notification Clicked by User");}
			Start();
		}
		}

	/// <summary>
	/// Hides the panel that startNotificationMessage shows.
	/// </summary>
	public void okclick (){
		pannel.SetActive(false);		
	}
}
