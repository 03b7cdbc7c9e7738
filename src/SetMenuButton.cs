/*
 * Binds a menu button to one event or role ID. It sets the localized name on every child
 * TextMeshProUGUI and the matching sprite on every child Image, and fades the images when
 * GameManager reports the item disabled. The name refreshes on language change until the object is
 * destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetMenuButton : MonoBehaviour
{
    public enum ItemType { Event, Role }

    private ItemType type;
    [SerializeField]
    private float bannedAlpha;
    private string itemID;
    public bool alwaysEnabled;
    public string overrideNameKey;

    public void SetItemData(string newItemID, ItemType newItemType = ItemType.Event)
    {
        itemID = newItemID;
        type = newItemType;
        UpdateName();
        // Each call adds another subscription; OnDestroy removes one.
        Localizer.Singleton.OnLanguageChanged += UpdateName;
        // Events load from "EventImages/<ID>" and roles from "StatusIcons/<ID>"; a missing sprite
        // leaves the images unchanged.
        var spriteImage = type == ItemType.Event ? Resources.Load<Sprite>("EventImages/" + itemID) : Resources.Load<Sprite>("StatusIcons/" + itemID);
        if (spriteImage != null)
        {
            var images = GetComponentsInChildren<Image>();
            foreach (var image in images)
            {
                image.sprite = spriteImage;
            }
        }
        SetEnabled(alwaysEnabled || (type == ItemType.Event ? GameManager.Singleton.IsEventEnabled(itemID) : GameManager.Singleton.IsRoleEnabled(itemID)));
    }

    private void UpdateName()
    {
        // Without an override, role "X" reads the key "RoleName-X" and event "X" reads
        // "EventName-X".
        var nameKey = overrideNameKey != string.Empty ? overrideNameKey : string.Format("{0}Name-{1}", type.ToString(), itemID);
        var itemName = Localizer.Singleton.GetString(nameKey);
        var texts = GetComponentsInChildren<TMPro.TextMeshProUGUI>();
        foreach (var text in texts)
        {
            text.text = itemName;
        }
    }

    /// <summary>
    /// Polling every frame lets bans made elsewhere show at once; alwaysEnabled buttons keep their
    /// alpha from SetItemData.
    /// </summary>
    private void Update()
    {
        if (alwaysEnabled) return;
        SetEnabled(type == ItemType.Event ? GameManager.Singleton.IsEventEnabled(itemID) : GameManager.Singleton.IsRoleEnabled(itemID));
    }

    private void SetEnabled(bool isEnabled)
    {
        var images = GetComponentsInChildren<Image>();
        foreach (var image in images)
        {
            // Only alpha changes: 1 when enabled, bannedAlpha otherwise.
            image.color = new Color(image.color.r, image.color.g, image.color.b, isEnabled ? 1f : bannedAlpha);
        }
    }

    private void OnDestroy()
    {
        Localizer.Singleton.OnLanguageChanged -= UpdateName;
    }
}
