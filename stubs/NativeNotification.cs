// Stand-in for the native notification plugin: there is no device here, so each notification is
// kept as scheduled for the host to read.
using System.Collections.Generic;
using UnityEngine;

public static class NativeNotification {
	public record Scheduled (int id, string smallIcon, string largeIconUrl, string title, string text, Dictionary<string, string> passedValues,
		bool enableLight, Color color, bool enableSound, string soundUrl, bool enableVibrate, float timeSeconds);

	public static readonly List<Scheduled> scheduled = new List<Scheduled> ();

	public static void CancelAllScheduledNotifications () { scheduled.Clear (); }

	public static void CreateNotification (int id, string smallIcon, string largeIconUrl, string title, string text, Dictionary<string, string> passedValues,
		bool enableLight, Color color, bool enableSound, string soundUrl, bool enableVibrate, float timeSeconds) {
		scheduled.Add (new Scheduled (id, smallIcon, largeIconUrl, title, text, passedValues, enableLight, color, enableSound, soundUrl, enableVibrate, timeSeconds));
	}
}
