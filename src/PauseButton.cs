/*
 * Toggles pause through the game manager on each pointer release. It holds a pressed flag on one
 * animator while the pointer is down, and sets an "In" flag on another animator from the local
 * paused state every frame.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PauseButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
    private bool paused;
    [SerializeField]
    private Animator blockAnim;
    [SerializeField]
    private Animator inAnim;

    public void OnPointerDown(PointerEventData eventData) {
        blockAnim.SetBool("Down", true);
    }

    public void OnPointerUp(PointerEventData eventData) {
        // The toggle depends only on this component's own paused flag, not on any state read from
        // the game manager.
        if (!paused) {
            GameManager.Singleton.Pause();
            paused = true;
        } else {
            GameManager.Singleton.UnPause();
            paused = false;
        }
        blockAnim.SetBool("Down", false);
    }

    public void Update() {
        if (paused) {
            inAnim.SetBool("In", true);
        } else {
            inAnim.SetBool("In", false);
        }
    }
}
