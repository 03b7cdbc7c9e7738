/*
 * Mutes and unmutes through GameManager on each Toggle call. The label shows the action the next
 * press will take, so it starts as "SoundOff".
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleSound : MonoBehaviour
{
    private Text label;
    /// <summary>
    /// Assumed on at start; this value is not read from GameManager.
    /// </summary>
    private bool soundOn = true;

    private void Start()
    {
        label = GetComponentInChildren<Text>();
        if (label != null)
        {
            label.text = Localizer.Singleton.GetString("SoundOff");
        }
    }

    public void Toggle()
    {
        // The flag flips only after the mute call and the label update.
        if (soundOn)
        {
            GameManager.Singleton.Mute();
            if (label != null)
            {
                label.text = Localizer.Singleton.GetString("SoundOn");
            }
            soundOn = false;
        }
        else
        {
            GameManager.Singleton.UnMute();
            if (label != null)
            {
                label.text = Localizer.Singleton.GetString("SoundOff");
            }
            soundOn = true;
        }
    }
}
