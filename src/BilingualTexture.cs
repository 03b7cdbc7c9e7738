/*
 * Sets the main texture of the assigned MeshRenderer's material to the English or Arabic texture,
 * shortly after enable and on each GameManagerRTL language change; without a renderer it does
 * nothing.
 */
using ArabicSupport;
using UnityEngine;
using UnityEngine.UI;

public class BilingualTexture : MonoBehaviour {

    [Header("Lingual Textures")]
    public Texture englishSprite;
    public Texture arabicSprite;
    public MeshRenderer screenMesh;
    
    void Start () {
      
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
        if (screenMesh == null)
        {
            return;
        }
        if (GameManagerRTL.instance.isEnglish)
        {
           screenMesh.material.mainTexture = englishSprite;
        }
        else
        {
            screenMesh.material.mainTexture = arabicSprite;
        }
    }
}
