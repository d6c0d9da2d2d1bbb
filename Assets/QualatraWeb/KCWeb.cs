using UnityEngine;
using System.Collections;

namespace QualatraWeb {
	/// <summary>
	/// Fetches a text on its own object. status turns true when it is done; error is null on success.
	/// </summary>
	public class KCWeb : MonoBehaviour {
		private static KCWeb instance;

		public bool status = false;
		public string error;
		public string textResult = string.Empty;

		public static KCWeb Instance {
			get {
				if (instance == null) {
					instance = new GameObject ("KCWeb").AddComponent<KCWeb> ();
				}
				return instance;
			}
		}

		/// <summary>
		/// Each try may take tryTime seconds; a failed one is tried again, tryTime after it began,
		/// while that try would end within giveUpTime seconds. usePost sends the form, else the URL
		/// is fetched alone.
		/// </summary>
		public void retrieveText (string url, WWWForm form, float tryTime, float giveUpTime, bool usePost) {
			status = false;
			StartCoroutine (retrieve (url, form, tryTime, giveUpTime, usePost));
		}

		IEnumerator retrieve (string url, WWWForm form, float tryTime, float giveUpTime, bool usePost) {
			float startTime = Time.time;
			while (true) {
				float tryStart = Time.time;
				WWW www = usePost ? new WWW (url, form) : new WWW (url);
				while (!www.isDone && Time.time - tryStart < tryTime) {
					yield return null;
				}
				error = www.isDone ? www.error : "timeout";
				if (error == null || Time.time - startTime + tryTime > giveUpTime) {
					textResult = error == null ? www.text : string.Empty;
					status = true;
					yield break;
				}
				while (Time.time - tryStart < tryTime) {
					yield return null;
				}
			}
		}

		public void destroyInstance () {
			Destroy (gameObject);
			instance = null;
		}
	}
}
