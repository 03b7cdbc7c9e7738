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

    public delegate void LanguageAction();
    public static event LanguageAction OnLanguageChanged;

   

}
