/*
 * Links a hold button to continuing the screen. Start fills in any unassigned hold button, fill
 * image and parent screen from the hierarchy. Hold progress then drives the image's fill amount,
 * and a completed hold continues the screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class RestartButton : MonoBehaviour
{
    [SerializeField]
    private HoldButton holdButton;
    [SerializeField]
    private Image fillImage;

    [SerializeField]
    private Screen screen;

    private void Start()
    {
        if (holdButton == null)
        {
            holdButton = GetComponentInChildren<HoldButton>();
        }

        if (fillImage == null)
        {
            // Takes the first child image whose type is Filled.
            Image[] images = GetComponentsInChildren<Image>();
            foreach (Image image in images)
            {
                if (image.type == Image.Type.Filled)
                {
                    fillImage = image;
                    break;
                }
            }
        }

        if (screen == null)
        {
            screen = GetComponentInParent<Screen>();
        }

        if (holdButton != null)
        {
            holdButton.OnHoldUpdate += UpdateFill;
            holdButton.OnHoldCompleted += RestartGame;
        }

    }

    public void UpdateFill(float progress)
    {
        fillImage.fillAmount = progress;
    }

    public void RestartGame()
    {
        // Unsubscribing first means a completed hold continues the screen only once.
        holdButton.OnHoldUpdate -= UpdateFill;
        holdButton.OnHoldCompleted -= RestartGame;

        if (screen != null)
        {
            screen.Continue();
        }
    }
}
