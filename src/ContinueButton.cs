/*
 * Sends Continue to the game manager's active screen. In hold mode, holding the pointer grows a
 * mask from its start height to its full height over holdTime seconds, and reaching full height
 * continues. Without hold mode, or in fast mode, a release continues instead. The space key
 * continues too. After continuing, the timer stays frozen until PostScreenInit calls ResetMask.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ContinueButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    private bool pointerDown;

    private float holdTimer;

    private float maskOnUpHeight;
    private float maskOnDownHeight;

    [SerializeField]
    private bool holdToContinue = true;
    [SerializeField]
    private float holdTime = 1.6f;
    private bool waitingForReset;
    [SerializeField]
    private RectTransform maskTransform;
    [SerializeField]
    private float maskStartHeight;
    [SerializeField]
    private float maskFullHeight;
    private float maskWidth;
    private float maskHeight;

    [SerializeField]
    private AudioClip downSound;
    [SerializeField]
    private AudioClip upSound;
    private Animator anim;
    private AudioSource source;

    void Awake()
    {
        if (maskTransform != null)
        {
            maskWidth = maskTransform.sizeDelta.x;
            maskTransform.sizeDelta = new Vector2(maskWidth, maskStartHeight);
        }

        anim = GetComponent<Animator>();
        source = GetComponent<AudioSource>();

        // The handler is added in Awake and removed in OnDestroy, so the singleton does not call
        // back into a destroyed button.
        GameManager.Singleton.PostScreenInit += ResetMask;
    }

    private void OnDestroy()
    {
        GameManager.Singleton.PostScreenInit -= ResetMask;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        pointerDown = true;
        if (anim != null)
        {
            anim.SetBool("Down", true);
        }

        if (source != null)
        {
            source.PlayOneShot(downSound);
        }
    }

    public void Update()
    {
        if (pointerDown)
        {
            holdTimer += Time.deltaTime;
        }

        else if (!waitingForReset)
        {
            // Releasing early drains the timer at the same rate it filled, so the mask shrinks
            // back rather than snapping.
            holdTimer -= Time.deltaTime;
            holdTimer = Mathf.Max(holdTimer, 0f);
        }

        // With holdTime 1.6, a start height of 0 and a full height of 100, holding for 0.8 seconds
        // gives progress 0.5 and a height of 50; past 1.6 seconds the clamp keeps 100.
        var progress = holdTimer/holdTime;
        maskHeight = maskStartHeight + progress*(maskFullHeight - maskStartHeight);
        maskHeight = Mathf.Clamp(maskHeight, maskStartHeight, maskFullHeight);
        
        if (maskTransform != null)
        {
            maskTransform.sizeDelta = new Vector2(maskWidth, maskHeight);

        }

        // && binds tighter than ||, so the space key continues even with no pointer held or with
        // hold mode off.
        if (pointerDown && holdToContinue && maskHeight >= maskFullHeight || Input.GetKeyDown(KeyCode.Space))
        {
            if (GameManager.Singleton.activeScreen != null)
            {
                GameManager.Singleton.activeScreen.SendMessage("Continue");
                pointerDown = false;
                // Clearing pointerDown keeps the release from continuing again or playing the up
                // sound; waitingForReset keeps the timer from draining, so the mask stays full.
                waitingForReset = true;
            }
            if (source != null)
            {
                source.PlayOneShot(upSound);
            }
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // Without hold mode, or in fast mode, a release alone continues, unless a full hold already did.
        if ((!holdToContinue || GameManager.Singleton.fastMode) && pointerDown)
        {
            if (GameManager.Singleton.activeScreen != null)
            {
                GameManager.Singleton.activeScreen.SendMessage("Continue");
            }
        }

        if (pointerDown && source != null)
        {
            source.PlayOneShot(upSound);
        }
        pointerDown = false;

        if (anim != null)
        {
            anim.SetBool("Down", false);
        }
    }

    public void ResetMask()
    {
        holdTimer = 0f;

        if (maskTransform != null)
        {
            maskTransform.sizeDelta = new Vector2(maskWidth, maskStartHeight);
        }
        waitingForReset = false;
    }
}
