/*
 * Fades every MaskableGraphic under this object by storing an alpha function that Update applies
 * each frame, using scaled or unscaled time.
 */
using UnityEngine;
using UnityEngine.UI;

public class MaskableFader : MonoBehaviour
{
	[SerializeField]
	private bool unscaledTime;

	[SerializeField]
	private float maxAlpha = 1.0f;

	private delegate float AlphaDelegate();
	private AlphaDelegate alphaFunction;

	private MaskableGraphic[] graphics;

	public void FadeIn(float time)
	{
		FadeIn(time, -1);
	}

	public void FadeIn(float time, float startTime)
	{
		// A negative start time means now; passing a shared start time lets several faders run in
		// step.
		if (startTime < 0)
		{
			startTime = unscaledTime ? Time.unscaledTime : Time.time;
		}

		// Graphics are gathered at call time, so children added later are not faded.
		graphics = this.GetComponentsInChildren<MaskableGraphic>();

		if (time > 0)
		{
			alphaFunction = delegate
			{
				float currentTime = unscaledTime ? Time.unscaledTime : Time.time;
				float secsIn = currentTime - startTime;

				// Example: time 2 and one second in gives 0.5 × maxAlpha; before startTime the
				// clamp holds it at 0.
				return Mathf.Clamp(secsIn / time, 0.0f, 1.0f) * maxAlpha;
			};
		}
		else
		{
			// A zero or negative time sets full alpha at once and stops Update from changing it.
			alphaFunction = null;
			foreach (var graphic in graphics)
			{
				graphic.color = new Color(graphic.color.r, graphic.color.g, graphic.color.b, maxAlpha);
			}
		}
	}

	public void FadeOut(float time)
	{
		FadeOut(time, -1);
	}

	public void FadeOut(float time, float startTime)
	{
		if (startTime < 0)
		{
			startTime = unscaledTime ? Time.unscaledTime : Time.time;
		}

		graphics = this.GetComponentsInChildren<MaskableGraphic>();

		if (time > 0)
		{
			alphaFunction = delegate
			{
				float currentTime = unscaledTime ? Time.unscaledTime : Time.time;
				float secsIn = currentTime - startTime;

				return (1.0f - Mathf.Clamp(secsIn / time, 0.0f, 1.0f)) * maxAlpha;
			};
		}
		else
		{
			alphaFunction = null;
			foreach (var graphic in graphics)
			{
				graphic.color = new Color(graphic.color.r, graphic.color.g, graphic.color.b, 0);
			}
		}
	}

	private void Update()
	{
		if (alphaFunction != null)
		{
			foreach (var graphic in graphics)
			{
				graphic.color = new Color(graphic.color.r, graphic.color.g, graphic.color.b, alphaFunction());
			}
		}
	}
}
