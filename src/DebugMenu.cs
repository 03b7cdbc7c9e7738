/*
 * Toggles the debug panel's active state each time the DebugMenu input button is pressed.
 */
using UnityEngine;

public class DebugMenu : MonoBehaviour
{
    [SerializeField] private GameObject menuPanel;
	void Update ()
	{
	    if (!menuPanel.activeSelf && Input.GetButtonDown("DebugMenu"))
	    {
	        menuPanel.SetActive(true);
	    }
        else if (menuPanel.activeSelf && Input.GetButtonDown("DebugMenu"))
        {
            menuPanel.SetActive(false);
        }
	}
}
