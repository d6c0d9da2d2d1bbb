using UnityEngine;

public class GlobalVariables : MonoBehaviour {
	/// <summary>
	/// Read and written through the object found by name; once true, later scenes compute no new
	/// reduced size.
	/// </summary>
	public bool optimizeAppSlow = false;
	public int optimizeOriginalWidth;
	public int optimizeOriginalHeight;
	public int newResolutionWidth;
	public int newResolutionHeight;

	public string global_app_query = string.Empty;
	public string global_app_build_id = string.Empty;
}
