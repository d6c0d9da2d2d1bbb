// The host's part: builds the scene that a Unity scene file would hold, with every component of
// both parts, runs frames, then prints the state the components left. What they log is printed
// as they go. Arguments: frame time in seconds (default 1/60), number of frames (default 1200),
// and up to two WAV files: the first is played, the second queued as the device would answer.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using SongSelectorDLL;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

float frameTime = args.Length > 0 ? float.Parse (args[0], CultureInfo.InvariantCulture) : 1f / 60f;
int frames = args.Length > 1 ? int.Parse (args[1]) : 1200;
SceneManager.sceneNames = new[] { "Main", "Level1", "Level2" };
SceneManager.LoadScene (0);

GameObject global = new GameObject ("_KC Global Variable - do not destroy");
GlobalVariables globals = global.AddComponent<GlobalVariables> ();
globals.global_app_build_id = "com.example.game";
globals.global_app_query = "app_id=com.example.game&app_la=en";

GameObject agent = new GameObject ("NativeNotificationAgent");
qualatraNotification notifications = agent.AddComponent<qualatraNotification> ();
notifications.debugOn = true;
notifications._NotificationManager = new[] { new qualatraNotification.clsNotificationManager {
	id = 1, title = "Daily reward", text = "Come back for your coins",
	passedValues = new[] { new qualatraNotification.passedValue { key = "coins", value = "50" } } } };
notifications._NotificationServer = Enumerable.Range (0, 5).Select (i => new qualatraNotification.clsNotificationManager {
	passedValues = new qualatraNotification.passedValue[5] }).ToArray ();

GameObject panel = new GameObject ("Reward Panel");
panel.SetActive (false);
ReceivedNotification received = new GameObject ("Received Notification").AddComponent<ReceivedNotification> ();
received.pannel = panel;
received.messageText = panel.AddComponent<Text> ();
received.keySaveToPlayerPrefs = new[] { new ReceivedNotification.keySaveToPlayerPref {
	key = "coins", saveToPlayerPrefs = "coins", messageText = "You got § coins" } };
received.DebugOn = true;

GameObject optimizer = new GameObject ("Optimize Screen Resolution");
OptimizeScreen optimize = optimizer.AddComponent<OptimizeScreen> ();
optimize.GlobalVariables = global;
optimize.backgroundTexture = new Texture2D (256, 256);
optimize.loadImage = new Texture2D (256, 256);
optimize.debugShowSpeed = true;
optimizer.AddComponent<StartOptimization> ();
new GameObject ("Loading Indicator").AddComponent<loadingActivityIndicator> ();

new GameObject ("QualatraVideoAds").AddComponent<QualatraVideoAds> ();
new GameObject ("Example").AddComponent<example> ();
new GameObject ("Interstitial").AddComponent<QualatraWindowsInterstitialAdapter> ();
new GameObject ("Rope Link").AddComponent<UltimateRopeLink> ();
new GameObject ("Updated Item").AddComponent<OverridableMonoBehaviour> ();

GameObject camera = new GameObject ("Main Camera");
camera.AddComponent<Camera> ();
camera.transform.position = new Vector3 (0f, 1f, -10f);
KGFSkyBox sky = new GameObject ("Sky Box").AddComponent<KGFSkyBox> ();
sky.itsSkyBoxName = "Sunny Sky";
sky.itsRight = sky.itsLeft = sky.itsBottom = sky.itsTop = sky.itsFront = sky.itsBack = new Texture2D (512, 512);
Console.WriteLine ("sky box errors: " + sky.Validate ().itsErrors.Count);

GameObject button = new GameObject ("Play Button");
RectTransform rect = button.AddComponent<RectTransform> ();
BabyRaceUIButtonPingPong pingPong = button.AddComponent<BabyRaceUIButtonPingPong> ();
pingPong.StartSize = new Vector2 (1f, 1f);
pingPong.EndSize = new Vector2 (1.2f, 1.2f);
pingPong.animate = true;
pingPong.recttoanimate = rect;
pingPong.timemultiplier = 0.5f;

GameObject music = new GameObject ("Song Selector");
AudioSource source = music.AddComponent<AudioSource> ();
SongSelector songs = music.AddComponent<SongSelector> ();

for (int frame = 1; frame <= frames; frame++) {
	if (frame == 2 && args.Length > 2) {
		songs.PlaySelectedSong (Path.GetFullPath (args[2]));
	}
	if (frame == 3 && args.Length > 3) {
		songs.PlayNextSong (Path.GetFullPath (args[3]));
	}
	if (frame == frames / 3) {
		Console.WriteLine ("device: notification 1 clicked");
		agent.SendMessage ("OnNotificationClicked", "1");
	}
	if (frame == frames / 2) {
		Console.WriteLine ("user: clicks SHOW VIDEO ADS");
		Host.Click (440f, 575f);
	}
	Host.Frame (frameTime);
}

Console.WriteLine ("--- after " + frames + " frames of " + frameTime + " s");
Console.WriteLine ("screen: " + Screen.width + "x" + Screen.height + ", scene: " + SceneManager.GetActiveScene ().name);
foreach (NativeNotification.Scheduled n in NativeNotification.scheduled) {
	Console.WriteLine ("scheduled: " + n.id + " \"" + n.title + "\" in " + n.timeSeconds + " s");
}
Console.WriteLine ("sky box at " + sky.transform.position + ", camera at " + camera.transform.position);
Console.WriteLine ("button scale: " + rect.localScale);
Console.WriteLine ("song: " + (source.clip ? source.clip.name + (source.isPlaying ? ", playing" : ", ended") : "none"));
Console.WriteLine ("coins: " + PlayerPrefs.GetInt ("coins", 0) + ", reward panel shown: " + panel.activeSelf);
