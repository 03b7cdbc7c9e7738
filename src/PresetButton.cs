/*
 * Holds the materials for a preset button's background, foreground and label, and switches all
 * three together between the selected and unselected looks.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PresetButton : MonoBehaviour {
    public Image buttonBackground;
    public Material unselectedBackgroundMaterial;
    public Material selectedBackgroundMaterial;
    public Image buttonForeground;
    public Material unselectedForegroundMaterial;
    public Material selectedForegroundMaterial;
    public TextMeshProUGUI buttonText;
    public Material unselectedTextMaterial;
    public Material selectedTextMaterial;

    private bool selected;

    
    public void SetSelected(bool newSelected) {
        // Calls with the current state return early. Because selected starts false,
        // SetSelected(false) on a fresh button keeps whatever materials it started with.
        if (newSelected == selected) {
            return;
        }
        selected = newSelected;
        buttonBackground.material = selected ? selectedBackgroundMaterial : unselectedBackgroundMaterial;
        buttonForeground.material = selected ? selectedForegroundMaterial : unselectedForegroundMaterial;
        buttonText.fontMaterial = selected ? selectedTextMaterial : unselectedTextMaterial;
    }
}
