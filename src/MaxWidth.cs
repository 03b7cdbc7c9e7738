/*
 * Sizes a box around a Text label. The box hugs the text's preferred width plus padding. Once that
 * would exceed maxWidth, the width is fixed at maxWidth, best fit is turned on, and the height
 * grows with the text.
 */
using UnityEngine;
using UnityEngine.UI;

public class MaxWidth : MonoBehaviour {
    [SerializeField] private Text target;
    [SerializeField] private float maxWidth;
    [SerializeField] private float verticalPadding;
    [SerializeField] private float horizontalPadding;
    
    private int defaultFontSize;
    private float defaultHeight;
    private RectTransform rTransform;

    void Awake() {
        defaultFontSize = target.fontSize;
        rTransform = transform as RectTransform;
        defaultHeight = rTransform.sizeDelta.y;
    }

    /// <summary>
    /// Best fit and font size are reset every frame before measuring, so preferredWidth reflects
    /// the text at its original size rather than a previously shrunk one.
    /// </summary>
    void Update() {
        target.resizeTextForBestFit = false;
        target.fontSize = defaultFontSize;
        // Example: maxWidth 500 and horizontalPadding 20 leave 460 for text. A preferred width of
        // 400 then gives a box 440 wide at the default height.
        if (target.preferredWidth > maxWidth - 2 * horizontalPadding) {
            target.resizeTextForBestFit = true;
            rTransform.sizeDelta = new Vector2() {
                x = maxWidth,
                y = target.preferredHeight + 2f * verticalPadding
            };
        } else {
            rTransform.sizeDelta = new Vector2() {
                x = target.preferredWidth + 2f * horizontalPadding,
                y = defaultHeight
            };
        }
        
    }
}
