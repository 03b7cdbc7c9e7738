/*
 * Fades a sibling AudioSource between silence and the volume it had at Awake, running one tracked
 * coroutine at a time. FadeOut and FadeIn fall back to defaultFadeTime when given a negative
 * duration, and they jump straight to the end value when the duration is zero. Starting a fade
 * stops the tracked one, so the latest call wins. A completed fade out also stops playback, and
 * StartOverIfStopped restarts a stopped source at full volume.
 */
using System.Collections;
using UnityEngine;

public class AudioFader : MonoBehaviour
{
    public float defaultFadeTime;

    private float initialVolume;
    private AudioSource source;

    private Coroutine currentFadeRoutine;

    void Awake()
    {
        source = GetComponent<AudioSource>();
        initialVolume = source.volume;
    }

    public void FadeOut(float time = -1)
    {
        if (time < 0f)
        {
            time = defaultFadeTime;
        }
        if (time <= 0)
        {
            StopAllCoroutines();
            source.volume = 0f;
        }
        else
        {
            if (currentFadeRoutine != null)
            {
                StopCoroutine(currentFadeRoutine);
            }
            currentFadeRoutine = StartCoroutine(FadeOutOver(time));
        }
    }

    public void FadeIn(float time = -1)
    {
        if (time < 0f)
        { 
            time = defaultFadeTime;
        }
        if (time <= 0)
        {
            StopAllCoroutines();
            source.volume = initialVolume;
        }
        else
        {
            if (currentFadeRoutine != null)
            {
                StopCoroutine(currentFadeRoutine);
            }
            currentFadeRoutine = StartCoroutine(FadeInOver(time));
        }
    }

    public void StartOverIfStopped()
    {
        if (!source.isPlaying)
        {
            FadeIn(0f);
            source.Play();
        }
        else
        {
            FadeIn();
        }
    }

    IEnumerator FadeOutOver(float seconds)
    {
        // The rate is fixed from the volume at the start, so fading out from 0.8 over 2 seconds
        // drops 0.4 per second whatever the frame rate.
        float rate = source.volume / seconds;
        while (source.volume > 0)
        {
            source.volume -= rate * Time.deltaTime;
            yield return null;
        }
        source.volume = 0f;
        source.Stop();
    }

    IEnumerator FadeInOver(float seconds)
    {
        float rate = initialVolume / seconds;
        while (source.volume < initialVolume)
        {
            source.volume += rate * Time.deltaTime;
            yield return null;
        }
        source.volume = initialVolume;
    }
}
