/*
 * A persistent singleton plays audio files through this object's AudioSource and uses a static
 * Android activity context to open a music picker and request the next song. PlaySelectedSong
 * loads a path and plays it, while PlayNextSong preloads a clip into randAudioClip and sets
 * isNextReady. Update watches that flag and starts the preloaded clip once the current one stops.
 */
using UnityEngine;
using System.Collections;


namespace SongSelectorDLL
{
	public class SongSelector : MonoBehaviour
	{
		AndroidJavaClass musicPicker;
		AndroidJavaObject activityContext;
		
		AndroidJavaClass javaClass;
		static SongSelector _instance;

		bool isNextReady = false;
		AudioClip randAudioClip;

		void Start () 
		{
			AndroidJNI.AttachCurrentThread ();
			// The first instance becomes the shared one and survives scene loads, and later copies
			// are destroyed at once.
			if (_instance == null) 
			{
				_instance = GetComponent<SongSelector> ();
				DontDestroyOnLoad (this.gameObject);
			} else 
			{
				DestroyImmediate (this.gameObject);
			}
		}

		void Update () {
			// Clearing the flag after switching keeps the same preloaded clip from starting again
			// on the next frame.
			if (isNextReady && !GetComponent<AudioSource> ().isPlaying) {
				GetComponent<AudioSource> ().Stop ();

				NextSong ();

				isNextReady = false;
			}
		}

		public static SongSelector GetInstance
		{
			get {
				return _instance;
			}
		}

		public void OpenMusicSelector() {
			if (Application.platform == RuntimePlatform.Android)
			{
				musicPicker = new AndroidJavaClass("com.example.musicplayertest.MainActivity");
				using (AndroidJavaObject context = musicPicker.GetStatic<AndroidJavaObject>("mContext"))  
				{
					context.Call("MusicOpener");
				}

				// Drops any preloaded clip so it does not start while the picker is open.
				if(isNextReady)
				{
					isNextReady = false;
				}
			}

		}

		public void StopMusic() {
			
			isNextReady = false;
			// Cancels pending loads so a late one cannot set the flag after stopping.
			StopAllCoroutines ();
			GetComponent<AudioSource>().Stop();
		}
		
		public void PlayMusic() {

			GetComponent<AudioSource>().Stop();
			GetComponent<AudioSource>().Play();

			SelectRandomSong ();
		}
		
		public void PlaySelectedSong(string path) {

			if(GetComponent<AudioSource>().isPlaying) {
				StopMusic();
			}
			StartCoroutine(PlayWithBuffer(path));
			
		}
		
		IEnumerator PlayWithBuffer(string path)
		{
			// Start a download of the given URL

			WWW www = new WWW("file://" + path);
			yield return www;

			if(www.isDone) {
				AudioClip myClip = www.GetAudioClip(false);
				GetComponent<AudioSource>().clip = myClip;

				SelectRandomSong ();
				
				GetComponent<AudioSource>().Stop();
				GetComponent<AudioSource>().Play();
				
			}

		} 
		

		public void PlayNextSong(string path)
		{
			StartCoroutine(WaitForSongToLoad(path));
		}

		 IEnumerator WaitForSongToLoad(string path)
		{
			
			WWW www = new WWW("file://" + path);
			// Resumes only after the file load finishes.
			yield return www;
			
			randAudioClip = www.GetAudioClip(false);
			
			if(www.isDone) {
				isNextReady = true;
				
			}
			
		} 

		void NextSong()
		{
			GetComponent<AudioSource> ().clip = randAudioClip;
			SelectRandomSong ();
			
			GetComponent<AudioSource>().Play();
		}

		void SelectRandomSong()
		{
			if (Application.platform == RuntimePlatform.Android)
			{
				musicPicker = new AndroidJavaClass("com.example.musicplayertest.MainActivity");
				using (AndroidJavaObject context = musicPicker.GetStatic<AndroidJavaObject>("mContext"))  
				{
					context.Call ("getNextSong");
				
				}
			}
		}

	}
}
