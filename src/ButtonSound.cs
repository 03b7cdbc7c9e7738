/*
 * Plays a click through the game manager's shared audio source, on pointer down or on pointer up
 * when onUp is set. Without a clip of its own, it uses the manager's default button sound.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonSound : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    [SerializeField]
    private AudioClip buttonSound;
    [SerializeField]
    private bool onUp;

    public void OnPointerDown(PointerEventData eventData)
    {
        if (!onUp)
        {
            GameManager.Singleton.audioPlayer.PlayOneShot(buttonSound != null ? buttonSound : GameManager.Singleton.buttonSound);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (onUp)
        {
            GameManager.Singleton.audioPlayer.PlayOneShot(buttonSound != null ? buttonSound : GameManager.Singleton.buttonSound);
        }
    }
}
