/*
 * Both buttons mark the review prompt as dismissed, save the stats and call SetUpState(true) on
 * the child PullTab. The review button also opens a store page chosen by the runtime platform,
 * with a website as the fallback for any other platform.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReviewPopup : MonoBehaviour
{
    [SerializeField]
    private Button reviewButton;
    [SerializeField]
    private Button dismissButton;

    private void Start()
    {
        // Looked up once here, then captured by both listeners.
        var tab = GetComponentInChildren<PullTab>();
        reviewButton.onClick.AddListener(() =>
        {
            SaveData.Singleton.stats.reviewDismissed = true;
            SaveData.Singleton.SaveStats();
            tab.SetUpState(true);
            // The platform check chooses which page opens; dismissing and saving have already
            // happened in every branch.
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                Application.OpenURL("https://itunes.apple.com/us/app/game/id0000000000");
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.game");
            }
            else
            {
                Application.OpenURL("www.game.example");
            }
        });
        dismissButton.onClick.AddListener(() =>
        {
            SaveData.Singleton.stats.reviewDismissed = true;
            SaveData.Singleton.SaveStats();
            tab.SetUpState(true);
        });
    }
}
