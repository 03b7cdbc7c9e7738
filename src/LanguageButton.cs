/*
 * Highlights a language button by polling each frame whether the localizer's current language
 * index equals this button's index, and swapping the graphic's material to match.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageButton : MonoBehaviour {
    private MaskableGraphic graphic;
    [SerializeField]
    private Material selectedMaterial;
    [SerializeField]
    private Material unselectedMaterial;
    public int index;

    private void Start() {
        graphic = GetComponent<MaskableGraphic>();
    }

    private void Update() {
        if (Localizer.Singleton.CurrentLanguageIndex == index) {
            // Materials are assigned only when they differ from the current one.
            if (graphic.material != selectedMaterial) {
                graphic.material = selectedMaterial;
            }
        }

        if (Localizer.Singleton.CurrentLanguageIndex != index) {
            if (graphic.material != unselectedMaterial) {
                graphic.material = unselectedMaterial;
            }
        }
    }
}
