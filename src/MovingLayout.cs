/*
 * Stacks child RectTransforms vertically and eases them toward their slots every frame, also in
 * edit mode. The spacing is compressed so the stack fits the rect's height. AddChild places a new
 * child straight away, and GetPosition reports the slot for an index relative to this rect's
 * anchored position.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MovingLayout : MonoBehaviour {
    [SerializeField]
    private float spacing;
    [SerializeField]
    private float speed;

    private float currentSpacing;
    private RectTransform rTransform;

    public int Count {
        get { return rTransform.childCount; }
    }

    private void Awake() {
        rTransform = transform as RectTransform;
        currentSpacing = spacing;
    }

    public void AddChild(RectTransform child) {
        child.SetParent(rTransform, false);
        // The new child is the last sibling, so it is placed at the slot for index Count-1 using
        // the current spacing. Update then eases it from there.
        int ind = Count - 1;
        child.localPosition = new Vector2() {
            x = child.localPosition.x,
            y = -ind * currentSpacing
        };
    }

    public Vector2 GetPosition(int index) {
        return new Vector2() {
            x = 0f,
            y = rTransform.anchoredPosition.y - (index * currentSpacing)
        };
    }

    void Update() {

        // Example: spacing 100, six children and a height of 400 need 500 for five gaps, so
        // spacing drops to 80. With one child the left side is zero, so no division happens.
        if ((Count - 1) * spacing > rTransform.sizeDelta.y) {
            currentSpacing = rTransform.sizeDelta.y / (Count - 1);
        } else {
            currentSpacing = spacing;
        }

        foreach (RectTransform child in rTransform) {
            // Slots follow reverse sibling order: the last child sits at y 0 and the first child
            // lowest.
            int ind = Count - 1 - child.GetSiblingIndex();
            Vector2 targetPos = child.localPosition;
            targetPos.y = -ind * currentSpacing;
            // Lerping by deltaTime*speed moves the child a fraction of the remaining distance each
            // frame, which eases it out; a factor of 1 or more snaps it.
            child.localPosition = Vector2.Lerp(child.localPosition, targetPos, Time.deltaTime * speed);
        }
    }
}
