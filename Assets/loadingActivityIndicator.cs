using UnityEngine;

public class loadingActivityIndicator : MonoBehaviour {
	public bool timeOut = false;
}
