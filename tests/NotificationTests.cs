using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static qualatraNotification;

namespace Tests {
	public class NotificationTests : EngineTest {
		readonly qualatraNotification agent;
		readonly string folder = Path.Combine (Path.GetTempPath (), "notification-test");

		public NotificationTests () {
			GlobalVariables globals = new GameObject ("_KC Global Variable - do not destroy").AddComponent<GlobalVariables> ();
			globals.global_app_build_id = "com.test.app";
			globals.global_app_query = "app_id=com.test.app&app_la=en";
			agent = new GameObject ("NativeNotificationAgent").AddComponent<qualatraNotification> ();
			// The built-in list, scheduled instead when the fetch fails or the served list has no
			// id in its first entry.
			agent._NotificationManager = new[] { new clsNotificationManager { id = 7, title = "Built-in", passedValues = new passedValue[0] } };
			// Three server slots with five passedValues each; served entries beyond the third are
			// dropped.
			agent._NotificationServer = Enumerable.Range (0, 3).Select (i => new clsNotificationManager { passedValues = new passedValue[5] }).ToArray ();
			// Web requests resolve against this base, so the file Serve writes is what the agent
			// fetches.
			Environment.SetEnvironmentVariable ("UNITY_WWW_BASE", "file://" + folder);
		}

		// Writes the list the server would give, or removes it when there is none.
		void Serve (string list) {
			string file = Path.Combine (folder, "android/ad/notification/com.test.app.txt");
			Directory.CreateDirectory (Path.GetDirectoryName (file));
			// Deleting first makes a null list mean no file, so the fetch fails.
			File.Delete (file);
			if (list != null) {
				File.WriteAllText (file, list);
			}
		}

		// An entry as the server writes it: its header, then one "_key=value" line each.
		static string Entry (int n, string content) { return "//notification content " + n + ":\n_" + content.Replace ("_", "\n_") + "\n"; }

		[Fact]
		public void ServedListIsScheduled () {
			// Entry(1, "id=11_title=...") becomes "//notification content
			// 1:\n_id=11\n_title=...\n"; the quotes around Hello are dropped when parsed.
			Serve ("# list\n" + Entry (1, "id=11_title=\"Hello\"_text=Come back_passedValues1=coins,10_timeSeconds=300_appearTime=Allways")
				+ Entry (2, "id=12_title=Again_text=More_passedValues2=gems,2_timeSeconds=600_appearTime=Allways"));
			Frames (20, 0.1f);
			Assert.Equal (new[] { (11, "Hello", "Come back", "coins", "10", 300f), (12, "Again", "More", "gems", "2", 600f) },
				NativeNotification.scheduled.Select (n => (n.id, n.title, n.text, n.passedValues.Keys.Single (), n.passedValues.Values.Single (), n.timeSeconds)));
			Assert.True (agent.contentHasBeenSet);
		}

		[Fact]
		public void MalformedFieldsAndEntriesBeyondTheServerArrayAreSkipped () {
			// Entry 1 has an odd field, entry 2 repeats passedValues and entry 3 has a key without
			// "=", yet all three are scheduled; entry 4 finds no server slot.
			Serve (Entry (1, "id=11_enableLight=yes_timeSeconds=300") + Entry (2, "id=12_passedValues1=coins,1_passedValues2=coins,2")
				+ Entry (3, "id=13_showtimes") + Entry (4, "id=14"));
			Frames (20, 0.1f);
			Assert.Equal (new[] { 11, 12, 13 }, NativeNotification.scheduled.Select (n => n.id));
			Assert.True (agent.contentHasBeenSet);
		}

		[Theory]
		[InlineData (null)]
		[InlineData ("//notification content 1:_title=No id_timeSeconds=300\n")]
		public void BuiltInListIsUsedWhenTheFetchFailsOrTheFirstEntryHasNoId (string list) {
			Serve (list);
			Frames (200, 0.1f);
			Assert.Equal (new[] { 7 }, NativeNotification.scheduled.Select (n => n.id));
		}

		/// <summary>
		/// The expected shifts as clock times: Day 22:30 to 10:30, Evening 15:40 to 18:40 and 22:10
		/// to 18:10, Morning 6:30 to 9:30 and 14:20 to 9:20, Night 10:15 to 21:15, Allways
		/// unchanged.
		/// </summary>
		[Theory]
		[InlineData ("Day", 22, 30, 12)]
		[InlineData ("Evening", 15, 40, 3)]
		[InlineData ("Evening", 22, 10, 20)]
		[InlineData ("Morning", 6, 30, 3)]
		[InlineData ("Morning", 14, 20, 19)]
		[InlineData ("Night", 10, 15, 11)]
		[InlineData ("Allways", 10, 15, 0)]
		public void AppearTimeShiftsTheTime (string appearTime, int hour, int minute, int shiftHours) {
			DateTime target = DateTime.Today.AddHours (hour).AddMinutes (minute);
			// A target within a minute moves to tomorrow, so the offset stays positive and clear
			// of the frames' own time.
			if (target < DateTime.Now.AddMinutes (1)) {
				target = target.AddDays (1);
			}
			int seconds = (int)(target - DateTime.Now).TotalSeconds;
			Serve (Entry (1, "id=5_timeSeconds=" + seconds + "_appearTime=" + appearTime));
			Frames (20, 0.1f);
			// The one-second tolerance absorbs the cast to int and the time spent running frames.
			Assert.Equal (seconds + shiftHours * 3600f, NativeNotification.scheduled.Single ().timeSeconds, 1f);
		}

		[Fact]
		public void ClickIsCountedAndRescheduledUntilShowtimes () {
			Serve (Entry (1, "id=11_passedValues1=coins,10_timeSeconds=300_appearTime=Allways_showtimes=2"));
			Frames (20, 0.1f);
			agent.gameObject.SendMessage ("OnNotificationClicked", "11");
			Frames (20, 0.1f);
			// The first click counts 1 under QualatraNotificationClicked11, keeps the id and its
			// passed value, and reschedules the one entry.
			Assert.Equal ((1, 11, "coins", "10"), (PlayerPrefs.GetInt ("QualatraNotificationClicked11", 0), agent.clickedId, agent.passedValues[0].key, agent.passedValues[0].value));
			Assert.True (agent.notificationReceivedAndElaborated);
			Assert.Single (NativeNotification.scheduled);

			agent.gameObject.SendMessage ("OnNotificationClicked", "11");
			Frames (20, 0.1f);
			Assert.Equal (2, PlayerPrefs.GetInt ("QualatraNotificationClicked11", 0));
			// The second click reaches showtimes=2, so nothing is rescheduled.
			Assert.Empty (NativeNotification.scheduled);
		}

		/// <summary>
		/// Builds a receiver with a hidden panel; its rule saves the passed key coins to the
		/// PlayerPrefs key coins, and § in the message stands for the value.
		/// </summary>
		ReceivedNotification Receiver (bool addValue) {
			GameObject panel = new GameObject ("Panel");
			panel.SetActive (false);
			ReceivedNotification receiver = new GameObject ("Received Notification").AddComponent<ReceivedNotification> ();
			receiver.pannel = panel;
			receiver.messageText = panel.AddComponent<Text> ();
			receiver.keySaveToPlayerPrefs = new[] { new ReceivedNotification.keySaveToPlayerPref {
				key = "coins", saveToPlayerPrefs = "coins", addValue = addValue, messageText = "You got § coins" } };
			return receiver;
		}

		[Theory]
		[InlineData (true, 55, 105)]
		[InlineData (false, 50, 50)]
		public void ClickedRewardIsSavedAndShown (bool addValue, int coins, int coinsAfterResume) {
			PlayerPrefs.SetInt ("coins", 5);
			Serve (Entry (1, "id=11_passedValues1=coins,50_timeSeconds=300"));
			ReceivedNotification receiver = Receiver (addValue);
			// A second receiver is already destroyed, so only the first handles clicks.
			Assert.False (Receiver (addValue));
			Frames (20, 0.1f);
			agent.gameObject.SendMessage ("OnNotificationClicked", "11");
			Frames (20, 0.1f);
			Assert.Equal (coins, PlayerPrefs.GetInt ("coins", 0));
			Assert.Equal ("You got 50 coins", receiver.messageText.text);
			Assert.True (receiver.pannel.activeSelf);
			Assert.Equal (0, agent.clickedId);
			receiver.okclick ();
			Assert.False (receiver.pannel.activeSelf);

			agent.gameObject.SendMessage ("OnNotificationClicked", "11");
			Frames (20, 0.1f);
			receiver.OnApplicationPause (false);
			Frames (20, 0.1f);
			Assert.Equal (coinsAfterResume, PlayerPrefs.GetInt ("coins", 0));
		}

		[Fact]
		public void UnknownIdGrantsNothing () {
			Serve (Entry (1, "id=11_passedValues1=coins,50_timeSeconds=300"));
			ReceivedNotification receiver = Receiver (true);
			Frames (20, 0.1f);
			// 999 matches no entry, so nothing is marked received, granted or shown.
			agent.gameObject.SendMessage ("OnNotificationClicked", "999");
			Frames (20, 0.1f);
			Assert.False (agent.notificationReceivedAndElaborated);
			Assert.Equal ((0, 0), (agent.clickedId, PlayerPrefs.GetInt ("coins", 0)));
			Assert.False (receiver.pannel.activeSelf);
		}

		[Theory]
		[InlineData (true)]
		[InlineData (false)]
		public void SetupRunIsLoggedOnlyWhenReachable (bool reachable) {
			// Port 0 lets the OS pick a free port, released at once so the HttpListener can bind
			// it.
			TcpListener probe = new TcpListener (IPAddress.Loopback, 0);
			probe.Start ();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop ();
			HttpListener server = new HttpListener ();
			server.Prefixes.Add ("http://127.0.0.1:" + port + "/");
			server.Start ();
			ConcurrentQueue<string> requests = new ConcurrentQueue<string> ();
			Task.Run (() => {
				while (server.IsListening) {
					HttpListenerContext context = server.GetContext ();
					// Requests are recorded as path plus body, so the expected strings show the
					// app query sent as the body.
					requests.Enqueue (context.Request.Url.AbsolutePath + "?" + new StreamReader (context.Request.InputStream).ReadToEnd ());
					context.Response.Close ();
				}
			});
			Environment.SetEnvironmentVariable ("UNITY_WWW_BASE", "http://127.0.0.1:" + port);
			// The list is fetched in both cases, but the pread/m.pl request goes out only when
			// reachable.
			Application.internetReachability = reachable ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
			Frames (20, 0.1f);
			server.Stop ();
			Assert.Contains ("/android/ad/notification/com.test.app.txt?app_id=com.test.app&app_la=en", requests);
			Assert.Equal (reachable, requests.Any (r => r.StartsWith ("/android/ad/pread/m.pl?ni=0&ti=&te=&") && r.EndsWith ("&app_id=com.test.app&app_la=en")));
		}
	}
}
