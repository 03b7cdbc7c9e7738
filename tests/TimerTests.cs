using UnityEngine;
using Xunit;

// The screen timers (job 18) rest on TimerManager counting scaled time as frames pass.
public class TimerTests
{
	[Fact]
	public void TimerFiresAfterItsLengthAndFreezesWhilePaused()
	{
		PlayerLoop.Reset();
		var timers = new GameObject("TimerManager").AddComponent<TimerManager>();
		int fired = 0;
		timers.AddTimer(1f, () => fired++);

		for (int i = 0; i < 3; i++)
			PlayerLoop.RunFrame(0.25f);
		Assert.Equal(0, fired);

		Time.timeScale = 0;
		for (int i = 0; i < 20; i++)
			PlayerLoop.RunFrame(0.25f);
		Assert.Equal(0, fired);

		Time.timeScale = 1;
		PlayerLoop.RunFrame(0.25f);
		Assert.Equal(0, fired);
		PlayerLoop.RunFrame(0.25f);
		Assert.Equal(1, fired);
	}
}
