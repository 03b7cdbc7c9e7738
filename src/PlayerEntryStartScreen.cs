/*
 * Gives each player entry an uneven, hand-placed look. At start it rolls a random tilt and height
 * jitter, and for some entries a horizontal offset, then derives the layout's right padding from
 * the tilt. Each frame it mirrors the box on odd sibling indices, shrinks the button there, and
 * applies the stored tilt and scale to the box, shadow and placeholder text.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerEntryStartScreen : MonoBehaviour {
    [SerializeField]
    private Transform boxShadow;
    [SerializeField]
    private Transform box;
    [SerializeField]
    private Transform placeholderText;
    [SerializeField]
    private Transform readyText;
    [SerializeField]
	private Transform button;
    [SerializeField]
    private Transform theWholeEntry;
    [SerializeField]
    private HorizontalLayoutGroup myLayout;
    private bool right;
    private bool isOffset;
    
    float tempX=1;
    float tempY=1;
    [SerializeField]
    private float maxXran = 0.1f;
    [SerializeField]
    private float minXran = -0.1f;
    [SerializeField]
    private float maxYran;
    [SerializeField]
    private float minYran = -0.05f;
    [SerializeField]
    private float maxRran = 1f;
    [SerializeField]
    private float minRran = -1f;
    [SerializeField]
    private float maxOffsetran = 100f;
    [SerializeField]
    private float minOffsetran = -100f;
    private float randomXvariation;
    private float randomYvariation;
    [SerializeField]
    private float randomXoffset;

    private Vector3 tempRot;
    [SerializeField]
    private bool isRunning = true;
	// Use this for initialization
	void Start () {
        // Random.value lies between 0 and 1, so this branch runs for roughly 40 percent of
        // entries.
        if (Random.value < 0.4f) {
            isOffset = true;
            randomXoffset = Random.Range(minOffsetran, maxOffsetran);
        }
        randomXvariation = Random.Range(minXran, maxXran);
        randomYvariation = Random.Range(minYran, maxYran);
        // randomXvariation serves both as the z rotation in degrees and as the horizontal scale
        // jitter.
        tempRot = new Vector3(0f,0f,randomXvariation);
        // The right padding is derived from the tilt. With the default range of -0.1 to 0.1,
        // tiltFraction is between 0 and 1, so the padding runs from -355 down to -555.
        float tiltFraction = (randomXvariation + 0.1f)*5;
        float rightPadding = -200 * tiltFraction - 355;
        myLayout.padding.right = (int)rightPadding;
    }
	
	// Update is called once per frame
	void Update () {
        
        // The side is recomputed every frame from sibling order, so reordering flips entries
        // immediately. Indices 0, 2 and 4 face right, while 1, 3 and 5 are mirrored.
        int index = transform.GetSiblingIndex();
        if (index%2 == 0)
        {
            right = true;
        }
        else { right = false;}

        if (right)
        {
            tempX = 1 + randomXvariation;
            button.transform.localScale = Vector3.one;
        }
        else { tempX = -1 - randomXvariation;
            button.transform.localScale = new Vector3(0.9f, 0.9f);
        }
        tempY = 1 + randomYvariation;
        // The button leans against the box tilt by 4 degrees more; a tilt of 0.05 gives -4.05.
        button.transform.localEulerAngles = new Vector3(0f, 0f, -(tempRot.z + 4));
        box.transform.localEulerAngles = tempRot;
        boxShadow.transform.localEulerAngles = tempRot;
        placeholderText.transform.localEulerAngles = tempRot;
        box.transform.localScale = new Vector2(tempX, tempY);
        boxShadow.transform.localScale = new Vector2(tempX, tempY);
        // The same offset goes into both left and right, so the entry shifts by randomXoffset
        // without changing width. Clearing isRunning stops the shift from being applied.
        if(isOffset && isRunning) { 
            SetRect(theWholeEntry.gameObject.GetComponent<RectTransform>(), 
                randomXoffset, 0f, -randomXoffset, 0f);
            }
    }

    /// <summary>
    /// Left and bottom go straight into offsetMin, while top and right are negated into offsetMax,
    /// so positive values inset each edge. For example, top 20 gives offsetMax.y -20.
    /// </summary>
    public static void SetRect(RectTransform trs, float left, float top, float right, float bottom)
    {
        trs.offsetMin = new Vector2(left, bottom);
        trs.offsetMax = new Vector2(-right, -top);
    }
    public static void SetRectFromRect(RectTransform oldRT, RectTransform newRT)
    {
        newRT.offsetMin = oldRT.offsetMin;
        newRT.offsetMax = oldRT.offsetMax;
    }
}
