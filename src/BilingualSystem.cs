/*
 * Switches an Image's sprite or a Text's content between English and Arabic versions, once shortly
 * after each enable and again on every GameManagerRTL language change. Start decides whether the
 * object is an image by checking for an Image component. For Arabic text it shapes the string with
 * ArabicFixer, and it can also swap the font to built-in Arial, apply the Arabic size and
 * right-align.
 */
using ArabicSupport;
using UnityEngine;
using UnityEngine.UI;

public class BilingualSystem : MonoBehaviour {

    [Header("Lingual Sprites")]
    public Sprite englishSprite;
    public Sprite arabicSprite;

    public string englishText;
    public string arabiText;
    [Header("Leave Zero if same as English")]
    public int arabicFontSize;
    private bool isCurrentlyEnglish;
 
    private bool isImage;
    private Image imgComponent;
    private Text txtComponent;
    public bool shouldChangeToAerial;
    public bool shouldChangeAlignment;
    
    void Start () {
	    
	    if (GetComponent<Image>() != null)
	    {
	        isImage = true;
	        imgComponent = GetComponent<Image>();
	    }
	    else
	    {
	        isImage = false;
	        txtComponent = GetComponent<Text>();
	        // A zero size means the text's own size is reused, captured here before any swap.
	        if (arabicFontSize == 0)
	        {
	            arabicFontSize = txtComponent.fontSize;
	        }
	     

	    }

	}

    void OnEnable()
    {
        Invoke("SwapLanguage",0.001f);
        GameManagerRTL.OnLanguageChanged += SwapLanguage;
    }

    void OnDisable()
    {
        GameManagerRTL.OnLanguageChanged -= SwapLanguage;
    }

    public void SwapLanguage()
    {
        // Start assigns only one of these two, so this condition holds on every call and Start
        // runs again each time.
        if (imgComponent == null || txtComponent == null)
        {
            Start();
        }
        if (GameManagerRTL.instance.isEnglish)
        {
            if (isImage)
            {
                imgComponent.sprite = englishSprite;
            }
            else
            {
                // The English branch sets only the text, so any font, size or alignment applied by
                // an Arabic swap remains.
                txtComponent.text = englishText;
            }
        }
        else
        {
            if (isImage)
            {
                imgComponent.sprite = arabicSprite;

            }
            else
            {
                txtComponent.text = ArabicFixer.Fix(arabiText, true, true);
                if (shouldChangeToAerial)
                {
                    txtComponent.font = Resources.GetBuiltinResource<Font>("Arial.ttf");
                }
                txtComponent.fontSize = arabicFontSize;
            if (shouldChangeAlignment)
                {
                txtComponent.alignment = TextAnchor.MiddleRight;
                }
              
            }
        }
    }
}
