using System;
using System.IO;
using SongSelectorDLL;
using UnityEngine;
using Xunit;

namespace Tests {
	public class SongSelectorTests : EngineTest {
		readonly SongSelector selector;
		readonly AudioSource source;

		public SongSelectorTests () {
			GameObject music = new GameObject ("Song Selector");
			source = music.AddComponent<AudioSource> ();
			selector = music.AddComponent<SongSelector> ();
		}

		// A mono 8-bit WAV file at 8000 bytes a second.
		static string Wav (string name, float seconds) {
			// 8-bit mono at 8000 Hz means 8000 bytes a second; 0.5 s gives 4000 silent bytes
			// behind a 44-byte header, so the RIFF size is 36 plus the data.
			int size = (int)(8000 * seconds);
			string path = Path.Combine (Path.GetTempPath (), name);
			using (BinaryWriter w = new BinaryWriter (File.Create (path))) {
				w.Write ("RIFF"u8); w.Write (36 + size); w.Write ("WAVEfmt "u8);
				w.Write (16); w.Write ((short)1); w.Write ((short)1); w.Write (8000); w.Write (8000); w.Write ((short)1); w.Write ((short)8);
				w.Write ("data"u8); w.Write (size); w.Write (new byte[size]);
			}
			return path;
		}

		[Fact]
		public void SelectedSongPlaysForItsLength () {
			selector.PlaySelectedSong (Wav ("first.wav", 0.5f));
			Frames (1, 0.1f);
			Assert.True (source.isPlaying);
			Assert.Equal ("first.wav", source.clip.name);
			// After 0.6 s the 0.5 s song has ended.
			Frames (5, 0.1f);
			Assert.False (source.isPlaying);
		}

		[Fact]
		public void NextSongIsSwappedInOnceTheCurrentOneEnds () {
			selector.PlaySelectedSong (Wav ("first.wav", 0.5f));
			selector.PlayNextSong (Wav ("next.wav", 1f));
			Frames (3, 0.1f);
			Assert.Equal ("first.wav", source.clip.name);
			// The queued song replaces the first one only after its 0.5 s are over, between 0.3 s
			// and 0.7 s.
			Frames (4, 0.1f);
			Assert.Equal ("next.wav", source.clip.name);
			Assert.True (source.isPlaying);
		}

		[Fact]
		public void StopMusicStopsAndDropsTheQueuedSong () {
			selector.PlaySelectedSong (Wav ("first.wav", 0.5f));
			selector.PlayNextSong (Wav ("next.wav", 1f));
			Frames (1, 0.1f);
			// Stopping drops the queued next.wav, and the first clip stays loaded, so PlayMusic
			// can restart it.
			selector.StopMusic ();
			Frames (10, 0.1f);
			Assert.Equal ("first.wav", source.clip.name);
			Assert.False (source.isPlaying);

			selector.PlayMusic ();
			Assert.True (source.isPlaying);
		}

		[Theory]
		[InlineData (RuntimePlatform.Android, new[] { "MusicOpener", "getNextSong" })]
		[InlineData (RuntimePlatform.LinuxPlayer, new string[0])]
		public void OnAndroidTheNativeSideIsAsked (RuntimePlatform platform, string[] methods) {
			Application.platform = platform;
			selector.OpenMusicSelector ();
			selector.PlaySelectedSong (Wav ("first.wav", 0.5f));
			Frames (1, 0.1f);
			Assert.Equal (Array.ConvertAll (methods, m => "com.example.musicplayertest.MainActivity." + m), AndroidJavaObject.calls);
		}

		[Fact]
		public void SecondSongSelectorDestroysItself () {
			GameObject second = new GameObject ("Second Song Selector");
			second.AddComponent<AudioSource> ();
			second.AddComponent<SongSelector> ();
			Frames (1);
			// The second selector destroys itself and GetInstance keeps the first.
			Assert.False (second);
			Assert.Same (selector, SongSelector.GetInstance);
		}
	}
}
