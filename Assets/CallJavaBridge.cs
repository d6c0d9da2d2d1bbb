using UnityEngine;

public class CallJavaBridge : MonoBehaviour {
	/// <summary>
	/// Scene index read from the object named PreAd when calculateOptimization starts a background
	/// load.
	/// </summary>
	public int nextLevel;
}
