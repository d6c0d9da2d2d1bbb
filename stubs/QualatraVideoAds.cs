// Stand-in for the video-ad service's object: no ad is shown here, so each request answers the
// caller at once that no video was played.
using UnityEngine;

public class QualatraVideoAds : MonoBehaviour {
	public void QualatraShowVideoAd (GameObject caller) { caller.SendMessage ("QualatraVideoAdFinished", false); }
	public void QualatraShowVideoAdTimed (GameObject caller) { caller.SendMessage ("QualatraVideoAdFinished", false); }
}
