/*
 * Runs the screen optimizer on a simulated 1920x1080 screen. Frame times and platform decide how
 * far the resolution is cut. The cut size and original size are stored on GlobalVariables. Later
 * scenes and level loads reuse them, while the two ad scenes keep the original size.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests {
	public class OptimizeTests : EngineTest {
		static GlobalVariables Globals () {
			return new GameObject ("_KC Global Variable - do not destroy").AddComponent<GlobalVariables> ();
		}

		static OptimizeScreen Optimizer () {
			OptimizeScreen optimizer = new GameObject ("Optimize Screen Resolution").AddComponent<OptimizeScreen> ();
			// One 256x128 texture serves as both the background and the loading image.
			optimizer.backgroundTexture = optimizer.loadImage = new Texture2D (256, 128);
			return optimizer;
		}

		[Fact]
		public void SlowFramesCutTheScreenAndActivateTheReloadedScene () {
			GlobalVariables globals = Globals ();
			Optimizer ().gameObject.AddComponent<StartOptimization> ();
			loadingActivityIndicator indicator = new GameObject ("Loading Indicator").AddComponent<loadingActivityIndicator> ();
			// Ten frames of 0.065 s count as slow, halving 1920x1080 to 960x540 and reloading the
			// active scene.
			Frames (10, 0.065f);
			Assert.Equal ((960, 540), (Screen.width, Screen.height));
			Assert.Equal ((960, 540, 1920, 1080), (globals.newResolutionWidth, globals.newResolutionHeight, globals.optimizeOriginalWidth, globals.optimizeOriginalHeight));
			Assert.True (globals.optimizeAppSlow);
			Assert.True (indicator.timeOut);
			Assert.True (OptimizeScreen.async.isDone);
			Assert.Equal ("Main", SceneManager.GetActiveScene ().name);
		}

		[Theory]
		[InlineData (RuntimePlatform.LinuxPlayer, 1366, 768, 0.045f, false, 910, 512)]
		[InlineData (RuntimePlatform.LinuxPlayer, 1920, 1080, 0.075f, false, 768, 432)]
		[InlineData (RuntimePlatform.LinuxPlayer, 1920, 1080, 0.02f, false, 1920, 1080)]
		[InlineData (RuntimePlatform.LinuxPlayer, 1920, 1080, 0.02f, true, 768, 432)]
		[InlineData (RuntimePlatform.IPhonePlayer, 1920, 1080, 0.065f, false, 1476, 830)]
		[InlineData (RuntimePlatform.WSAPlayerARM, 1920, 1080, 0.075f, false, 1280, 720)]
		public void HighestLevelPassedPicksTheDivider (RuntimePlatform platform, int width, int height, float frameTime, bool forceLevel4, int cutWidth, int cutHeight) {
			Application.platform = platform;
			Screen.SetResolution (width, height, true);
			// Forcing level 4 applies the 2.5 divider even with fast frames.
			Optimizer ().testSlowVersionLevel4 = forceLevel4;
			GameObject.Find ("Optimize Screen Resolution").AddComponent<StartOptimization> ();
			Frames (10, frameTime);
			Assert.Equal ((cutWidth, cutHeight), (Screen.width, Screen.height));
		}

		[Theory]
		[InlineData (2)]
		[InlineData (3)]
		public void AdScenesAreNotCut (int adScene) {
			SceneManager.LoadScene (adScene);
			GlobalVariables globals = Globals ();
			Optimizer ().gameObject.AddComponent<StartOptimization> ();
			Frames (10, 0.065f);
			Assert.Equal ((1920, 1080), (Screen.width, Screen.height));
			Assert.False (globals.optimizeAppSlow);
		}

		[Theory]
		[InlineData (true, false, 960)]
		[InlineData (false, false, 1920)]
		public void StartOptimizationRunsTheCheckOnlyWhereItsFlagsSay (bool onAwake, bool onStart, int width) {
			Optimizer ();
			Frames (1, 0.065f);
			GameObject starter = new GameObject ("Starter");
			// The object stays inactive until the flags are set, because Awake runs on activation;
			// with both flags false nothing is cut.
			starter.SetActive (false);
			StartOptimization start = starter.AddComponent<StartOptimization> ();
			start.startOnAwake = onAwake;
			start.startOnStart = onStart;
			starter.SetActive (true);
			Frames (10, 0.065f);
			Assert.Equal (width, Screen.width);
		}

		[Theory]
		[InlineData (false, 1)]
		[InlineData (true, 3)]
		public void LevelLoadOnASlowDeviceLoadsTheLevelAtTheReducedSize (bool preAd, int loadedScene) {
			Globals ();
			if (preAd) {
				// A PreAd CallJavaBridge sends the load to its nextLevel, scene 3, instead of 1.
				new GameObject ("PreAd").AddComponent<CallJavaBridge> ().nextLevel = 3;
			}
			Optimizer ().LoadLevelAndOptimize (1);
			Frames (20, 0.065f);
			Assert.Equal ((960, 540), (Screen.width, Screen.height));
			Assert.Equal (loadedScene, SceneManager.GetActiveScene ().buildIndex);
		}

		[Fact]
		public void LevelLoadReusesTheStoredSize () {
			GlobalVariables globals = Globals ();
			globals.newResolutionWidth = 1280;
			globals.newResolutionHeight = 720;
			// A stored 1280x720 is applied without measuring frames.
			Optimizer ().LoadLevelAndOptimize (1);
			Frames (5);
			Assert.Equal ((1280, 720), (Screen.width, Screen.height));
			Assert.Equal (1, SceneManager.GetActiveScene ().buildIndex);
		}

		[Theory]
		[InlineData (0, 1920, 1080, 960, 540)]
		[InlineData (2, 960, 540, 1920, 1080)]
		public void NewSceneAppliesTheStoredSizeAndAdScenesTheOriginal (int scene, int width, int height, int newWidth, int newHeight) {
			SceneManager.LoadScene (scene);
			Screen.SetResolution (width, height, true);
			GlobalVariables globals = Globals ();
			// With the slow flag set, scene 0 takes the stored 960x540 and ad scene 2 the original
			// 1920x1080.
			globals.optimizeAppSlow = true;
			(globals.newResolutionWidth, globals.newResolutionHeight) = (960, 540);
			(globals.optimizeOriginalWidth, globals.optimizeOriginalHeight) = (1920, 1080);
			Optimizer ();
			Frames (5);
			Assert.Equal ((newWidth, newHeight), (Screen.width, Screen.height));
			Assert.Equal ((960, 540), (globals.newResolutionWidth, globals.newResolutionHeight));
		}
	}
}
