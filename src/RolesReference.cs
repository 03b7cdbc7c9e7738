/*
 * Shows the roles in play as a read-only list. On each GameSeeded event it clears the old entries,
 * hides itself when role selection is Off, and otherwise builds one entry per non-basic role,
 * leaving out banned roles in Custom mode. It then selects the first entry. Selecting a role fills
 * the name, description and icon and moves one shared indicator under that entry.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class RolesReference : MonoBehaviour
{
    [SerializeField]
    private RectTransform rolesLayout;
    [SerializeField]
    private GameObject rolesEntry;
    [Header("Selected Role")]
    [SerializeField]
    private Text selectedRoleName;
    [SerializeField]
    private Text selectedRoleDescription;
    [SerializeField]
    private Image selectedRoleImage;
    [SerializeField]
    private GameObject selectedIndicatorPrefab;

    private PropertyTable selectedRole;
    private GameObject selectedIndicator;

    private void Awake()
    {
        // With no layout assigned, this object's own RectTransform holds the entries.
        if (rolesLayout == null)
        {
            rolesLayout = transform as RectTransform;
        }
        // Created once in Awake and reused across every seeding.
        selectedIndicator = Instantiate(selectedIndicatorPrefab);
        GameManager.Singleton.GameSeeded += () =>
        {
            // The indicator is moved out of the old entries first, so destroying those entries
            // does not destroy it.
            selectedIndicator.transform.SetParent(transform, false);
            foreach (Transform child in rolesLayout)
            {
                // Without a layout of its own, the indicator was just parked inside this one.
                if (child == selectedIndicator.transform) continue;
                Destroy(child.gameObject);
            }
            // Cleared so the first entry built below becomes the selection again.
            selectedRole = null;
            if (GameManager.Singleton.roleSelection == RoleSelection.Off)
            {
                gameObject.SetActive(false);
                return;
            }
            gameObject.SetActive(true);
            // A separate list, so removing banned roles leaves GameManager's RoleData untouched.
            var roles = new System.Collections.Generic.List<PropertyTable>(GameManager.Singleton.RoleData);
            if (GameManager.Singleton.roleSelection == RoleSelection.Custom)
            {
                // ToList collects the banned roles first, because removing from roles while a
                // Where over it is still being enumerated would throw.
                var bannedRoles = roles.Where(role => role["Banned"].AsBool).ToList();
                foreach (var role in bannedRoles)
                {
                    roles.Remove(role);
                }
            }
            foreach (var role in roles)
            {
                // Basic roles never get an entry, whatever the mode.
                if (role["Basic"].AsBool) continue;
                var newEntry = Instantiate(rolesEntry);
                newEntry.transform.SetParent(rolesLayout, false);
                newEntry.GetComponent<SetMenuButton>().SetItemData(role.ID, SetMenuButton.ItemType.Role);
                var closureRoleData = role;
                newEntry.GetComponentInChildren<Button>().onClick.AddListener(() =>
                {
                    SelectRole(closureRoleData);
                    selectedIndicator.transform.SetParent(newEntry.transform, false);
                });
                if (selectedRole == null)
                {
                    SelectRole(role);
                    selectedIndicator.transform.SetParent(newEntry.transform, false);
                }
            }
        };
        // Refreshes only the localized text; nothing happens when no role is selected.
        Localizer.Singleton.OnLanguageChanged += () =>
        {
            if (selectedRole != null)
            {
                SelectRole(selectedRole);
            }
        };
    }

    public void SelectRole(PropertyTable role)
    {
        selectedRole = role;
        selectedRoleName.text = role["Name"].AsString;
        selectedRoleDescription.text = TextUtils.ReplacePlaceholders(selectedRole["Special"].AsString, false);
        var spriteImage = Resources.Load<Sprite>("StatusIcons/" + selectedRole.ID);
        if (spriteImage != null)
        {
            selectedRoleImage.sprite = spriteImage;
        }
    }
}
