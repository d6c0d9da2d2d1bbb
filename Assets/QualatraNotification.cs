/*
 * Schedules local notifications from a list fetched from a server, or from built-in entries, and
 * handles the click on one. setUpNotifications waits for a global query and build id, downloads a
 * text file, and parses each "//notification content N:" line into _NotificationServer through
 * elaborateContent. It then schedules each entry with NativeNotification after moving its delay
 * into the entry's time window. OnNotificationClicked waits for contentHasBeenSet, records the
 * click in PlayerPrefs, exposes clickedId and passedValues, logs the click through completeLog and
 * reschedules everything. Other scripts poll contentHasBeenSet and
 * notificationReceivedAndElaborated to learn when these steps have finished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using QualatraWeb;

public class qualatraNotification : MonoBehaviour {

	/// <summary>
	/// Built-in entries, scheduled when the server list can't be used (see the check after
	/// parsing).
	/// </summary>
	public clsNotificationManager[] _NotificationManager;
	[Space(20f)]
	public clsNotificationManager[] _NotificationServer;
	/// <summary>
	/// Points at whichever array was chosen, as the same array object rather than a copy. Click
	/// handling searches it by id.
	/// </summary>
	private clsNotificationManager[] _NotificationTempManager;
	
/// <summary>
/// Settings of one notification. An id of 0 ends the scheduling loop, so entries after the first
/// zero id are never scheduled.
/// </summary>
[System.Serializable]
	public class clsNotificationManager
	{
		[Range(1, 100000000)]
		public int id; 
		public string title = string.Empty; 
		public string text = string.Empty; 
		public string smallIcon;
		public string largeIconUrl;
		public bool enableLight;
		public Color myColor = new Color(0f,0f,0f,0f);
		public bool enableSound;
		public string soundUrl;
		public bool enableVibrate;
		public passedValue[] passedValues;
		/// <summary>
		/// Delay in seconds from scheduling to display, before the time-window shift is added.
		/// </summary>
		public float timeSeconds = 200;
		public timetype appearTime = timetype.Day;
		/// <summary>
		/// 0 means no limit. Otherwise the entry stops being scheduled once its recorded click
		/// count reaches this number.
		/// </summary>
		public int showtimes;
}

	
	/// <summary>
	/// Set when a click matches an entry. ReceivedNotification reads it and resets it to 0.
	/// </summary>
	[HideInInspector]
	public int clickedId;
	[HideInInspector]
	public passedValue[] passedValues;
	
	private Dictionary<string, string> passedValuesConverted;
	/// <summary>
	/// Running total of window shifts within one scheduling pass. Each later entry's delay includes
	/// the shifts of earlier ones, and the total is reset to 0 at the end of the pass.
	/// </summary>
	private float addTime = 0;
	
	/// <summary>
	/// Set true at the end of each scheduling pass and never reset here, so waiters are only held
	/// before the first pass completes.
	/// </summary>
	[HideInInspector]
	public bool contentHasBeenSet = false;
	/// <summary>
	/// False while a click is being handled. It becomes true only if the clicked id matched an
	/// entry.
	/// </summary>
	[HideInInspector]
	public bool notificationReceivedAndElaborated = false;
	[Space(20f)]
	public bool debugOn;
	
	[Space(20f)]
	public bool emulateNotificationClick = true;
	public int emulateClickedId = 0;
	public passedValue[] emulatePassedValues;
	
	/// <summary>
	/// Allowed target hours: Day 9 to 20, Evening 18 to 21, Morning 9 to 11, Night 21 to 7. Allways
	/// is never shifted.
	/// </summary>
	public enum timetype{ Evening, Morning, Day, Night, Allways }
	
	private string notificationURL = "https://notifications.example/android/ad/notification/";
	
	[System.Serializable]
    public struct passedValue
	{
		public string key;
		public string value;
	}
	
	/// <summary>
	/// FindObjectsOfType counts this object too. A copy that appears while another already exists
	/// finds two or more and destroys its own GameObject.
	/// </summary>
	void Awake (){
	
		Object[] objs = FindObjectsOfType(GetType());
		if (objs.Length >= 2) {
			Destroy(gameObject);
		} else {
			DontDestroyOnLoad(gameObject);
		}
	
	}
	
	void Start () {
		// Clears notifications left from an earlier run before the new pass schedules its own.
		NativeNotification.CancelAllScheduledNotifications ();
		StartCoroutine(setUpNotifications());
	}
	

	public void OnNotificationClicked (string notifyId)
	{
		if(debugOn){Debug.Log("KCB--QualatraNotification--- Qualatra received notification Start: " + notifyId);}
		// Cleared here so ReceivedNotification keeps waiting until this click has been matched.
		notificationReceivedAndElaborated = false;
		NativeNotification.CancelAllScheduledNotifications ();
		StartCoroutine(OnNotificationClickedWait(notifyId));
	}
	
	IEnumerator OnNotificationClickedWait (string notifyId)
	{
		if(debugOn){Debug.Log("KCB--QualatraNotification--- Qualatra received notification 1 Waiting on Contenthasbeenset");}
		while(!contentHasBeenSet){yield return new WaitForSeconds(0.1f);	}
		if(debugOn){Debug.Log("KCB--QualatraNotification--- Qualatra received notification Start 1.1: Prepostad?");}
		while(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "PrePostAd"){ yield return new WaitForSeconds(0.1f);	}
		if(debugOn){Debug.Log("KCB--QualatraNotification--- Qualatra received notification Start 2: " + System.DateTime.Now.Ticks+" > "+long.Parse(PlayerPrefs.GetString("qualatraNotificationLogWaitTime","0")));}
		bool found = false;
		// Every entry with a matching id is handled. found ends true if any of them matched.
		for(int i = 0; i < _NotificationTempManager.Length; i++){
			if(notifyId == _NotificationTempManager[i].id.ToString()){
					// Built as "key,value-" per pair, e.g. {coins,50},{msg,hi} gives
					// "coins,50-msg,hi-".
					string passedvalue = string.Empty;
					for(int a = 0;a<_NotificationTempManager[i].passedValues.Length;a++){
						passedvalue = passedvalue + _NotificationTempManager[i].passedValues[a].key+","+_NotificationTempManager[i].passedValues[a].value+"-";
					}
					passedValues = _NotificationTempManager[i].passedValues;
					clickedId = _NotificationTempManager[i].id;
					
					string appear_time = _NotificationTempManager[i].appearTime.ToString();
					
					// Per-id click counter that the showtimes check in setUpNotifications reads.
					int myValue = PlayerPrefs.GetInt("QualatraNotificationClicked" + _NotificationTempManager[i].id, 0) + 1;
					if(debugOn){Debug.Log("KCB--QualatraNotification--- Qualatra received QualatraNotificationClicked: "+myValue);}
					PlayerPrefs.SetInt("QualatraNotificationClicked" + _NotificationTempManager[i].id, myValue);
					if(debugOn){Debug.Log("KCB--QualatraNotification--- Qualatra received notification logged: " + notifyId+" "+passedvalue);}
					// Log notificiation and set new
					StartCoroutine(completeLog(_NotificationTempManager[i].id,_NotificationTempManager[i].title,_NotificationTempManager[i].text,_NotificationTempManager[i].timeSeconds.ToString(),_NotificationTempManager[i].enableLight.ToString(),_NotificationTempManager[i].enableSound.ToString(),_NotificationTempManager[i].enableVibrate.ToString(),passedvalue,appear_time,_NotificationTempManager[i].showtimes.ToString() ));
					found = true;
			}
		}
		// Runs after the click count is stored, so an entry that has just reached showtimes is
		// left out. StartCoroutine returns at the pass's first yield, and only then is the flag
		// below set.
		StartCoroutine(setUpNotifications());
		notificationReceivedAndElaborated = found;
		if(debugOn){Debug.Log("KCB--QualatraNotification--- Qualatra received notification: " + notifyId);}
	}
	
	IEnumerator setUpNotifications(){
		WWWForm form = new WWWForm();
		// Assigns the same array, so the fallback check below is what decides between server and
		// built-in entries.
		_NotificationTempManager = _NotificationServer;
		string bundleIdentifier = string.Empty;
		bool loop = true;
		
		string postQuery = string.Empty;
		// Yields at least once, even when the global object already exists. It exits only once the
		// query is non-empty. The build id may still be empty, in which case no request is made
		// and the built-in list is used.
		while(loop){
			if(GameObject.Find("_KC Global Variable - do not destroy")){
				GlobalVariables myScript = (GlobalVariables)GameObject.Find("_KC Global Variable - do not destroy").GetComponent(typeof (GlobalVariables));
				postQuery = myScript.global_app_query;
				bundleIdentifier = myScript.global_app_build_id;
				if(postQuery != string.Empty){
					loop = false;
				}
			}
			yield return new WaitForSeconds(0.1f);
		}
		
		string myNotificationURL = notificationURL+bundleIdentifier+".txt";
		
		bool listReceived = false;
		string resultWeb = string.Empty;
	
		if(debugOn){Debug.Log("KCB--QualatraNotification--- bundleIdentifier: " + bundleIdentifier);}
		if(bundleIdentifier != string.Empty){
			KCWeb myWeb = KCWeb.Instance;
			if(debugOn){Debug.Log("KCB--QualatraNotification--- Getting URL: " + myNotificationURL);}
			// "a=1&b=2" becomes form fields a=1 and b=2. A piece with an empty name, such as the
			// one after a trailing "&", is skipped.
			string[] postArray = postQuery.Split('&');
			foreach (string parameter in postArray)
			{
				string[] parameterSplit = parameter.Split('=');
				if(parameterSplit[0] != string.Empty){
					form.AddField(parameterSplit[0], parameterSplit[1]);
				}
			}
			myWeb.retrieveText(myNotificationURL,form,5f,15f,true);
			// Polls once per frame until KCWeb reports a status. Any non-null error leaves
			// listReceived false.
			while (!myWeb.status) {
				yield return null;
			}
			if (myWeb.error == null) {
				listReceived = true;
				resultWeb = myWeb.textResult;
			}
			myWeb.destroyInstance();
		}
		
		if(listReceived && resultWeb != string.Empty){
			// A line starting with "_" continues the previous one: "...title=Hi\n_text=Yo" becomes
			// "...title=Hi_text=Yo".
			resultWeb = resultWeb.Replace("\n_","_");
			if(debugOn){Debug.Log("KCB--QualatraNotification--- resultweb: "+resultWeb);}
			int id = 1;
			// Entries are looked up by number from 1 to 99, and the scan stops at the first number
			// not found, so a gap hides every later entry. The colon keeps "content 1:" from
			// matching "content 10:".
			while(id < 100){
				if(!resultWeb.Contains("//notification content "+id+":")){id = 999; break;}
				// Uses the first occurrence of the marker and keeps only the text up to the next
				// newline.
				string notification = resultWeb.Substring(resultWeb.IndexOf("//notification content "+id+":"));
				int lineEnd = notification.IndexOf("\n");
				if(lineEnd != -1){
					notification = notification.Remove(lineEnd);
				}
				
				if(debugOn){Debug.Log("KCB--QualatraNotification--- notification"+id+": " + notification);}
				// "//notification content 1:_id=5_title=\"Hi\"_timeSeconds=3600" yields the
				// marker, which matches no key, then id 5, title Hi and delay 3600. A value can't
				// contain "_".
				string[] notificationFields = notification.Split(new string[]{"_"}, System.StringSplitOptions.None);
				foreach(string notificationField in notificationFields){
					// Entry N writes into _NotificationServer[N-1]. Up to five passedValues slots are
					// used. A field that can't be read, or an entry beyond the array, is skipped.
					try{ elaborateContent(id,notificationField); }
					catch(System.Exception e){ if(debugOn){Debug.Log("KCB--QualatraNotification--- skipped "+notificationField+": "+e.Message);} }
				}
				id++;
			}
			_NotificationTempManager = _NotificationServer;
		}
		// Built-in notifications are used when the fetch failed, came back empty, or gave the
		// first server entry no id or no place.
		if(_NotificationServer.Length == 0 || _NotificationServer[0].id == 0 || !listReceived || resultWeb == string.Empty) { 
			_NotificationTempManager = _NotificationManager;
			if(debugOn){Debug.Log("KCB--QualatraNotification--- using Standard");}
		}
		if(debugOn){Debug.Log("KCB--QualatraNotification--- received: "+listReceived+" results: "+resultWeb);}
		
		for(int i = 0; i < _NotificationTempManager.Length; i++){
			int id=_NotificationTempManager[i].id; 
			if(id==0){break;}
			string title=_NotificationTempManager[i].title; 
			string text=_NotificationTempManager[i].text; 
			float timeSeconds=_NotificationTempManager[i].timeSeconds;
			string smallIcon=_NotificationTempManager[i].smallIcon;
			string largeIconUrl=_NotificationTempManager[i].largeIconUrl;
			bool enableLight=_NotificationTempManager[i].enableLight;
			Color myColor=_NotificationTempManager[i].myColor;
			bool enableSound=_NotificationTempManager[i].enableSound;
			string soundUrl=_NotificationTempManager[i].soundUrl;
			bool enableVibrate=_NotificationTempManager[i].enableVibrate;
			timetype appearTime = _NotificationTempManager[i].appearTime;
			int showtimes = _NotificationTempManager[i].showtimes;
			
			// Adds the shifts made for earlier entries in this pass.
			timeSeconds = timeSeconds+addTime;
			float myAddTime = 0;
			
			// The target is now plus the delay. 22:30 moves 12 hours to 10:30 the next day, and
			// 03:00 moves to 15:00.
			if(appearTime == timetype.Day
			&& (System.DateTime.Now.AddSeconds(timeSeconds).Hour > 20 || System.DateTime.Now.AddSeconds(timeSeconds).Hour < 9)
			){
				myAddTime = 12*60*60; // 12 hours
			}
			// Shifts are whole hours, so minutes are kept. 14:40 moves 4 hours to 18:40, 22:15
			// moves 20 hours to 18:15 the next day, and 18:00 to 21:59 stays.
			if(appearTime == timetype.Evening){
				if(System.DateTime.Now.AddSeconds(timeSeconds).Hour < 18){
					// add time untill 18:00
					myAddTime = (18-System.DateTime.Now.AddSeconds(timeSeconds).Hour)*60*60;
				}
				if(System.DateTime.Now.AddSeconds(timeSeconds).Hour > 21){
					// day add time untill 18:00 next day
					myAddTime = (24-System.DateTime.Now.AddSeconds(timeSeconds).Hour+18)*60*60;
				}
			}
			// 07:20 moves 2 hours to 09:20, 15:30 moves 18 hours to 09:30 the next day, and 09:00
			// to 11:59 stays.
			if(appearTime == timetype.Morning){
				if(System.DateTime.Now.AddSeconds(timeSeconds).Hour < 9){
					// add time untill 09:00
					myAddTime = (9-System.DateTime.Now.AddSeconds(timeSeconds).Hour)*60*60;
				}
				if(System.DateTime.Now.AddSeconds(timeSeconds).Hour >= 12){
					// day add time untill 09:00 next day
					myAddTime = (24-System.DateTime.Now.AddSeconds(timeSeconds).Hour+9)*60*60;
				}
			}
			// 10:05 moves 11 hours to 21:05. Times from 21:00 to 07:59 stay.
			if(appearTime == timetype.Night){
				if(System.DateTime.Now.AddSeconds(timeSeconds).Hour < 21
				&& System.DateTime.Now.AddSeconds(timeSeconds).Hour >= 8
				){
					// add time untill 21:00
					myAddTime = (21-System.DateTime.Now.AddSeconds(timeSeconds).Hour)*60*60;
				}
			}
			
			// If entry 1 moved 4 hours, entry 2 with a 600 s delay is checked at now plus 4 hours
			// plus 600 s.
			addTime = addTime + myAddTime;
			timeSeconds = timeSeconds+myAddTime;
			if(debugOn){Debug.Log("KCB--QualatraNotification--- "+" time to appear: "+System.DateTime.Now.AddSeconds(timeSeconds)+" timeSeconds: "+timeSeconds+" appear: "+appearTime);}
			
		
			
			Dictionary<string, string> passedValuesConverted = new Dictionary<string, string>();
			for(int a = 0;a<_NotificationTempManager[i].passedValues.Length;a++){
				if(_NotificationTempManager[i].passedValues[a].key != null && _NotificationTempManager[i].passedValues[a].key != string.Empty){
					// Entries with a null or empty key are skipped. A repeated key keeps its last
					// value.
					passedValuesConverted[_NotificationTempManager[i].passedValues[a].key] = _NotificationTempManager[i].passedValues[a].value;
				}
			}
			if(debugOn){Debug.Log("KCB--QualatraNotification--- Qualatra clicked: "+PlayerPrefs.GetInt("QualatraNotificationClicked" + _NotificationTempManager[i].id, 0)+" showtimes: "+showtimes);}
			// With showtimes 3 the entry is scheduled while the count is 0, 1 or 2. With 0 it is
			// always scheduled.
			if(PlayerPrefs.GetInt("QualatraNotificationClicked" + _NotificationTempManager[i].id, 0) < showtimes || showtimes == 0){
				NativeNotification.CreateNotification (
					id,
					smallIcon,
					largeIconUrl,
					title,
					text,
					passedValuesConverted,
					enableLight,
					myColor,
					enableSound,
					soundUrl,
					enableVibrate,
					timeSeconds
			);
			
			if(debugOn){Debug.Log("KCB--QualatraNotification--- Qualatra made notification: "
					+"-title:"+title
					+"-text:"+text
					+"-id:"+id
					+"-smallIcon:"+smallIcon
					+"-largeIconUrl:"+largeIconUrl
					+"-passedValuesConverted:"+passedValuesConverted
					+"-enableLight:"+enableLight
					+"-myColor:"+myColor
					+"-enableSound:"+enableSound
					+"-soundUrl:"+soundUrl
					+"-enableVibrate:"+enableVibrate
					+"-timeSeconds:"+timeSeconds);}
			}
			
		}
			// Lets the next pass start with no shift.
			addTime = 0;
		// Releases OnNotificationClickedWait and ReceivedNotification, which wait on this flag.
		contentHasBeenSet = true;
		// Each pass also posts a log record with id 0 and empty fields.
		StartCoroutine(completeLog(0,string.Empty,string.Empty,string.Empty,string.Empty,string.Empty,string.Empty,string.Empty,string.Empty,string.Empty ));
	}
	
	/// <summary>
	/// Turns the 1-based entry number into an index. Each call sets only the one key it reads.
	/// </summary>
	void elaborateContent (int id, string notificationField){
	id--;
		// Only the text between the first and second "=" is used. A known key with no "=" throws,
		// and setUpNotifications skips that field.
		string[] a = notificationField.Split(new string[]{"="}, System.StringSplitOptions.None);
		if(a[0] == "id")
			{ _NotificationServer[id].id = int.Parse(a[1]);}
		// Double quotes are stripped: title="Hi" becomes Hi.
		if(a[0] == "title")
			{ _NotificationServer[id].title = a[1].Replace("\"",string.Empty);}
		if(a[0] == "text")
			{ _NotificationServer[id].text = a[1].Replace("\"",string.Empty);}
		if(a[0] == "smallIcon")
			{ 
				// The literal text "null" stores null. Any other text is stored as given.
				if(a[1] == "null"){_NotificationServer[id].smallIcon = null;}
				else{_NotificationServer[id].smallIcon = a[1];}
			}
		if(a[0] == "largeIconUrl")
			{ 
				if(a[1] == "null"){_NotificationServer[id].largeIconUrl = null;}
				else{_NotificationServer[id].largeIconUrl = a[1];}
			}
		// bool.Parse accepts only true or false, in any letter case. Anything else throws, and the
		// field is skipped.
		if(a[0] == "enableLight")
			{ _NotificationServer[id].enableLight = bool.Parse(a[1]);}
		if(a[0] == "enableSound")
			{ _NotificationServer[id].enableSound = bool.Parse(a[1]);}
		if(a[0] == "soundUrl")
			{ 
				if(a[1] == "null"){_NotificationServer[id].soundUrl = null;}
				else{_NotificationServer[id].soundUrl = a[1];}
			}
		if(a[0] == "enableVibrate")
			{ _NotificationServer[id].enableVibrate = bool.Parse(a[1]);}
		// "passedValues1=coins,50" sets slot 0 to key coins and value 50. A first part of "null"
		// leaves the slot unchanged.
		if(a[0] == "passedValues1")
			{ 
				string[] all = a[1].Split(new string[]{","}, System.StringSplitOptions.None);
				if(all[0] != "null"){
					_NotificationServer[id].passedValues[0].key = all[0];
					_NotificationServer[id].passedValues[0].value = all[1];
				}
			}
		if(a[0] == "passedValues2")
			{ 
				string[] all = a[1].Split(new string[]{","}, System.StringSplitOptions.None);
				if(all[0] != "null"){
					_NotificationServer[id].passedValues[1].key = all[0];
					_NotificationServer[id].passedValues[1].value = all[1];
				}
			}
		if(a[0] == "passedValues3")
			{ 
				string[] all = a[1].Split(new string[]{","}, System.StringSplitOptions.None);
				if(all[0] != "null"){
					_NotificationServer[id].passedValues[2].key = all[0];
					_NotificationServer[id].passedValues[2].value = all[1];
				}
			}
		if(a[0] == "passedValues4")
			{ 
				string[] all = a[1].Split(new string[]{","}, System.StringSplitOptions.None);
				if(all[0] != "null"){
					_NotificationServer[id].passedValues[3].key = all[0];
					_NotificationServer[id].passedValues[3].value = all[1];
				}
			}
		if(a[0] == "passedValues5")
			{ 
				string[] all = a[1].Split(new string[]{","}, System.StringSplitOptions.None);
				if(all[0] != "null"){
					_NotificationServer[id].passedValues[4].key = all[0];
					_NotificationServer[id].passedValues[4].value = all[1];
				}
			}
		if(a[0] == "timeSeconds")
			{ _NotificationServer[id].timeSeconds = float.Parse(a[1]);}
		if(a[0] == "appearTime")
			{
				// The text must equal an enum name exactly. Otherwise appearTime keeps its
				// previous value.
				if(a[1] == timetype.Allways.ToString()){ _NotificationServer[id].appearTime = timetype.Allways; }
				if(a[1] == timetype.Day.ToString()){ _NotificationServer[id].appearTime = timetype.Day; }
				if(a[1] == timetype.Evening.ToString()){ _NotificationServer[id].appearTime = timetype.Evening; }
				if(a[1] == timetype.Morning.ToString()){ _NotificationServer[id].appearTime = timetype.Morning; }
				if(a[1] == timetype.Night.ToString()){ _NotificationServer[id].appearTime = timetype.Night; }
			}
		if(a[0] == "showtimes")
			{ _NotificationServer[id].showtimes = int.Parse(a[1]);}
	}
	
	/// <summary>
	/// Posts one log record, and does nothing when the device reports no network reachability.
	/// </summary>
	IEnumerator completeLog(int notification_id,string title,string text,string msg_after_seconds,string enable_light,string enable_sound,string enable_vibrate,string passed_values,string appear_time,string show_times)
	{
		if(Application.internetReachability != NetworkReachability.NotReachable){
		WWWForm form = new WWWForm();
		string global_app_query = "own_apps=com.elbera.Guns|com.elbera.OrbWarsStarBattle&app_ver=com.elbera.test&r_adtype=l&app_name=test&app_id=com.elbera.test&app_la=de&app_code=1&user_id=test&udid=test&vers_incr=89015.2&vers_rel=4.0.4&vers_sdk=15&build_board=unknown&build_brand=htc_europe&build_dev=endeavoru&build_display=IMM76D&build_fingerprint=htc_europe%2Fendeavoru%2Fendeavoru%3A4.0.4%2FIMM76D%2F89015.2%3Auser%2Frelease-keys&build_host=ABM041&build_id=IMM76D&build_model=HTC+One+X&build_product=endeavoru&build_tags=release-keys&build_time=1344347715000&build_type=user&build_user=unknown&disp_ver=2&dev_width=720&dev_height=1280&dev_density=2.0";
		while(!GameObject.Find("_KC Global Variable - do not destroy")){yield return new WaitForSeconds(.1f);}
		bool loop = true;
		// Exits only once the global query is non-empty, so that value, not the initial one, is
		// what gets posted.
		while(loop){
			if(GameObject.Find("_KC Global Variable - do not destroy")){
				GlobalVariables myScript = (GlobalVariables)GameObject.Find("_KC Global Variable - do not destroy").GetComponent(typeof (GlobalVariables));
				global_app_query = myScript.global_app_query;
				if(global_app_query != string.Empty){
					loop = false;
				}
			}
			yield return new WaitForSeconds(0.1f);
		}
		if(debugOn){Debug.Log("KCB--QualatraNotification--- Qualatra logged notification middle: "+global_app_query);}
		string myURL = "https://notifications.example/android/ad/pread/m.pl";
			
			// Each short field carries the parameter in the same order. lt is local time as hours
			// and minutes, e.g. 09:05.
			form.AddField("ni",notification_id);
			form.AddField("ti",title);
			form.AddField("te",text);
			form.AddField("mas",msg_after_seconds);
			form.AddField("el",enable_light);
			form.AddField("es",enable_sound);
			form.AddField("ev",enable_vibrate);
			form.AddField("pv",passed_values);
			form.AddField("at",appear_time);
			form.AddField("st",show_times);
			form.AddField("lt",System.DateTime.Now.Hour.ToString("0#")+":"+System.DateTime.Now.Minute.ToString("0#"));
		// Appends the global query pairs under the same splitting rules as setUpNotifications.
		string[] postArray = global_app_query.Split('&');
		foreach (string parameter in postArray)
		{
			string[] parameterSplit = parameter.Split('=');
			if(parameterSplit[0] != string.Empty){
				form.AddField(parameterSplit[0], parameterSplit[1]);
			}
		}
		if(debugOn){Debug.Log("KCB--QualatraNotification--- Qualatra logged notification end: "+notification_id);}
		// Waits for the request to finish. The response is not read.
		WWW w = new WWW(myURL,form);
		yield return w;
		}
	}
}
