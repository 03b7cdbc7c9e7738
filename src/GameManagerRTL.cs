using UnityEngine;

public class GameManagerRTL : MonoBehaviour
{
    [Header("Public Behaviour Refrences")]
    public static GameManagerRTL instance;
    /// <summary>
    /// Defaults to English. The localization components read this when enabled or started.
    /// </summary>
    public bool isEnglish = true;

    void Awake()
    {
        // The last instance to wake becomes the one everyone reads.
        instance = this;
    }

    void Start()
    {
        Localizer.Singleton.OnLanguageChanged += UpdateLanguage;
        UpdateLanguage();
    }

    // Arabic and other right-to-left languages are told apart by the script of their own name.
    void UpdateLanguage()
    {
        isEnglish = !RTL.Utils.UPersianUtils.IsRtl(Localizer.Singleton.GetString("LanguageName"));
        if (OnLanguageChanged != null)
            OnLanguageChanged();
    }

    public delegate void LanguageAction();
    public static event LanguageAction OnLanguageChanged;

   

}
