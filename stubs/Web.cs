// Stand-in for the Unity engine's WWW, WWWForm, AudioClip and AudioSource. A request is done
// inside the WWW constructor: file:// is read from disk, http(s) is sent for real with HttpClient.
// UNITY_WWW_BASE, when set, replaces the scheme and host of every http(s) URL, so that a run can
// point the code's fixed server at this machine. No sound is played.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;

namespace UnityEngine {
	public class WWWForm {
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>> ();
		public void AddField (string fieldName, string value) { fields.Add (new KeyValuePair<string, string> (fieldName, value)); }
		public void AddField (string fieldName, int i) { AddField (fieldName, i.ToString ()); }
	}

	public class WWW {
		static readonly HttpClient client = new HttpClient ();
		readonly string url;
		readonly byte[] bytes = new byte[0];

		public bool isDone { get { return true; } }
		public string error { get; private set; }
		public string text { get { return Encoding.UTF8.GetString (bytes); } }

		public WWW (string url) : this (url, null) { }

		public WWW (string url, WWWForm form) {
			string local = Environment.GetEnvironmentVariable ("UNITY_WWW_BASE");
			if (!string.IsNullOrEmpty (local)) {
				url = Regex.Replace (url, "^https?://[^/]+", local.TrimEnd ('/'));
			}
			this.url = url;
			try {
				if (url.StartsWith ("file://")) {
					bytes = File.ReadAllBytes (new Uri (url).LocalPath);
					return;
				}
				HttpRequestMessage request = new HttpRequestMessage (form == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (form != null) {
					request.Content = new FormUrlEncodedContent (form.fields);
				}
				HttpResponseMessage response = client.Send (request);
				bytes = response.Content.ReadAsByteArrayAsync ().Result;
				if (!response.IsSuccessStatusCode) {
					error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			} catch (Exception e) {
				error = e.Message;
			}
		}

		public AudioClip GetAudioClip (bool threeD) { return new AudioClip (Path.GetFileName (url), bytes); }
	}

	public class AudioClip : Object {
		/// <summary>Seconds, from the WAV header: the data chunk's size over the byte rate.</summary>
		public float length { get; private set; }

		internal AudioClip (string name, byte[] wav) {
			this.name = name;
			int byteRate = 0;
			for (int at = 12; at + 8 <= wav.Length; at += 8 + BitConverter.ToInt32 (wav, at + 4)) {
				string chunk = Encoding.ASCII.GetString (wav, at, 4);
				if (chunk == "fmt ") {
					byteRate = BitConverter.ToInt32 (wav, at + 16);
				}
				if (chunk == "data" && byteRate > 0) {
					length = (float)BitConverter.ToInt32 (wav, at + 4) / byteRate;
				}
			}
		}
	}

	/// <summary>Plays for the clip's length in game time, from Play until then or Stop.</summary>
	public class AudioSource : Component {
		public AudioClip clip;
		bool playing;
		float startTime;

		public bool isPlaying { get { return playing && clip != null && Time.time - startTime < clip.length; } }

		public void Play () {
			playing = true;
			startTime = Time.time;
		}

		public void Stop () { playing = false; }
	}
}
