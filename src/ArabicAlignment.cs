/*
 * When enabled and the language is not English, sets the sibling Text's alignment to the inspector
 * value after a tiny delay.
 */
using UnityEngine;
using UnityEngine.UI;
using RTL.Components;

public class ArabicAlignment : MonoBehaviour {
    public TextAnchor textAlignment;
    void OnEnable()
    {
        Invoke("setAnchor", 0.001f);
    }

    void setAnchor()
    {

        if (!GameManagerRTL.instance.isEnglish)
        {
            GetComponent<Text>().alignment = textAlignment;
            
        }

    }
}
