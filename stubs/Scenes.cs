// Stand-in for the Unity engine's scene manager: a scene is a name and a build index; loading one
// only changes which is active, and the objects stay.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement {
	public struct Scene {
		public string name;
		public int buildIndex;
	}

	public static class SceneManager {
		/// <summary>The scene names of the build, by build index, for the host to set.</summary>
		public static string[] sceneNames = new string[0];
		static Scene active;
		static readonly List<AsyncOperation> loading = new List<AsyncOperation> ();

		public static Scene GetActiveScene () { return active; }

		public static void LoadScene (int sceneBuildIndex) {
			active = new Scene { name = sceneNames.ElementAtOrDefault (sceneBuildIndex) ?? string.Empty, buildIndex = sceneBuildIndex };
		}

		public static AsyncOperation LoadSceneAsync (int sceneBuildIndex) {
			AsyncOperation operation = new AsyncOperation { buildIndex = sceneBuildIndex };
			loading.Add (operation);
			return operation;
		}

		public static AsyncOperation LoadSceneAsync (string sceneName) {
			return LoadSceneAsync (Array.IndexOf (sceneNames, sceneName));
		}

		// At the end of a frame, each load that may activate makes its scene the active one.
		internal static void Activate () {
			foreach (AsyncOperation operation in loading.FindAll (o => o.allowSceneActivation)) {
				LoadScene (operation.buildIndex);
				operation.isDone = true;
				loading.Remove (operation);
			}
		}

		internal static void Clear () {
			loading.Clear ();
			LoadScene (0);
		}
	}
}

namespace UnityEngine {
	public class AsyncOperation {
		internal int buildIndex;
		public bool isDone { get; internal set; }
		public bool allowSceneActivation = true;
	}
}
