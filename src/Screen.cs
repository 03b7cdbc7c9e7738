/*
 * Base for game screens. Init shows or hides GameManager's shared overlays according to the
 * inspector flags, applies any time limit, finds a PlayerPicker, plays the init audio and
 * subscribes UpdateText to language changes; OnDestroy unsubscribes. Update keeps the finger
 * button in step with CanContinue and continues automatically once continueTime passes. Continue
 * opens nextScreen, sends screen-controlled transitions out and sets continued, which stops
 * Update's work. Subclasses call base.Init and override UpdateText, CanContinue or Continue.
 */
using UnityEngine;
using UnityEngine.UI;

public class Screen : MonoBehaviour
{
    [SerializeField] protected bool hasPlayerTag;
    [SerializeField] protected bool hasEventHeading;
    [SerializeField] protected bool hasOverview;
    [SerializeField] protected bool isPrivate;
    [SerializeField] protected bool isShared;

    public bool overrideTimer;

    [SerializeField]
    public GameObject nextScreen;

    [SerializeField] protected bool hasFingerButton = true;
    [SerializeField] protected float screenTimeLimit;

    [SerializeField] protected AudioClip initAudio;
    [SerializeField] protected float initAudioDelay;

    protected PlayerPicker picker;

    public bool continued;

    private UITransition[] uiTransitions;

    /// <summary>
    /// A negative value disables the automatic continue. Any value of 0 or more is a Time.time
    /// deadline checked in Update.
    /// </summary>
    protected float continueTime = -1.0f;

    public bool firstScreen;

    public virtual void Init()
    {
        // Searches the whole scene, not just this screen's children. firstScreen is passed to
        // every In and SetIn call here.
        uiTransitions = FindObjectsOfType(typeof(UITransition)) as UITransition[];

        if (uiTransitions != null)
        {
            foreach (var uiTransition in uiTransitions)
            {
                if (uiTransition.screenControlled)
                {
                    uiTransition.In(firstScreen);
                }
            }
        }

        GameManager.Singleton.fingerButton.SetIn(hasFingerButton && CanContinue(), firstScreen);
        GameManager.Singleton.playerTag.SetIn(hasPlayerTag, firstScreen);
        GameManager.Singleton.eventHeading.SetIn(hasEventHeading, firstScreen);
        GameManager.Singleton.overviewMenu.SetIn(hasOverview, firstScreen);
        GameManager.Singleton.hideScreenLabel.SetIn(isPrivate, firstScreen);
        GameManager.Singleton.shareLabel.SetIn(isShared, firstScreen);

        // A zero or negative limit leaves GameManager's current limit untouched.
        if (screenTimeLimit > 0.0f)
        {
            GameManager.Singleton.SetScreenTimeLimit(screenTimeLimit);
        }

        // Find a player picker, if we have one
        picker = GetComponentInChildren<PlayerPicker>();

        // Play the init audio
        if (initAudio != null)
        {
            if (initAudioDelay <= 0.0f)
            {
                GameManager.Singleton.audioPlayer.PlayOneShot(initAudio);
            }
            else
            {
                GameManager.Singleton.DoAfter(() => GameManager.Singleton.audioPlayer.PlayOneShot(initAudio), initAudioDelay);
            }
        }

        // Runs once here and again on every language change through the subscription below.
        UpdateText();

        Localizer.Singleton.OnLanguageChanged += UpdateText;
    }

    protected virtual void UpdateText() { }

    public virtual void Update()
    {
        if (!continued)
        {
            GameManager.Singleton.fingerButton.SetIn(CanContinue() && hasFingerButton, false);
            // The automatic continue needs a deadline that is set and reached, and CanContinue to
            // be true. It is checked only until continued is set.
            if (continueTime >= 0.0f && Time.time >= continueTime && CanContinue())
            {
                Continue();
            }
        }
    }

    public virtual bool CanContinue()
    {
        return true;
    }

    public virtual void Continue()
    {
        // With no nextScreen nothing happens and continued stays false, so Update keeps polling.
        if (nextScreen == null)
            return;

        GameManager.Singleton.OpenScreen(nextScreen);

        uiTransitions = FindObjectsOfType(typeof(UITransition)) as UITransition[];

        if (uiTransitions != null)
        {
            // Ignoring the player screen as it is persistant
            foreach (var uiTransition in uiTransitions)
            {
                if (uiTransition.screenControlled)
                {
                    uiTransition.Out(false);
                }
            }
        }

        continued = true;
    }

    private void OnDestroy()
    {
        // Removes the delegate so the Localizer event no longer calls into this destroyed screen.
        Localizer.Singleton.OnLanguageChanged -= UpdateText;
    }
}
