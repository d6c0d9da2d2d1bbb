/*
 * Scales a RectTransform back and forth between StartSize and EndSize each frame while animate is
 * set, with timemultiplier setting the speed.
 */
using UnityEngine;

public class BabyRaceUIButtonPingPong : MonoBehaviour {
    public Vector2 StartSize;
    public Vector2 EndSize;

    public bool animate;
    public RectTransform recttoanimate;
    public float timemultiplier;

    void Start() {

    }

    private float PingPong(float aValue, float aMin, float aMax) {
        // Mathf.PingPong cycles from 0 up to aMax-aMin and back, and adding aMin shifts that
        // range, so 1 and 1.5 give 1 to 1.5.
        return Mathf.PingPong(aValue, aMax - aMin) + aMin;
    }

    // Update is called once per frame
    void Update() {

        if (animate && recttoanimate) {
            recttoanimate.localScale = new Vector3(PingPong(Time.time * timemultiplier, StartSize.x, EndSize.x), PingPong(Time.time * timemultiplier, StartSize.y, EndSize.y), 0);
        }
    }

}
