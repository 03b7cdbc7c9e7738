/*
 * Animates a RectTransform's anchored position, Z rotation and scale toward targets along an
 * AnimationCurve. MoveOverTime captures the current values and the targets. Update then
 * interpolates every frame until the normalized time reaches 1, and clears the curve to stop.
 */
using UnityEngine;

public class BallotAnimator : MonoBehaviour {

    private AnimationCurve movementCurve;
    private float startMoveTime;
    private float moveTime;
    
    private Vector2 startPosition;
    private float startRotation;
    private Vector3 startSize;

    private Vector2 targetPosition;
    private float targetRotation;
    private Vector3 startScale;
    private Vector3 targetScale;
    
    private RectTransform rTransform;

    void Awake()
    {
        rTransform = transform as RectTransform;
    }

    public void MoveOverTime(Vector2 targetPosition, float targetRotation, Vector2 targetSize, float time, AnimationCurve curve, float delay = 0)
    {
        this.targetPosition = targetPosition;
        this.targetRotation = targetRotation;
        this.startPosition = rTransform.anchoredPosition;
        this.startRotation = rTransform.eulerAngles.z;
        this.startSize = rTransform.sizeDelta;

        // The target size is reached through scale, as a ratio to the current sizeDelta: going
        // from 100x50 to 200x50 gives a scale of 2,1,1. The current localScale does not enter into
        // it.
        this.targetScale = new Vector3() { x = targetSize.x / startSize.x, y = targetSize.y / startSize.y, z = 1 };
        this.startScale = rTransform.localScale;

        // eulerAngles.z comes back in the range 0 to 360. Mapping 350 to -10 makes a lerp toward 0
        // turn 10 degrees instead of 350.
        if (startRotation > 180f)
        {
            startRotation -= 360f;
        }
        this.startMoveTime = Time.time + delay;
        this.moveTime = time;
        this.movementCurve = curve;
    }
	
	// Update is called once per frame
	void Update () {
		if (movementCurve != null)
        {
            // Before the delay has elapsed, t clamps to 0 and the element holds its start pose; a
            // zero moveTime jumps straight to the end.
            float t = Mathf.Clamp((Time.time - startMoveTime)/moveTime, 0f, 1f);
            float evaluation = movementCurve.Evaluate(t);
            rTransform.anchoredPosition = Vector2.Lerp(startPosition, targetPosition, evaluation);
            float rotZ = Mathf.Lerp(startRotation, targetRotation, evaluation);
            rTransform.eulerAngles = new Vector3() { x = rTransform.eulerAngles.x, y = rTransform.eulerAngles.y, z = rotZ};
            rTransform.localScale = Vector3.Lerp(startScale, targetScale, evaluation);
            if (t >= 1f)
            {
                movementCurve = null;
            }
        }
	}
}
