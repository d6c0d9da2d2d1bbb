/*
 * Calls optimizeScreenResolutionNow on the object named "Optimize Screen Resolution" from Awake,
 * from Start, or from both, as the two flags select.
 */
using UnityEngine;

public class StartOptimization : MonoBehaviour {
	public bool startOnAwake = false;
	public bool startOnStart = true;

	void Awake () {
		if (startOnAwake) {
			GameObject.Find ("Optimize Screen Resolution").GetComponent<OptimizeScreen>().optimizeScreenResolutionNow();
		}
	}
	
	void Start () {
		if (startOnStart) {
			GameObject.Find ("Optimize Screen Resolution").GetComponent<OptimizeScreen>().optimizeScreenResolutionNow();
		}
	}
}
