/*
 * Opens a web address from a UI or script call, preferring a platform-specific address on Android
 * or iOS when one is set.
 */
using UnityEngine;

public class OpenURL : MonoBehaviour
{
    public string url;
    public string androidUrl;
    public string iosUrl;

    public void Open(string url)
    {
        Application.OpenURL(url);
    }

    public void Open()
    {
        string urlToUse = url;
        // An empty platform address falls back to the shared url field.
        if (!string.IsNullOrEmpty(androidUrl) && Application.platform == RuntimePlatform.Android)
        {
            urlToUse = androidUrl;
        }
        else if (!string.IsNullOrEmpty(iosUrl) && Application.platform == RuntimePlatform.IPhonePlayer)
        {
            urlToUse = iosUrl;
        }

        Open(urlToUse);
    }
}
