/*
 * Shows one instantiated text entry per player under this object while visible. Update rebuilds
 * the whole list when the player count differs from the entry count, and otherwise refreshes the
 * text in place. UpdateEntry is the hook that subclasses override to change what each entry shows.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DebugPlayerList : MonoBehaviour {

    public bool defaultOn;
    public GameObject entryPrefab;

    private Player[] players;
    private List<GameObject> listEntries = new List<GameObject>();

    private bool isVisible;

	// Use this for initialization
	void Start ()
	{

	    if (defaultOn)
	    {
	        ShowList();
	    }
	}
	
	// Update is called once per frame
	void Update () {
		if (isVisible)
        {
            if (GameManager.Singleton.GetPlayers().Length != listEntries.Count)
            {
                HideList();
                ShowList();
            }
            else
            {
                UpdateList();
            }
        }

	}

    void UpdateList()
    {
        players = GameManager.Singleton.GetPlayers();
        // Entries pair with players by array index; the count check in Update keeps both lengths
        // equal here.
        for (int i = 0; i < players.Length; i++)
        {
            UpdateEntry(listEntries[i], players[i]);
        }
    }

    protected virtual void UpdateEntry(GameObject entry, Player player)
    {
        entry.GetComponent<Text>().text = player.playerName;
    }

    public void ToggleList()
    {
        if (!isVisible)
        {
            ShowList();
        }
        else
        {
            HideList();
        }
    }

    void ShowList()
    {
        players = GameManager.Singleton.GetPlayers();
        for (int i = 0; i < players.Length; i++)
        {
            GameObject entry = Instantiate(entryPrefab);
            entry.transform.SetParent(transform);
            // SetParent keeps world scale by default, so local scale is reset to one to match the
            // list.
            entry.transform.localScale = Vector3.one;
            
            
            listEntries.Add(entry);
        }
        UpdateList();
        isVisible = true;
    }

    void HideList()
    {
        foreach (GameObject entry in listEntries)
        {
            Destroy(entry);
        }
        listEntries = new List<GameObject>();
        isVisible = false;
    }
}
