/*
 * A horizontal page swiper. While the pointer is held, the page strip follows the mouse. Releasing
 * past flipDistance moves one page, and then the strip eases to that page's offset. Start builds
 * one indicator per page: a current-page marker plus pageCount-1 others. Flip moves the marker to
 * the current page's sibling position. The prev and next buttons are shown only where a
 * neighbouring page exists. Snapping uses unscaled time, so it still moves while time is scaled
 * down.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Paginator : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
    [SerializeField]
    private RectTransform pageParent;
    [SerializeField]
    private float pageWidth;
    [SerializeField]
    private int pageCount;
    [SerializeField]
    private float snapSpeed;
    [SerializeField]
    private float flipDistance;

    private int currentPage;

    [SerializeField]
    private GameObject currentPageButton;
    [SerializeField]
    private GameObject otherPageButton;
    private RectTransform currentPageButtonTransform;
    [SerializeField]
    private RectTransform pageButtonParent;
    [SerializeField]
    private GameObject prevPageButton;
    [SerializeField]
    private GameObject nextPageButton;

    private bool pointerDown;
    private float grabX;
    private float lastX;

    private void Start() {
        // The marker is created before the others, so it starts at sibling index 0, matching page
        // 0.
        currentPageButtonTransform = Instantiate(currentPageButton).transform as RectTransform;
        currentPageButtonTransform.SetParent(pageButtonParent);
        currentPageButtonTransform.localScale = Vector3.one;

        for (int i = 1; i < pageCount; i++) {
            RectTransform newButton = Instantiate(otherPageButton).transform as RectTransform;
            newButton.SetParent(pageButtonParent);
            newButton.localScale = Vector3.one;
        }
    }

    private void Update() {
        if (pointerDown) {
            float mouseX = Input.mousePosition.x;
            float delta = mouseX - lastX;

            pageParent.anchoredPosition += Vector2.right * delta;

            lastX = mouseX;
        } else {
            // Page n rests at x = -n*pageWidth; with a width of 1080, page 2 targets -2160.
            Vector2 targetPos = new Vector2(currentPage * -pageWidth, pageParent.anchoredPosition.y);
            pageParent.anchoredPosition = Vector2.Lerp(pageParent.anchoredPosition, targetPos, Time.unscaledDeltaTime * snapSpeed);
        }

        if (prevPageButton) {
            prevPageButton.SetActive(currentPage > 0);
        }
        if (nextPageButton) {
            nextPageButton.SetActive(currentPage < pageCount - 1);
        }
    }

    public void OnPointerDown(PointerEventData eventData) {
        // A second press during a drag is ignored, so grabX keeps the position of the first press.
        if (!pointerDown) {
            grabX = Input.mousePosition.x;
            lastX = grabX;
            pointerDown = true;
        }
    }

    public void OnPointerUp(PointerEventData eventData) {
        if (pointerDown) {
            pointerDown = false;
            // Dragging right returns to the previous page. Example: grabX 100, flipDistance 50 and
            // a release at 200 flip back one page. Shorter drags only snap back.
            if (lastX > grabX + flipDistance) {
                Flip(-1);
            } else if (lastX < grabX - flipDistance) {
                Flip(1);
            }
        }
    }

    public void Flip(int direction) {
        // Only the sign of direction counts, so Flip(5) moves one page; Mathf.Sign gives 1 for
        // zero. The clamp keeps the page at either end when flipping past it.
        currentPage = Mathf.Clamp(currentPage + (int)Mathf.Sign(direction), 0, pageCount - 1);
        currentPageButtonTransform.SetSiblingIndex(currentPage);
    }
}
