using UnityEngine;

public class StartOptimization : MonoBehaviour {
	public bool startOnAwake = false;
	public bool startOnStart = true;

	/// <summary>
	/// Both callbacks run the check, no matter what the two flags say.
	/// </summary>
	void Awake () {
		GameObject.Find ("Optimize Screen Resolution").GetComponent<OptimizeScreen>().optimizeScreenResolutionNow();
	}
	
	void Start () {
		GameObject.Find ("Optimize Screen Resolution").GetComponent<OptimizeScreen>().optimizeScreenResolutionNow();
	}
}
