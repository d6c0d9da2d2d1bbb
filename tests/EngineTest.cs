using System;
using UnityEngine;
using Xunit;

// The engine stand-in is global state: tests run one at a time.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

namespace Tests {
	/// <summary>Each test starts on an empty scene, with the screen at 1920x1080.</summary>
	public abstract class EngineTest {
		protected EngineTest () {
			UnityEngine.SceneManagement.SceneManager.sceneNames = new[] { "Main", "Level1", "PrePostAd", "VideoAd" };
			Host.Clear ();
			OptimizeScreen.async = null;
			Environment.SetEnvironmentVariable ("UNITY_WWW_BASE", null);
		}

		protected static void Frames (int count, float deltaTime = 0.02f) {
			for (int i = 0; i < count; i++) {
				Host.Frame (deltaTime);
			}
		}
	}
}
