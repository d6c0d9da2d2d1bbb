using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests {
	public class ComponentTests : EngineTest {
		[Fact]
		public void SkyBoxFollowsTheMainCameraUntilDisabled () {
			GameObject camera = new GameObject ("Main Camera");
			camera.AddComponent<Camera> ();
			KGFSkyBox sky = new GameObject ("Sky Box").AddComponent<KGFSkyBox> ();
			camera.transform.position = new Vector3 (1f, 2f, 3f);
			// One frame is enough for the sky box to take the main camera's position.
			Frames (1);
			Assert.Equal (new Vector3 (1f, 2f, 3f), sky.transform.position);

			// Once disabled it keeps its last position, so the old value is still expected after
			// the camera moves.
			sky.Enable (false);
			camera.transform.position = new Vector3 (4f, 5f, 6f);
			Frames (1);
			Assert.Equal (new Vector3 (1f, 2f, 3f), sky.transform.position);
		}

		[Fact]
		public void ValidateReportsOneGroupOfErrorsAtATime () {
			KGFSkyBox sky = new GameObject ("Sky Box").AddComponent<KGFSkyBox> ();
			string[] Errors (Texture2D top) {
				sky.itsTop = top;
				return sky.Validate ().itsErrors.ToArray ();
			}
			// With only itsTop set, only the missing name and faces are reported; no size check of
			// itsTop runs yet.
			Assert.Equal (new[] { "please enter the itsSkyBoxName (e.g. Sunny Sky)", "please assign a Texture2D to itsRight",
				"please assign a Texture2D to itsLeft", "please assign a Texture2D to itsBottom", "please assign a Texture2D to itsFront",
				"please assign a Texture2D to itsBack" }, Errors (new Texture2D (100, 50)));

			sky.itsSkyBoxName = "Sunny Sky";
			sky.itsRight = sky.itsLeft = sky.itsBottom = sky.itsFront = sky.itsBack = new Texture2D (512, 512);
			// 100x50 fails the size list first, so the square check is not reached.
			Assert.Equal (new[] { "itsTop size is not 256,512,1024" }, Errors (new Texture2D (100, 50)));
			Assert.Equal (new[] { "itsTop is not a square" }, Errors (new Texture2D (512, 256)));
			// This texture is also RGB24, yet only the size error is given: the checks stop at the
			// first failure.
			Assert.Equal (new[] { "itsTop is bigger than 1024!" }, Errors (new Texture2D (2048, 2048, TextureFormat.RGB24, false)));
			Assert.Equal (new[] { "itsTop format is not RGBA32!" }, Errors (new Texture2D (512, 512, TextureFormat.RGB24, false)));
			// 256x256 passes on its own but differs from the other faces, which are 512.
			Assert.Equal (new[] { "all textures must be the same size!" }, Errors (new Texture2D (256, 256)));
			Assert.Empty (Errors (new Texture2D (512, 512)));

			// Once a generated top texture exists, a null itsTop is no longer an error.
			sky.itsGeneratedTopTexture = new Texture2D (512, 512);
			Assert.Empty (Errors (null));
		}

		[Fact]
		public void PingPongButtonScalesBetweenItsSizesWhileAnimated () {
			GameObject button = new GameObject ("Button");
			RectTransform rect = button.AddComponent<RectTransform> ();
			BabyRaceUIButtonPingPong pingPong = button.AddComponent<BabyRaceUIButtonPingPong> ();
			pingPong.StartSize = new Vector2 (1f, 1f);
			pingPong.EndSize = new Vector2 (2f, 3f);
			pingPong.recttoanimate = rect;
			pingPong.timemultiplier = 1f;
			// Without animate the scale stays at its default, whatever the elapsed time.
			Frames (1, 0.5f);
			Assert.Equal (new Vector3 (1f, 1f, 1f), rect.localScale);

			pingPong.animate = true;
			Frames (4, 0.5f);
			// While animated the scale lies between StartSize and EndSize, and z comes out 0.
			Assert.Equal (new Vector3 (1.5f, 2.5f, 0f), rect.localScale);
		}

		class Counter : OverridableMonoBehaviour {
			public int updates;
			public override void UpdateMe () { updates++; }
		}

		[Fact]
		public void UpdateManagerCallsEachRegisteredItemOncePerFrame () {
			Counter first = new GameObject ("First").AddComponent<Counter> ();
			Counter second = new GameObject ("Second").AddComponent<Counter> ();
			Frames (3);
			Assert.Equal (3, first.updates);
			Assert.Equal (3, second.updates);
		}

		[Theory]
		[InlineData (300f, 550f)]
		[InlineData (300f, 750f)]
		public void VideoAdButtonsComeBackAndLoadSceneTwo (float x, float y) {
			new GameObject ("QualatraVideoAds").AddComponent<QualatraVideoAds> ();
			new GameObject ("Example").AddComponent<example> ();
			Frames (1);
			Host.Click (x, y);
			Frames (1);
			Assert.Equal (2, SceneManager.GetActiveScene ().buildIndex);
		}
	}
}
