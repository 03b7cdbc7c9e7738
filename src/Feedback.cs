/*
 * Opens an external feedback web page through Unity's Application.OpenURL.
 */
using UnityEngine;
using UnityEngine.UI;

public class Feedback : MonoBehaviour {

    public void OpenFeedbackPage() {
        Application.OpenURL("https://www.game-studio.example/feedback");
    }
}
