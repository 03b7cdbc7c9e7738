/*
 * Opens the given URL through Unity, for a UI event that passes the address as its argument.
 */
using UnityEngine;

public class URLOpener : MonoBehaviour
{
    public void OpenURL(string url)
    {
        Application.OpenURL(url);
    }
}
