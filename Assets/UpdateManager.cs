using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Calls UpdateMe on every registered item once per frame. The first AddItem creates the
/// manager's own object, so nothing else has to start it.
/// </summary>
public class UpdateManager : MonoBehaviour {
	private static UpdateManager instance;
	private List<OverridableMonoBehaviour> items = new List<OverridableMonoBehaviour> ();

	public static void AddItem (OverridableMonoBehaviour item) {
		if (instance == null) {
			instance = new GameObject ("UpdateManager").AddComponent<UpdateManager> ();
		}
		instance.items.Add (item);
	}

	void Update () {
		items.RemoveAll (item => item == null);
		for (int i = 0; i < items.Count; i++) {
			items[i].UpdateMe ();
		}
	}
}
