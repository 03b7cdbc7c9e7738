/*
 * Each Toggle call switches the label between the text it had on Awake and the serialized
 * alternate text, beginning with the alternate.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class TextToggler : MonoBehaviour
{
    private Text toggleText;
    [SerializeField]
    private string altText;
    private string defText;

    private bool defSet = true;

    private void Awake()
    {
        toggleText = GetComponent<Text>();
        defText = toggleText.text;
    }

    public void Toggle()
    {
        if (defSet)
        {
            toggleText.text = altText;
        }
        else
        {
            toggleText.text = defText;
        }
        defSet = !defSet;
    }
}
