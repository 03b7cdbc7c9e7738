/*
 * A draggable tab that slides a RectTransform along one axis between a min and max position, both
 * derived from its starting anchored position and size. While the pointer is held, the target
 * follows the pointer. On release, a short press toggles the tab and a longer drag sets it by
 * direction, and Update then eases the target toward max when up or toward min when down.
 * SetUpState fires the opened and closed events, plays the tab sound and manages an optional
 * closer overlay whose alpha tracks the tab's travel.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PullTab : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    private enum Orientation { Horizontal, Vertical }

    [SerializeField]
    private Orientation orientation;
    /// <summary>
    /// When set, the tab rests at max, and being up is its closed state.
    /// </summary>
    [SerializeField]
    private bool startsAtMax;
    [SerializeField]
    private RectTransform target;
    [SerializeField]
    private float padding;
    [SerializeField]
    private float smoothTime;
    [SerializeField]
    private GameObject closer;
    [SerializeField]
    private float maxCloserAlpha;
    private Button closerButton;
    private Image closerImage;
    private AlphaCollab closerAlpha;
    [SerializeField]
    private bool sortFrontOnPull;

    private bool pointerDown;
    private float pointerDownTime;
    private float grabPosition;
    /// <summary>
    /// Distance in anchored units below which easing stops and the target snaps exactly to its end
    /// position.
    /// </summary>
    private float snapThreshold = 5;

    private float minPosition;
    private float maxPosition;
    private float startPosition;
    private float velocity;

    /// <summary>
    /// A release within this many seconds of unscaled time counts as a click and toggles the tab.
    /// </summary>
    private float clickTime = 0.5f;

    [SerializeField]
    private float upRotation;
    [SerializeField]
    private float downRotation;

    /// <summary>
    /// True when the tab is at or heading to max. The tab is open whenever isUp differs from
    /// startsAtMax.
    /// </summary>
    public bool isUp;
    public UnityEngine.Events.UnityEvent OnOpened;
    public UnityEngine.Events.UnityEvent OnClosed;
    /// <summary>
    /// Setting this to true toggles the up state once on the next Update, after which it is
    /// cleared.
    /// </summary>
    public bool toggleState;

    /// <summary>
    /// When set, the parent object is deactivated at start and whenever the tab rests closed, and
    /// reactivated when the tab opens.
    /// </summary>
    public bool hidden;

    [HideInInspector]
    public bool interactable = true;


    private void Start()
    {
        if (target != null)
        {
            if (startsAtMax)
            {
                maxPosition = orientation == Orientation.Horizontal ? target.anchoredPosition.x : target.anchoredPosition.y;
                // The closed position is the top of the range, and min lies one size below it,
                // moved back by padding; for example, y 100, height 300 and padding 20 give a min
                // of -180.
                minPosition = maxPosition - (orientation == Orientation.Horizontal ? target.sizeDelta.x : target.sizeDelta.y) + padding;
                isUp = true;
            }
            else
            {
                minPosition = orientation == Orientation.Horizontal ? target.anchoredPosition.x : target.anchoredPosition.y;
                // For example, y 0, height 300 and padding 20 give a max of 280.
                maxPosition = minPosition + (orientation == Orientation.Horizontal ? target.sizeDelta.x : target.sizeDelta.y) - padding;
            }
        }

        if (OnOpened == null)
        {
            OnOpened = new UnityEngine.Events.UnityEvent();
        }
        if (OnClosed == null){
            OnClosed = new UnityEngine.Events.UnityEvent();
        }

        if (closer != null)
        {
            closerButton = closer.GetComponentInChildren<Button>();
            closerImage = closer.GetComponentInChildren<Image>();
            closerAlpha = closer.GetComponentInChildren<AlphaCollab>();
            // The closer button always sends the tab back to its starting, closed state.
            closerButton.onClick.AddListener(() => SetUpState(startsAtMax));
        }

        if (hidden)
        {
            transform.parent.gameObject.SetActive(false);
        }
    }

    private void Update()
    {
        if (target == null)
        {
            return;
        }

        float newPosition;
        float pointerPosition = orientation == Orientation.Horizontal ? Input.mousePosition.x : Input.mousePosition.y;
        float targetPosition = orientation == Orientation.Horizontal ? target.anchoredPosition.x : target.anchoredPosition.y;

        if (pointerDown)
        {
            // While dragging, the target moves by exactly the pointer's travel since the grab; the
            // clamp below keeps it in range.
            newPosition = startPosition + (pointerPosition - grabPosition);
        }
        else if (isUp)
        {
            if (maxPosition - targetPosition < snapThreshold)
            {
                newPosition = maxPosition;
            }
            else
            {
                // Unscaled delta time keeps the easing independent of Time.timeScale.
                newPosition = Mathf.SmoothDamp(targetPosition, maxPosition, ref velocity, smoothTime, Mathf.Infinity, Time.unscaledDeltaTime);
            }
        }
        else
        {
            if (targetPosition - minPosition < snapThreshold)
            {
                newPosition = minPosition;
            }
            else
            {
                newPosition = Mathf.SmoothDamp(targetPosition, minPosition, ref velocity, smoothTime, Mathf.Infinity, Time.unscaledDeltaTime);
            }
        }

        newPosition = Mathf.Clamp(newPosition, minPosition, maxPosition);

        float delta = newPosition - (orientation == Orientation.Horizontal ? target.anchoredPosition.x : target.anchoredPosition.y);
        // Writes happen only when the position changes or the tab is open. A closed tab at rest
        // skips the write, and that is where a hidden tab is deactivated.
        if (Mathf.Abs(delta) > 0 || isUp != startsAtMax)
        {
            target.anchoredPosition = orientation == Orientation.Horizontal ? new Vector2(newPosition, target.anchoredPosition.y) : new Vector2(target.anchoredPosition.x, newPosition);
            if (closerAlpha != null)
            {
                // Fraction of travel from min, flipped for tabs that start at max, so the closer
                // is transparent whenever the tab is closed. For example, min 0, max 280 and
                // position 70 give 0.25.
                float alpha = Mathf.Clamp((newPosition - minPosition) / (maxPosition - minPosition), 0, 1);
                if (startsAtMax)
                {
                    alpha = 1 - alpha;
                }
                closerAlpha.SuggestAlpha(alpha * maxCloserAlpha);
            }
        }
        else if (hidden)
        {
            transform.parent.gameObject.SetActive(false);
        }

        // Rotation runs every frame while the two angles differ, lerping z from downRotation at
        // min to upRotation at max.
        if (!Mathf.Approximately(upRotation, downRotation))
        {
            float travel = (newPosition - minPosition) / (maxPosition - minPosition);

            target.localRotation = Quaternion.Euler(new Vector3()
            {
                x = target.localEulerAngles.x,
                y = target.localEulerAngles.y,
                z = Mathf.Lerp(downRotation, upRotation, travel)
            });
        }

        if (toggleState)
        {
            SetUpState(!isUp);
            toggleState = false;
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // The press is ignored while a drag is already in progress, with no target, during a
        // GameManager transition, or when interactable is off.
        if (!pointerDown && target != null && !GameManager.Singleton.transitioning && interactable)
        {
            // Records where the pointer and the target were, so that Update can move the target by
            // the pointer's relative travel.
            grabPosition = orientation == Orientation.Horizontal ? Input.mousePosition.x : Input.mousePosition.y;
            startPosition = orientation == Orientation.Horizontal ? target.anchoredPosition.x : target.anchoredPosition.y;
            pointerDown = true;
            pointerDownTime = Time.unscaledTime;

            if (sortFrontOnPull)
            {
                target.SetAsLastSibling();
            }

            // Places the closer just behind the target in sibling order and lets it receive
            // raycasts. If the target is at index 0, the target moves to 1 to make room.
            if (closerButton != null)
            {
                closerImage.raycastTarget = true;
                int targetIndex = target.GetSiblingIndex();
                if (targetIndex > 0)
                {
                    closer.transform.SetSiblingIndex(targetIndex - 1);
                }
                else
                {
                    closer.transform.SetSiblingIndex(0);
                    target.SetSiblingIndex(1);
                }
            }
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (pointerDown)
        {
            pointerDown = false;

            // For example, a release 0.3 s after the press, with clickTime 0.5, toggles the tab
            // whatever the drag distance.
            if (Time.unscaledTime - pointerDownTime <= clickTime)
            {
                SetUpState(!isUp);
            }
            else
            {
                float releasePosition = orientation == Orientation.Horizontal ? Input.mousePosition.x : Input.mousePosition.y;

                // Otherwise the drag direction decides: a move toward max puts the tab up. When it
                // is already up, no movement puts it down.
                SetUpState((isUp && releasePosition > grabPosition) || !isUp && releasePosition >= grabPosition);
            }
        }
    }

    /// <summary>
    /// Does nothing when the state is unchanged. Otherwise it fires OnOpened when leaving the
    /// starting state or OnClosed when returning to it, plays the tab sound with either, and then
    /// stores the new state.
    /// </summary>
    public void SetUpState(bool upState)
    {
        if (isUp != upState)
        {
            if (upState != startsAtMax && OnOpened != null)
            {
                OnOpened.Invoke();
                GameManager.Singleton.audioPlayer.PlayOneShot(GameManager.Singleton.tabSound);

                if (sortFrontOnPull)
                {
                    target.SetAsLastSibling();
                }

                // Repeats the closer placement from the pointer-down handler, for opens that come
                // from a click, toggleState or an outside call.
                if (closerButton != null)
                {
                    closerImage.raycastTarget = true;
                    int targetIndex = target.GetSiblingIndex();
                    if (targetIndex > 0)
                    {
                        closer.transform.SetSiblingIndex(targetIndex - 1);
                    }
                    else
                    {
                        closer.transform.SetSiblingIndex(0);
                        target.SetSiblingIndex(1);
                    }
                }

                if (hidden)
                {
                    transform.parent.gameObject.SetActive(true);
                }
            }

            if (upState == startsAtMax && OnClosed != null)
            {
                OnClosed.Invoke();
                GameManager.Singleton.audioPlayer.PlayOneShot(GameManager.Singleton.tabSound);
            }

            isUp = upState;

            if(closer != null)
            {
                // The closer receives raycasts only while the tab is open.
                closerImage.raycastTarget = isUp == startsAtMax ? false : true;
            }
        }
    }
}
