/*
 * Checks frame time and, when frames run slower than one of four tiers allow, picks that tier's
 * divider and shrinks the screen resolution by it. The resolution change is tied to a scene load:
 * a background load is started with activation held, a spinning loading image is drawn through
 * OnGUI, then Screen.SetResolution runs and the held scene is released. The slow flag, the reduced
 * size and the first-seen original size are kept on a GlobalVariables component found by object
 * name. On each later Awake that stored state is read back, so the reduced size is applied again,
 * or the original size is restored in the ad scenes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

public class OptimizeScreen : MonoBehaviour {
	public GameObject GlobalVariables;

	/// <summary>
	/// Once true, no tier is chosen again. Awake copies it from the global object, so one slow
	/// measurement holds for the rest of the run.
	/// </summary>
	private bool optimizeAppSlow = false;
	private int myOriginalWidth;
	private int myOriginalHeight;
	
	/// <summary>
	/// Forces Awake to restore the original resolution in any scene, not only in the two ad scenes.
	/// </summary>
	public bool resetToOriginalResolution = false;
	/// <summary>
	/// Each test flag forces its tier to be chosen whatever the frame time is. Tier selection still
	/// runs only while optimizeAppSlow is false.
	/// </summary>
	public bool testSlowVersionLevel1 = false;
	public bool testSlowVersionLevel2 = false;
	public bool testSlowVersionLevel3 = false;
	public bool testSlowVersionLevel4 = false;

	[Space(20)]
	public bool debugShowSpeed = false;
	
	private bool showOptimize = false;

	public Texture2D backgroundTexture;
	public Texture2D loadImage;
	private float rotAngle;
	private float savedTime;
	private float myProportion;

	private float GUIwidth = Screen.width;
	private float GUIheight = Screen.height;
	
	private int calculatedWidth;
	private int calculatedHeight;
	private int levelNumber;
	private bool RemoveGUI = false;
	/// <summary>
	/// Static, so it is shared by every instance and outlives scene loads. While it is set, the
	/// load paths finish that pending load instead of starting another one.
	/// </summary>
	public static AsyncOperation async = null;

	[Space(20)]
	public bool activateLevel1 = true;
	public float level1MemoryUnder = 100f;
	/// <summary>
	/// Frame-time limits are in seconds, so 0.04 is 25 frames per second. A frame slower than a
	/// tier's limit selects that tier, and its divider is applied to both width and height.
	/// </summary>
	public float level1DeltaTime = 0.04f;
	public float level1ResolutionDivider = 1.5f;
	
	public float level1DeltaTime_IOS = 0.04f;
	public float level1ResolutionDivider_IOS = 1.1f;
	public float level1DeltaTime_WP8 = 0.04f;
	public float level1ResolutionDivider_WP8 = 1.1f;

	[Space(20)]
	public bool activateLevel2 = true;
	public float level2MemoryUnder = 80f;
	public float level2DeltaTime = 0.05f;
	public float level2ResolutionDivider = 2f;

	public float level2DeltaTime_IOS = 0.05f;
	public float level2ResolutionDivider_IOS = 1.2f;
	public float level2DeltaTime_WP8 = 0.05f;
	public float level2ResolutionDivider_WP8 = 1.2f;

	[Space(20)]
	public bool activateLevel3 = true;
	public float level3MemoryUnder = 60f;
	public float level3DeltaTime = 0.06f;
	public float level3ResolutionDivider = 2f;

	public float level3DeltaTime_IOS = 0.06f;
	public float level3ResolutionDivider_IOS = 1.3f;
	public float level3DeltaTime_WP8 = 0.06f;
	public float level3ResolutionDivider_WP8 = 1.3f;

	[Space(20)]
	public bool activateLevel4 = true;
	public float level4MemoryUnder = 50f;
	public float level4DeltaTime = 0.07f;
	public float level4ResolutionDivider = 2.5f;

	public float level4DeltaTime_IOS = 0.07f;
	public float level4ResolutionDivider_IOS = 1.5f;
	public float level4DeltaTime_WP8 = 0.07f;
	public float level4ResolutionDivider_WP8 = 1.5f;

	private bool isloading = false;

	/// <summary>
	/// A lower GUI.depth draws on top, so this very negative value keeps the loading overlay above
	/// other OnGUI drawing.
	/// </summary>
	public int optimizeScreenGUIDepth = -10000000;

	private void Awake ()
	{
		// These platform overrides replace the generic tier values before any tier is chosen, so
		// later code only ever reads the generic fields.
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			level1ResolutionDivider = level1ResolutionDivider_IOS;
			level2ResolutionDivider = level2ResolutionDivider_IOS;
			level3ResolutionDivider = level3ResolutionDivider_IOS;
			level4ResolutionDivider = level4ResolutionDivider_IOS;
			
			level1DeltaTime = level1DeltaTime_IOS;
			level2DeltaTime = level2DeltaTime_IOS;
			level3DeltaTime = level3DeltaTime_IOS;
			level4DeltaTime = level4DeltaTime_IOS;
		}

		if (Application.platform == RuntimePlatform.WP8Player
		    || Application.platform == RuntimePlatform.WSAPlayerX86
		    || Application.platform == RuntimePlatform.WSAPlayerX64
		    || Application.platform == RuntimePlatform.WSAPlayerARM) {
			level1ResolutionDivider = level1ResolutionDivider_WP8;
			level2ResolutionDivider = level2ResolutionDivider_WP8;
			level3ResolutionDivider = level3ResolutionDivider_WP8;
			level4ResolutionDivider = level4ResolutionDivider_WP8;
			
			level1DeltaTime = level1DeltaTime_WP8;
			level2DeltaTime = level2DeltaTime_WP8;
			level3DeltaTime = level3DeltaTime_WP8;
			level4DeltaTime = level4DeltaTime_WP8;
		}

		// The slow flag has to be restored before the branch below; otherwise a new scene would
		// start at full resolution.
		if (GameObject.Find ("_KC Global Variable - do not destroy")) {
			optimizeAppSlow = GameObject.Find ("_KC Global Variable - do not destroy").GetComponent<GlobalVariables> ().optimizeAppSlow;
		}
		
		if (optimizeAppSlow == true) {
			// In ad scenes the original size is restored with doNotSave true, so the stored
			// reduced size is kept for the next game scene.
			if (SceneManager.GetActiveScene ().name == "PrePostAd" || SceneManager.GetActiveScene ().name == "VideoAd" || resetToOriginalResolution == true) {
				if (GameObject.Find ("_KC Global Variable - do not destroy")) {
					myOriginalWidth = GameObject.Find ("_KC Global Variable - do not destroy").GetComponent<GlobalVariables> ().optimizeOriginalWidth;
					myOriginalHeight = GameObject.Find ("_KC Global Variable - do not destroy").GetComponent<GlobalVariables> ().optimizeOriginalHeight;
				
					if (Screen.width != myOriginalWidth || Screen.height != myOriginalHeight) {
						StartCoroutine (StartSceneAfterWait (myOriginalWidth, myOriginalHeight, true));
					}
				}
			} else {
				if (GameObject.Find ("_KC Global Variable - do not destroy")) {
					int multiResWidth = GameObject.Find ("_KC Global Variable - do not destroy").GetComponent<GlobalVariables> ().newResolutionWidth;
					int multiResHeight = GameObject.Find ("_KC Global Variable - do not destroy").GetComponent<GlobalVariables> ().newResolutionHeight;

					// The stored size is applied again only when both dimensions differ from the
					// screen and both are positive. For example, a stored 960x540 on a 1920x1080
					// screen calls StartSceneAfterWait(960, 540, false).
					if (multiResWidth != Screen.width && multiResHeight != Screen.height && multiResWidth > 0 && multiResHeight > 0) {
						StartCoroutine (StartSceneAfterWait (multiResWidth, multiResHeight, false));
					}
				}
			}
		}
	}
	
	public void calculateOptimization ()
	{
		if (debugShowSpeed == true) {
			Debug.Log ("----------> calculateOptimization: SystemInfo.graphicsMemorySize: " + SystemInfo.graphicsMemorySize);
			Debug.Log ("----------> calculateOptimization: SystemInfo.graphicsMultiThreaded: " + SystemInfo.graphicsMultiThreaded);
			Debug.Log ("----------> calculateOptimization: SystemInfo.processorCount: " + SystemInfo.processorCount);
			Debug.Log ("----------> calculateOptimization: SystemInfo.systemMemorySize: " + SystemInfo.systemMemorySize);
			Debug.Log ("----------> calculateOptimization: SystemInfo.processorType: " + SystemInfo.processorType);
			Debug.Log ("----------> calculateOptimization: ShowSpeed Message: Time.smoothDeltaTime: " + Time.smoothDeltaTime + " Time.deltaTime: " + Time.deltaTime + " <----------");
		}
		
		// smoothDeltaTime can be zero, for example on the first frame, so the raw deltaTime is
		// used in that case.
		float theTime = Time.smoothDeltaTime;

		if (theTime == 0) {
			theTime = Time.deltaTime;
		}

		if ((optimizeAppSlow == false && ((activateLevel1 == true && theTime > level1DeltaTime) || (activateLevel2 == true && theTime > level2DeltaTime) || (activateLevel3 == true && theTime > level3DeltaTime) || (activateLevel4 == true && theTime > level4DeltaTime))) ||
		    (testSlowVersionLevel1 == true || testSlowVersionLevel2 == true || testSlowVersionLevel3 == true || testSlowVersionLevel4 == true)) {

			if (testSlowVersionLevel1 == true || testSlowVersionLevel2 == true || testSlowVersionLevel3 == true || testSlowVersionLevel4 == true) {
				Debug.LogWarning ("testSlowVersion is still active for test in Optimize Screen Resolution!!!!");
			}
			
			// When the flag is already set, no size is calculated here and calculatedWidth and
			// calculatedHeight stay as they were.
			if (optimizeAppSlow == false) {
				optimizeAppSlow = true;
				if (GameObject.Find ("_KC Global Variable - do not destroy")) {
					GameObject.Find ("_KC Global Variable - do not destroy").GetComponent<GlobalVariables> ().optimizeAppSlow = true;
				}
				
				float myResolutionSelector = 1;
				
				int usedLevel = 0;
				// The four checks run in order and each later match overwrites the earlier one, so
				// the highest matching tier wins. With the defaults, a 0.065 s frame exceeds 0.04,
				// 0.05 and 0.06 but not 0.07, which gives level 3 with divider 2.
				if ((activateLevel1 == true && theTime > level1DeltaTime) || testSlowVersionLevel1 == true) {
					myResolutionSelector = level1ResolutionDivider;
					usedLevel = 1;
				}
				if ((activateLevel2 == true && theTime > level2DeltaTime) || testSlowVersionLevel2 == true) {
					myResolutionSelector = level2ResolutionDivider;
					usedLevel = 2;
				}
				if ((activateLevel3 == true && theTime > level3DeltaTime) || testSlowVersionLevel3 == true) {
					myResolutionSelector = level3ResolutionDivider;
					usedLevel = 3;
				}
				if ((activateLevel4 == true && theTime > level4DeltaTime) || testSlowVersionLevel4 == true) {
					myResolutionSelector = level4ResolutionDivider;
					usedLevel = 4;
				}
				
				if (debugShowSpeed == true) {
					Debug.Log ("----------> calculateOptimization: I'm using Level " + usedLevel + " and the divider is " + myResolutionSelector + " <----------");
				}
				
				// The cast truncates. With divider 1.5, a 1920x1080 screen gives 1280x720; with
				// divider 2, it gives 960x540.
				calculatedWidth = (int)(Screen.width / myResolutionSelector);
				calculatedHeight = (int)(Screen.height / myResolutionSelector);
			}
			optimizeAppSlow = true;
		} 
		
		// When a PreAd object is present, the held load of its nextLevel starts here;
		// StartSceneAfterWait later releases it.
		if (GameObject.Find ("PreAd")) {
			LoadLevel (GameObject.Find ("PreAd").GetComponent<CallJavaBridge> ().nextLevel);
		}
	}
	
	public void LoadLevelAndOptimize (int level)
	{
		// Resets the low priority that LoadLevel may have set.
		Application.backgroundLoadingPriority = ThreadPriority.Normal;
		levelNumber = level;

		// With no calculated size yet, the size stored on the global object is used first. It is
		// adopted only when both of its dimensions differ from the current screen.
		if (calculatedWidth == 0 && calculatedHeight == 0) {
			if (GameObject.Find ("_KC Global Variable - do not destroy")) {
				int multiResWidth = GameObject.Find ("_KC Global Variable - do not destroy").GetComponent<GlobalVariables> ().newResolutionWidth;
				int multiResHeight = GameObject.Find ("_KC Global Variable - do not destroy").GetComponent<GlobalVariables> ().newResolutionHeight;
				
				if (multiResWidth != Screen.width && multiResHeight != Screen.height) {
					calculatedWidth = multiResWidth;
					calculatedHeight = multiResHeight;
				}
			}

			// Still nothing to apply, so the frame rate is measured after a short delay instead.
			if (calculatedWidth == 0 && calculatedHeight == 0) {
				StartCoroutine (LoadLevelAndOptimizeNoNetwork (levelNumber));
				return;
			}
		}
		
		if (calculatedWidth > 0 && calculatedHeight > 0) {
			StartCoroutine (StartSceneAfterWait (calculatedWidth, calculatedHeight, false));
		} else {
			// This branch runs when the calculated size is neither both zero nor both positive. It
			// loads the scene without changing resolution; a level of 0 or below reloads the
			// active scene by name.
			if (async == null) {
				if (levelNumber > 0) {
					if (!isloading) {
						isloading = true;
						SceneManager.LoadSceneAsync (levelNumber);
					}
				} else {
					if (!isloading) {
						isloading = true;
						SceneManager.LoadSceneAsync (SceneManager.GetActiveScene ().name);
					}
				}
			} else {
				// A held load already exists, so it is finished at the current screen size.
				StartCoroutine (StartSceneAfterWait (Screen.width, Screen.height, false));
			}
		}
	}

	IEnumerator LoadLevelAndOptimizeNoNetwork (int level)
	{
		levelNumber = level;

		// Gives Time.smoothDeltaTime ten frames to average before calculateOptimization reads it.
		for (int i=0; i<10; i++) {
			yield return null;
		}
		
		if (calculatedWidth == 0 && calculatedHeight == 0) {
			calculateOptimization ();
		}
		
		// Here a zero size means no tier was chosen, for example because optimizeAppSlow was
		// already true. The scene then loads without a resolution change.
		if (calculatedWidth > 0 && calculatedHeight > 0) {
			StartCoroutine (StartSceneAfterWait (calculatedWidth, calculatedHeight, false));
		} else {
			if (async == null) {
				if (levelNumber > 0) {
					if (!isloading) {
						isloading = true;
						SceneManager.LoadSceneAsync (levelNumber);
					}
				} else {
					if (!isloading) {
						isloading = true;
						SceneManager.LoadSceneAsync (SceneManager.GetActiveScene ().name);
					}
				}
			} else {
				StartCoroutine (StartSceneAfterWait (Screen.width, Screen.height, false));
			}
		}
	}

	public void LoadLevel (int level)
	{
		levelNumber = level;
		// Does nothing while a load is pending. This path does not set isloading.
		if (async == null) {
			if (isloading == false) {
				// The load runs at low priority until StartSceneAfterWait restores normal priority,
				// and activation is held back so the scene waits until allowSceneActivation is set.
				Application.backgroundLoadingPriority = ThreadPriority.Low;
				if (levelNumber > 0) {
					async = SceneManager.LoadSceneAsync (levelNumber);
				} else {
					async = SceneManager.LoadSceneAsync (SceneManager.GetActiveScene ().name);
				}
				async.allowSceneActivation = false;
			}
		}
	}

	public void optimizeScreenResolutionNow ()
	{
		if (debugShowSpeed == true) {
			Debug.Log ("----------> ShowSpeed Message: Time.smoothDeltaTime: " + Time.smoothDeltaTime + " <----------");
		}
		
		// This check uses Time.smoothDeltaTime directly, without the deltaTime fallback that
		// calculateOptimization has.
		if ((optimizeAppSlow == false && ((activateLevel1 == true && Time.smoothDeltaTime > level1DeltaTime) || (activateLevel2 == true && Time.smoothDeltaTime > level2DeltaTime) || (activateLevel3 == true && Time.smoothDeltaTime > level3DeltaTime) || (activateLevel4 == true && Time.smoothDeltaTime > level4DeltaTime))) ||
		    (testSlowVersionLevel1 == true || testSlowVersionLevel2 == true || testSlowVersionLevel3 == true || testSlowVersionLevel4 == true)) {
			
			if (testSlowVersionLevel1 == true || testSlowVersionLevel2 == true || testSlowVersionLevel3 == true || testSlowVersionLevel4 == true) {
				Debug.LogWarning ("testSlowVersion is still active for test in Optimize Screen Resolution!!!!");
			}
			
			// In the two ad scenes the resolution is left unchanged. optimizeAppSlow is still set
			// below, so a later scene will not measure again.
			if (SceneManager.GetActiveScene ().name != "PrePostAd") {
				if (SceneManager.GetActiveScene ().name != "VideoAd") {
					if (optimizeAppSlow == false) {
						optimizeAppSlow = true;
						if (GameObject.Find ("_KC Global Variable - do not destroy")) {
							GameObject.Find ("_KC Global Variable - do not destroy").GetComponent<GlobalVariables> ().optimizeAppSlow = true;
						}
						
						int usedLevel = 0;
						float myResolutionSelector = 1;
						if ((activateLevel1 == true && Time.smoothDeltaTime > level1DeltaTime) || testSlowVersionLevel1 == true) {
							myResolutionSelector = level1ResolutionDivider;
							usedLevel = 1;
						}
						if ((activateLevel2 == true && Time.smoothDeltaTime > level2DeltaTime) || testSlowVersionLevel2 == true) {
							myResolutionSelector = level2ResolutionDivider;
							usedLevel = 2;
						}
						if ((activateLevel3 == true && Time.smoothDeltaTime > level3DeltaTime) || testSlowVersionLevel3 == true) {
							myResolutionSelector = level3ResolutionDivider;
							usedLevel = 3;
						}
						if ((activateLevel4 == true && Time.smoothDeltaTime > level4DeltaTime) || testSlowVersionLevel4 == true) {
							myResolutionSelector = level4ResolutionDivider;
							usedLevel = 4;
						}
						
						if (debugShowSpeed == true) {
							Debug.Log ("----------> calculateOptimization: I'm using Level " + usedLevel + " and the divider is " + myResolutionSelector + " <----------");
						}
						
						// The reduced size goes straight to StartSceneAfterWait without being kept
						// in calculatedWidth and calculatedHeight. That method reloads
						// levelNumber, whose default of 0 means the active scene.
						int preCalculatedWidth = (int)(Screen.width / myResolutionSelector);
						int preCalculatedHeight = (int)(Screen.height / myResolutionSelector);
						
						StartCoroutine (StartSceneAfterWait (preCalculatedWidth, preCalculatedHeight, false));
					}
				}
			}
			optimizeAppSlow = true;
		}
	}
	
	IEnumerator StartSceneAfterWait (int width, int height, bool doNotSave)
	{
		// Resets the low priority that LoadLevel may have set.
		Application.backgroundLoadingPriority = ThreadPriority.Normal;

		if (async == null) {
			// The overlay is turned on before the wait for end of frame, so it can be drawn before
			// the load starts.
			showOptimize = true;

			yield return new WaitForEndOfFrame ();
			if (levelNumber > 0) {
				if (!isloading) {
					isloading = true;
					async = SceneManager.LoadSceneAsync (levelNumber);
				}
			} else {
				if (!isloading) {
					isloading = true;
					async = SceneManager.LoadSceneAsync (SceneManager.GetActiveScene ().name);
				}
			}
			// Activation is held so that the resolution can be switched before the new scene
			// appears.
			async.allowSceneActivation = false;
		}
		
		yield return async.isDone;
		isloading = false;

		if (GameObject.Find ("_KC Global Variable - do not destroy")) {
			// doNotSave keeps a restore to the original size from overwriting the stored reduced
			// size.
			if (doNotSave == false) {
				GameObject.Find ("_KC Global Variable - do not destroy").GetComponent<GlobalVariables> ().newResolutionWidth = width;
				GameObject.Find ("_KC Global Variable - do not destroy").GetComponent<GlobalVariables> ().newResolutionHeight = height;
			}

			// The original size is recorded only once, while it is still zero. Screen.width is
			// read before SetResolution runs below, so a first run on 1920x1080 stores 1920x1080,
			// which Awake later restores.
			if (GameObject.Find ("_KC Global Variable - do not destroy").GetComponent<GlobalVariables> ().optimizeOriginalHeight == 0) {
				GameObject.Find ("_KC Global Variable - do not destroy").GetComponent<GlobalVariables> ().optimizeOriginalHeight = Screen.height;
				GameObject.Find ("_KC Global Variable - do not destroy").GetComponent<GlobalVariables> ().optimizeOriginalWidth = Screen.width;
			}
		}

		// Hides the overlay before the resolution switch; the loading indicator, if present, is
		// told to time out.
		RemoveGUI = true;
		if (GameObject.Find ("_KC Global Variable - do not destroy")) {
			if (GameObject.Find ("Loading Indicator")) {
				GameObject.Find ("Loading Indicator").GetComponent<loadingActivityIndicator> ().timeOut = true;
			}
		}
		
		yield return 0;
		yield return new WaitForEndOfFrame ();
		
		if (debugShowSpeed == true) {
			Debug.Log ("----------> calculateOptimization: Set screen resolution " + width
			           + ", " + height + " Screen.width: " + Screen.width + " Screen.height: " + Screen.height);
		}

		// The third argument requests fullscreen.
		Screen.SetResolution (width, height, true);
		yield return new WaitForEndOfFrame ();
		// The GUI size is updated after the switch, so the overlay layout follows the new
		// resolution.
		GUIheight = height;
		GUIwidth = width;

		// Releases the held scene. Activation needs async to be set by this point.
		async.allowSceneActivation = true;
	}

	public void OnGUI ()
	{
		if (RemoveGUI == false) {
			if (showOptimize == true) {

				// The smaller of the two ratios fits the image inside the screen. For example,
				// with a 1920x1080 GUI and a 512x512 image, proportionH is about 2.11 and
				// proportionW is 3.75, so 2.11 is used.
				float proportionH = GUIheight / loadImage.height;
				float proportionW = GUIwidth / loadImage.width;

				if (proportionH < proportionW) {
					myProportion = proportionH;
				} else {
					myProportion = proportionW;
				}

				Matrix4x4 old = GUI.matrix;

				// The image turns 30 degrees every 0.1 s of real time, so one full turn takes 1.2
				// s. Real time is used so that Time.timeScale does not affect the spin.
				if (savedTime < Time.realtimeSinceStartup)
				{
					rotAngle += 30;
					if (rotAngle >= 360)
					{
						rotAngle = 0;
					}
					savedTime = Time.realtimeSinceStartup + 0.1f;
				}
				
				GUI.depth = optimizeScreenGUIDepth;

				Vector2 pivot = new Vector2(GUIwidth / 2, GUIheight/ 2);
				// Both textures are drawn centred at one fifth of the fitted size; in the example
				// above that is about 216 px square. The background is drawn before the rotation
				// is applied, so only loadImage spins.
				GUI.DrawTexture(new Rect((GUIwidth / 2) - ((loadImage.width / 2f) * myProportion / 5), (GUIheight / 2) - ((loadImage.height / 2f) * myProportion / 5), loadImage.width * myProportion / 5, loadImage.height * myProportion / 5), backgroundTexture);
				GUIUtility.RotateAroundPivot (rotAngle, pivot);
				GUI.DrawTexture(new Rect((GUIwidth / 2) - ((loadImage.width / 2f) * myProportion / 5), (GUIheight / 2) - ((loadImage.height / 2f) * myProportion / 5), loadImage.width * myProportion / 5, loadImage.height * myProportion / 5), loadImage);

				// Restores the GUI matrix so that the rotation does not carry over to other OnGUI
				// drawing.
				GUI.matrix = old;
			}
		}
	}
}
