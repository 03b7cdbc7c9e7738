/*
 * Builds the role-settings menu. Start creates one entry per non-basic role from
 * GameManager.Singleton.RoleData and selects the first entry. Update refreshes the ban button and
 * the selected role's image every frame from the current role-selection mode and ownership of
 * "Pack01". The Off, Balanced and Custom buttons push the mode to GameManager and highlight
 * themselves, and language changes redo the selection and mode texts.
 */
using UnityEngine;
using UnityEngine.UI;

public class RolesMenu : MonoBehaviour
{
    [SerializeField]
    private GameObject buyDescription;
    [Header("Roles")]
    [SerializeField]
    private Text roleSelectionDescription;
    [SerializeField]
    private RectTransform rolesLayout;
    [SerializeField]
    private GameObject roleEntry;
    [Header("Selected Role")]
    [SerializeField]
    private Text selectedRoleName;
    [SerializeField]
    private Text selectedRoleDescription;
    [SerializeField]
    private Image selectedRoleImage;
    [SerializeField]
    private float bannedRoleAlpha;
    [SerializeField]
    private GameObject banSelectedButton;

    private PropertyTable selectedRole;

    [SerializeField]
    private Material unselectedButtonMaterial;
    [SerializeField]
    private Material unselectedTextMaterial;
    [SerializeField]
    private Material selectedButtonMaterial;
    [SerializeField]
    private Material selectedTextMaterial;
    [SerializeField]
    private Button rolesOffButton;
    [SerializeField]
    private Button rolesBalancedButton;
    [SerializeField]
    private Button rolesCustomButton;
    [SerializeField]
    private GameObject selectionIndicatorPrefab;

    /// <summary>
    /// One shared indicator instance, moved under whichever entry is selected.
    /// </summary>
    private GameObject selectionIndicator;

    private void Start()
    {
        selectionIndicator = Instantiate(selectionIndicatorPrefab);
        var roles = GameManager.Singleton.RoleData;
        foreach (var role in roles)
        {
            // Basic roles get no entry and can never become the selected role here.
            if (role["Basic"].AsBool) continue;
            var newRoleEntry = Instantiate(roleEntry);
            newRoleEntry.transform.SetParent(rolesLayout, false);
            newRoleEntry.GetComponent<SetMenuButton>().SetItemData(role.ID, SetMenuButton.ItemType.Role);
            // Copied into a local so each listener keeps its own role table.
            var closureRoleData = role;
            newRoleEntry.GetComponentInChildren<Button>().onClick.AddListener(() =>
            {
                SelectRole(closureRoleData);
                selectionIndicator.transform.SetParent(newRoleEntry.transform, false);
            });
            // Only the first non-basic role reaches this branch, since SelectRole sets
            // selectedRole.
            if (selectedRole == null)
            {
                SelectRole(role);
                selectionIndicator.transform.SetParent(newRoleEntry.transform, false);
            }
        }
        // Forces the layout to compute sizes now rather than at the next layout pass.
        LayoutRebuilder.ForceRebuildLayoutImmediate(rolesLayout);
        banSelectedButton.GetComponentInChildren<Button>().onClick.AddListener(ToggleSelectedRoleBan);
        SetRoleSelectionMode(GameManager.Singleton.roleSelection);
        rolesOffButton.onClick.AddListener(() => SetRoleSelectionMode(RoleSelection.Off));
        rolesBalancedButton.onClick.AddListener(() => SetRoleSelectionMode(RoleSelection.Balanced));
        rolesCustomButton.onClick.AddListener(() => SetRoleSelectionMode(RoleSelection.Custom));
        // These handlers re-read localized strings for the current selection and mode.
        Localizer.Singleton.OnLanguageChanged += () => SelectRole(selectedRole);
        Localizer.Singleton.OnLanguageChanged += () => SetRoleSelectionMode(GameManager.Singleton.roleSelection);
    }

    private void Update()
    {
        // Checked every frame, so the ban button and the buy description follow a purchase without
        // reopening the menu.
        var packBought = GameManager.Singleton.HasBoughtPack("Pack01");
        if (selectedRole != null)
        {
            if (packBought && GameManager.Singleton.roleSelection == RoleSelection.Custom)
            {
                banSelectedButton.SetActive(true);
                // The label names the action: a banned role shows the "EventEnable" text, an
                // allowed role shows "EventDisable".
                banSelectedButton.GetComponentInChildren<Text>().text = selectedRole["Banned"].AsBool ?
                    Localizer.Singleton.GetString("EventEnable") :
                    Localizer.Singleton.GetString("EventDisable");
            }
            else
            {
                banSelectedButton.SetActive(false);
            }
            // Keeps RGB and changes only alpha: 1 when GameManager says the role is enabled,
            // otherwise bannedRoleAlpha.
            selectedRoleImage.color = new Color(selectedRoleImage.color.r, selectedRoleImage.color.g, selectedRoleImage.color.b,
                GameManager.Singleton.IsRoleEnabled(selectedRole) ? 1f : bannedRoleAlpha);
        }
        buyDescription.SetActive(!packBought);
    }

    public void SelectRole(PropertyTable role)
    {
        selectedRole = role;
        selectedRoleName.text = role["Name"].AsString;
        // The name is shown as stored; only the description goes through ReplacePlaceholders.
        selectedRoleDescription.text = TextUtils.ReplacePlaceholders(selectedRole["Special"].AsString, false);
        // The sprite comes from Resources at "StatusIcons/<ID>"; if none is found, the previous
        // sprite stays.
        var spriteImage = Resources.Load<Sprite>("StatusIcons/" + selectedRole.ID);
        if (spriteImage != null)
        {
            selectedRoleImage.sprite = spriteImage;
        }
    }

    public void ToggleSelectedRoleBan()
    {
        if (selectedRole == null) return;
        // Owners flip "Banned" on the shared role table in place. Anyone else gets the pull tab
        // set up and the buy popup opened.
        if (GameManager.Singleton.HasPurchasedRole(selectedRole))
        {
            selectedRole["Banned"].AsBool = !selectedRole["Banned"].AsBool;
        }
        else
        {
            GetComponentInChildren<PullTab>().SetUpState(true);
            GameManager.Singleton.OpenBuyPopup();
        }
    }

    public void SetRoleSelectionMode(RoleSelection newMode)
    {
        // The mode is stored in GameManager before the buttons are restyled.
        GameManager.Singleton.SetRoleSelectionMode(newMode);
        // All three buttons are reset first, so exactly one stays highlighted afterwards.
        SetButtonSelection(rolesOffButton, false);
        SetButtonSelection(rolesBalancedButton, false);
        SetButtonSelection(rolesCustomButton, false);
        Button selectedButton = null;
        string descriptionKey = string.Empty;
        switch (newMode)
        {
            case RoleSelection.Off:
                selectedButton = rolesOffButton;
                descriptionKey = "RoleSelectionOff";
                break;
            case RoleSelection.Balanced:
                selectedButton = rolesBalancedButton;
                descriptionKey = "RoleSelectionBalanced";
                break;
            case RoleSelection.Custom:
                selectedButton = rolesCustomButton;
                descriptionKey = "RoleSelectionCustom";
                break;
        }
        SetButtonSelection(selectedButton, true);
        roleSelectionDescription.text = Localizer.Singleton.GetString(descriptionKey);
    }

    /// <summary>
    /// GetComponentInChildren takes the first Image and the first Text found, which can be on the
    /// button itself.
    /// </summary>
    private void SetButtonSelection(Button button, bool selected)
    {
        button.GetComponentInChildren<Image>().material = selected ? selectedButtonMaterial : unselectedButtonMaterial;
        button.GetComponentInChildren<Text>().material = selected ? selectedTextMaterial : unselectedTextMaterial;
    }
}
