/*
 * Shows the game manager's remaining screen time on a sibling Text and drives an In animator flag.
 * The timer shows when the time is non-negative and below showTimerUnder, if that is positive. It
 * is hidden when deferToScreenTimer is set and the active screen overrides the timer. An optional
 * AudioSource plays whenever the displayed text changes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class EventTimer : MonoBehaviour {

    [SerializeField]
    private float showTimerUnder;
    [SerializeField]
    private bool deferToScreenTimer;

    private Text textComponent;
    private AudioSource alarm;
    private Animator anim;
    void Awake()
    {
        textComponent = GetComponent<Text>();
        textComponent.text = string.Empty;
        alarm = GetComponent<AudioSource>();
        anim = GetComponent<Animator>();
    }

	void Update () {
	    float timeRemaining = GameManager.Singleton.GetScreenTimeRemaining();
	    var isDeferringToScreen = deferToScreenTimer && GameManager.Singleton.activeScreen != null && GameManager.Singleton.activeScreen.GetComponent<Screen>() != null && GameManager.Singleton.activeScreen.GetComponent<Screen>().overrideTimer;
        if (timeRemaining >= 0 && (showTimerUnder <= 0f || timeRemaining < showTimerUnder) && !isDeferringToScreen)
        {
            var oldText = textComponent.text;
            timeRemaining = Mathf.Floor(timeRemaining);
            TimeSpan timeLeft = TimeSpan.FromSeconds(timeRemaining);
            // Minutes appear when the threshold is 60 or more, or, with no threshold, when the
            // screen limit is at least 60. So 75.4 seconds floors to 75 and shows 01:15, otherwise
            // 9.7 shows 09.
            if (showTimerUnder <= 0f && GameManager.Singleton.GetScreenTimeLimit() >= 60f || showTimerUnder >= 60f)
            {
                textComponent.text = string.Format("{0:D2}:{1:D2}", timeLeft.Minutes, timeLeft.Seconds);

            }
            else
            {
                textComponent.text = string.Format("{0:D2}", timeLeft.Seconds);
            }
            if (textComponent.text != oldText && alarm != null)
            {
                alarm.Play();
            }
            if (anim != null)
            {
                anim.SetBool("In", true);
            }
        }
        else
        {
            if (anim != null)
            {
                anim.SetBool("In", false);
            }
        }
	}
}
