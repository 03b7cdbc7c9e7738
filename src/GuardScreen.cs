/*
 * Shows or hides an optional back button on Init according to backButtonEnabled; GoBack returns to
 * GameManager's last screen.
 */
using UnityEngine;

public class GuardScreen : Screen
{
    [SerializeField]
    private GameObject backButton;
    public bool backButtonEnabled = true;

    public override void Init()
    {
        base.Init();

        if(backButton)
        {
            backButton.SetActive(backButtonEnabled);
        }
    }

    public void GoBack()
    {
        GameManager.Singleton.OpenLastScreen();
    }
}
