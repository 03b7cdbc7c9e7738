/*
 * Fills a progress value from 0 to 1 while a pointer is held and drains it after release,
 * reporting the value every frame. The pointer handlers only set a flag, and Update does all the
 * timing and raises the events.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class HoldButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
    public float holdTime;
    public float decayTime;
    public delegate void HoldUpdate(float progress);
    public event HoldUpdate OnHoldUpdate;
    public event System.Action OnHoldCompleted;

    private bool pointerDown = false;
    private float holdTimer = 0f;

    void Update() {
        float previousHoldTimer = holdTimer;
        if (pointerDown) {
            // holdTime and decayTime are the seconds needed to cover the full range; with holdTime
            // 2, progress rises by 0.5 per second.
            float perSec = 1f / holdTime;
            holdTimer = Mathf.Min(holdTimer + Time.deltaTime * perSec, 1f);
        } else {
            float perSec = 1f / decayTime;
            holdTimer = Mathf.Max(holdTimer - Time.deltaTime * perSec, 0f);
        }

        // Completion fires once per crossing, on the frame the value first reaches 1. Staying at 1
        // raises nothing more until the value has dropped below 1 again.
        if (holdTimer >= 1f && previousHoldTimer < 1f && OnHoldCompleted != null) {
            OnHoldCompleted();
        }

        if (OnHoldUpdate != null) {
            OnHoldUpdate(holdTimer);
        }
    }

    public void OnPointerDown(PointerEventData eventData) {
        pointerDown = true;
    }

    public void OnPointerUp(PointerEventData eventData) {
        pointerDown = false;
    }
}
