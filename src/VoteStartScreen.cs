/*
 * Opens the voting phase: Init builds the queue of voting players, moves to the first one able to
 * vote, shows the discussion text with its pull tab, and lists each player's last event as a
 * button that opens it in the event reference. Update starts this screen's audio and closes the
 * tab as the screen timer runs down, and Continue stops the audio, plays the continue sound, hides
 * the text and removes the tab listener that Init added.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class VoteStartScreen : Screen
{
    private int taps = 0;
    [SerializeField]
    private AudioClip continueSound;

    [SerializeField]
    private float startAudioTime;

	private PullTab textTab;
    [SerializeField]
    private float closeTabTime;

	private AudioSource source;
    private bool tabClosed = false;
    /// <summary>
    /// Kept so Continue can remove the same delegate that Init added.
    /// </summary>
    private UnityAction onTabClosed;

    [Header("Player Event List")]
    [SerializeField]
    private RectTransform listParent;
    [SerializeField]
    private GameObject listEntry;
    private int tapsToSkip = 10;

    public override void Init()
    {
        base.Init();

        GameManager.Singleton.InitializePlayerQueue();

        bool hadPlayer = GameManager.Singleton.PopNewActivePlayer();
        while (hadPlayer && !GameManager.Singleton.ActivePlayerCanVote())
        {
            hadPlayer = GameManager.Singleton.PopNewActivePlayer();
        }

        source = GetComponent<AudioSource>();

		GameManager.Singleton.discussionText.SetIn(true);
		textTab = GameManager.Singleton.discussionText.GetComponentInChildren<PullTab>();
		textTab.toggleState = true;
		// A tab closed by hand marks tabClosed, so Update does not close it again.
		onTabClosed = () => tabClosed = true;
		textTab.OnClosed.AddListener(onTabClosed);

        // List of player events to reference
        foreach (Player player in GameManager.Singleton.playerOrder)
        {
            GameObject entry = Instantiate(listEntry);
            entry.transform.SetParent(listParent, false);
            entry.GetComponent<PlayerEventEntry>().SetPlayer(player);

            // Captured per player for the click handler, together with the shared event reference.
            PropertyTable eventData = player.GetLastEvent();
            EventReference eventReference = GameManager.Singleton.eventReference.GetComponentInChildren<EventReference>();

            entry.GetComponentInChildren<Button>().onClick.AddListener(() =>
            {
                GameManager.Singleton.eventReferenceTab.SetUpState(false);
                // Reading Hidden through the PropertyTable indexer adds a missing key as empty,
                // and AsBool on "" is false, so events without the key show their details.
                if (!eventData["Hidden"].AsBool)
                {
                    eventReference.SelectEvent(eventData);
                }
                else
                {
                    eventReference.SelectEvent("Hidden");
                }
            });
        }
    }

    public override void Update()
    {
        base.Update();

        // Plays once the screen time remaining drops to startAudioTime; because the check is on
        // isPlaying, a clip that ends before the screen does starts again.
        if (source != null && !source.isPlaying && GameManager.Singleton.GetScreenTimeRemaining() <= startAudioTime)
        {
            source.Play();
        }

        // Closes the tab once at closeTabTime; tabClosed prevents repeats.
        if (!tabClosed && GameManager.Singleton.GetScreenTimeRemaining() <= closeTabTime)
        {
            textTab.SetUpState(true);
            tabClosed = true;
        }

    }

    public override void Continue()
    {
        if (source != null && source.isPlaying)
        {
            source.Stop();
        }

        if (continueSound != null)
        {
            GameManager.Singleton.audioPlayer.PlayOneShot(continueSound);
        }

		GameManager.Singleton.discussionText.SetIn(false);
        textTab.SetUpState(true);
        // Detaches the listener added in Init, so repeated visits do not stack listeners.
        textTab.OnClosed.RemoveListener(onTabClosed);

        base.Continue();
    }
}
