using UnityEngine;

public class EventStartScreen : Screen
{
	public override void Init()
	{
        // The event queue is built before base.Init so the screens that follow can read it.
        GameManager.Singleton.InitializeEventQueue();
        base.Init();
	}

	public override void Continue()
	{
		// A negative time fades out over the fader's defaultFadeTime.
		GameManager.Singleton.musicFader.FadeOut(-1f);

		base.Continue();
	}
}
