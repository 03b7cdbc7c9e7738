/*
 * Slides a panel in or out by animating its RectTransform pivot along one axis between inPosition
 * and outPosition over transitionTime. Start can place the panel out and inactive, SetIn reverses
 * the direction, and Update animates the pivot and deactivates the object once it is fully out. A
 * child PullTab, if present, is interactable only while the panel is in.
 */
using UnityEngine;

public class PivotOut : MonoBehaviour {
    public enum Orientation { Horizontal, Vertical }

    [SerializeField]
    private Orientation orientation;
    [SerializeField]
    private float outPosition;
    [SerializeField]
    private float inPosition = 1f;
    [SerializeField]
    private float transitionTime = 0.2f;

    private float timer;
    private RectTransform rTransform;
    private bool isIn = true;
    [SerializeField]
    private bool startOut;
    private PullTab tab;

    // Use this for initialization
    void Start() {
        rTransform = GetComponent<RectTransform>();
        tab = GetComponentInChildren<PullTab>();
        if (startOut) {
            rTransform.pivot = orientation == Orientation.Horizontal ?
                new Vector2(outPosition, rTransform.pivot.y) :
                new Vector2(rTransform.pivot.x, outPosition);
            isIn = false;
            // Setting the timer to transitionTime marks the slide-out as finished, so the next
            // SetIn(true) mirrors it to 0 and plays a full slide-in.
            timer = transitionTime;
            gameObject.SetActive(false);
            if (tab != null) { tab.interactable = false; }
        }
    }

    public void SetIn(bool newIn) {
        if (newIn == isIn) {
            return;
        }
        // switch animation direction mid-way through
        isIn = newIn;
        // Example: 0.05 s into a 0.2 s slide-out, the slide-in resumes at timer 0.15, so it takes
        // the same 0.05 s to get back.
        timer = transitionTime - timer;
        if (isIn) {
            // Reactivation has to happen here because an inactive object gets no Update calls;
            // deactivation is left to Update.
            gameObject.SetActive(true);
        }
        if (tab != null) { tab.interactable = isIn; }
    }

    private void Update() {
        timer = Mathf.Min(timer + Time.deltaTime, transitionTime);
        // A zero transitionTime skips the division and jumps straight to the end position.
        float alpha = transitionTime > 0f ? MathUtils.SmoothAlpha(timer / transitionTime) : 1f;
        float pivot = isIn ? Mathf.Lerp(outPosition, inPosition, alpha) : Mathf.Lerp(inPosition, outPosition, alpha);
        rTransform.pivot = orientation == Orientation.Horizontal ? 
            new Vector2(pivot, rTransform.pivot.y) : 
            new Vector2(rTransform.pivot.x, pivot);

        // The object stays active while in or still sliding out, and turns off only once the pivot
        // is approximately at outPosition.
        gameObject.SetActive(isIn || !Mathf.Approximately(pivot, outPosition));
    }
}
