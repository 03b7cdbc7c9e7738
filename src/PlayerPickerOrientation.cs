using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lays picker cells out in a zigzag with a random tilt and scale. Mirrored cells keep their text
/// readable by flipping it back.
/// </summary>
public class PlayerPickerOrientation : MonoBehaviour {

    [SerializeField]
    private RectTransform text;
    [Header("Grid")]
    [SerializeField]
    private int maxRows = 4;
    [SerializeField]
    private float maxScaleY;
    [SerializeField]
    private float oddYOffset = 100f;

    [Header("Scale Variance")]
    [SerializeField]
    private float minScaleX = -0.04f;
    [SerializeField]
    private float maxScaleX = 0.04f;
    [SerializeField]
    private float minScaleY = -0.05f;

    [Header("Rotational Variance")]
    [SerializeField]
    private float minRotation = -3f;
    [SerializeField]
    private float maxRotation = 3f;

    // Use this for initialization
    void Start() {
        // if on the left
        int flip = 1;
        // With up to maxRows cells, every odd sibling is mirrored.
        if (transform.parent.childCount <= maxRows && transform.GetSiblingIndex()%2 == 1) {
            flip = -1;
        }
        if (transform.parent.childCount > maxRows) {
            // With more cells, pairs are formed: sibling indices 0 to 3 give pairEnd = 0, 2, 2, 4.
            // Only a pairEnd that is a multiple of 4 stays unflipped, so index 0 is unflipped,
            // indices 1 and 2 are flipped, and index 3 is unflipped.
            int position = transform.GetSiblingIndex()+1;
            int pairEnd = position % 2 == 0 ? position : position - 1;
            if (pairEnd % 4 != 0) {
                flip = -1;
            }
        }

        transform.localEulerAngles = new Vector3(0, 0, Random.Range(minRotation, maxRotation));
        float randomFlipModX = flip + Random.Range(minScaleX, maxScaleX);
        float randomFlipModY = flip + Random.Range(minScaleY, maxScaleY);
        // When the total count is odd, odd siblings drop by oddYOffset to stagger the columns.
        float oddOffset = transform.parent.childCount % 2 == 1 && transform.GetSiblingIndex()%2 == 1 ? oddYOffset : 0;
        foreach (Transform child in transform) {
            child.localScale = new Vector2() { x = randomFlipModX, y = randomFlipModY };
            child.transform.localPosition += Vector3.down * oddOffset;
        }
        // Scaling the text by flip undoes the mirror, because flip squared is 1.
        text.localScale = Vector2.one * flip;
    }
    
}
