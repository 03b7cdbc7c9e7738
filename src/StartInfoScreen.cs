/*
 * After base setup, shows the event reference and, unless role selection is Off, the roles
 * reference. UpdateText sets the heading and the localized info text with its placeholders filled.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartInfoScreen : Screen
{
    [SerializeField] private Text infoText;

    public override void Init()
    {
        base.Init();

        GameManager.Singleton.eventReference.SetIn(true, false);
        GameManager.Singleton.rolesReference.SetIn(GameManager.Singleton.roleSelection != RoleSelection.Off, false);
    }

    protected override void UpdateText()
    {
        base.UpdateText();

        GameManager.Singleton.eventHeadingText.text = Localizer.Singleton.GetString("StartInfoTitle");
        infoText.text = Localizer.Singleton.GetString("StartInfoText");
        infoText.text = TextUtils.ReplacePlaceholders(infoText.text, false);
    }
}
