/*
 * At start, if the language is not English, rewrites the sibling TextMesh text once through
 * ArabicFixer; later language changes are not applied.
 */
using ArabicSupport;
using UnityEngine;

public class ArabicTextMesh : MonoBehaviour {
    private TextMesh _textMesh;
    
	void Start () {
        _textMesh = GetComponent<TextMesh>();

        if (!GameManagerRTL.instance.isEnglish)
        {
            setArabicLanguage();
        }

	}

    void setArabicLanguage()
    {
        _textMesh.text = ArabicFixer.Fix(_textMesh.text, true, true);
        
       
    }

 
}
