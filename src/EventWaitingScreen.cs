/*
 * Shows a waiting screen between events. If no players are left in the queue, it jumps straight to
 * the vote start screen. Otherwise it sets continueTime to GetChargeTime seconds from now and
 * plays a delayed wait sound. That sound follows GameManager's pause events, whose handlers are
 * removed when the object is destroyed.
 */
using UnityEngine;

public class EventWaitingScreen : Screen 
{
	[SerializeField]
	GameObject voteStartScreen;
	[SerializeField]
	float audioDelay;
	[SerializeField]
	AudioClip continueSound;

	AudioSource source;

	float timer = 55;

    public override void Init()
	{	
        base.Init();

		// The early return skips the subscriptions; removing a delegate that was never added in
		// OnDestroy does nothing.
		if(GameManager.Singleton.PlayersLeftInQueue() == 0)
		{
			nextScreen = voteStartScreen;
			Continue();
			return;
		}
		continueTime = Time.time + GameManager.Singleton.GetChargeTime();

		source = GetComponent<AudioSource>();

		if(source != null)
		{
			source.PlayDelayed(audioDelay);
		}

		GameManager.Singleton.OnPaused += PauseWaitSound;
        GameManager.Singleton.OnUnPaused += UnPauseWaitSound;
    }

    protected override void UpdateText()
    {
        base.UpdateText();
        GameManager.Singleton.eventHeadingText.text = Localizer.Singleton.GetString("EventWaitingTitle");
    }

    public override void Continue()
	{
		// The continue sound plays only when an AudioSource is present.
		if(source != null)
		{
			source.Stop();
            GameManager.Singleton.audioPlayer.PlayOneShot(continueSound);
        }
		base.Continue();
	}

	public void PauseWaitSound()
	{
		if(source != null)
		{
			source.Pause();
		}
	}

	public void UnPauseWaitSound()
	{
		if(source != null) 
		{
			source.UnPause();
		}
	}

	private void OnDestroy()
    {
        GameManager.Singleton.OnPaused -= PauseWaitSound;
        GameManager.Singleton.OnUnPaused -= UnPauseWaitSound;
    }

}
