/*
 * Shows the active player his role. Blue players get the human panel. Others get the infected
 * panel listing fellow reds from GetRandomizedPlayerList. Init builds that list and positions the
 * layout blocks by whether the role table has a Special entry and how many names were listed.
 * UpdateText, which also reruns on language changes, writes the red-count message, role lines and
 * instructions. Continue hands off to the next player's guard screen while PopNewActivePlayer
 * reports one, and otherwise to the event start screen.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class RoleScreen : Screen
{
    public GameObject roleGuardScreen;
    public GameObject eventStartScreen;

    public GameObject humanUI;
    public GameObject infectedUI;

    public RectTransform infectedList;
    public GameObject infectedPlayerPrefab;
    public Text otherInfectedText;

    public Text[] instructionTexts;
    public Text[] roleTexts;

    public RectTransform redAgencyInfo;
    public RectTransform blueAgencyInfo;

    public RectTransform otherRedsInfo;
    public RectTransform otherRedsBlock;

    public RectTransform redImage;
    public RectTransform blueImage;

    /// <summary>
    /// Number of names added to infectedList in Init. It drives both the layout choice and the
    /// count message. It stays 0 for Blue players.
    /// </summary>
    private int listCount;

    private bool tripleAgent;

    public override void Init()
    {
        Player player = GameManager.Singleton.activePlayer;
        var isHuman = player.playerFaction == Faction.Blue;

        humanUI.SetActive(isHuman);
        infectedUI.SetActive(!isHuman);

        if (!isHuman)
        {
            Player[] players = GameManager.Singleton.GetRandomizedPlayerList();

            listCount = 0;
            for(int j = 0; j < players.Length; ++j)
            {
                if (players[j] == player) // Do not add your self
                    continue;

                // Add red players
                if (players[j].playerFaction == Faction.Red && !players[j].HasStatusEffect("FakeBlue") ||
                    players[j].HasStatusEffect("FakeRed"))
                {
                    var infectedPlayer = Instantiate(infectedPlayerPrefab);
                    infectedPlayer.GetComponentInChildren<Text>().text = players[j].playerName;
                    infectedPlayer.transform.SetParent(infectedList);
                    infectedPlayer.transform.localScale = Vector3.one;
                    ++listCount;

                    // Under imperfect information the loop stops after the first listed name, so
                    // at most one appears.
                    if (GameManager.Singleton.imperfectVirusInformation)
                        break;
                }
            }
        }

        var roleData = GameManager.Singleton.GetActivePlayerRoleData();
        // Every pass sets the same positions from roleData and listCount alone; only the SetActive
        // call differs per text. An empty roleTexts leaves the prefab layout unchanged.
        for (int i = 0; i < roleTexts.Length; ++i)
        {
            // For additional information like the Protocol
            if (roleData.Contains("Special"))
            {
                // A Special role with fewer than two listed names gets a tighter red layout. With
                // two or more names, the prefab positions are kept.
                if (listCount < 2)
                {
                    redAgencyInfo.anchoredPosition = new Vector2(0.0f, -75f);
                    otherRedsInfo.anchoredPosition = new Vector2(0.0f, -786f);
                    otherRedsBlock.anchoredPosition = new Vector2(0.0f, -211f);

                    redImage.anchoredPosition = new Vector2(0.0f, 720.5f);
                }
            }
            else
            {
                // Without Special, each role line's parent is hidden and the base layout applied,
                // then the short-list case overrides the red positions again.
                roleTexts[i].transform.parent.gameObject.SetActive(false);
                redAgencyInfo.anchoredPosition = new Vector2(0.0f, -156f);
                otherRedsInfo.anchoredPosition = new Vector2(0.0f, -686f);
                otherRedsBlock.anchoredPosition = new Vector2(0.0f, -84f);

                blueAgencyInfo.anchoredPosition = new Vector2(0.0f, -22f);
                blueImage.anchoredPosition = new Vector2(0.0f, 560f);

                redImage.anchoredPosition = new Vector2(0.0f, 720.5f);
                redImage.sizeDelta = new Vector2(500, 500);

                if (listCount < 2)
                {
                    redAgencyInfo.anchoredPosition = new Vector2(0.0f, -190f);

                    otherRedsInfo.anchoredPosition = new Vector2(0.0f, -769f);
                    otherRedsBlock.anchoredPosition = new Vector2(0.0f, -161f);

                    redImage.anchoredPosition = new Vector2(0.0f, 735.7f);
                    redImage.sizeDelta = new Vector2(500, 500);
                }
            }
        }

        base.Init();
    }

    protected override void UpdateText()
    {
        base.UpdateText();

        if (GameManager.Singleton.activePlayer.playerFaction != Faction.Blue)
        {
            int redCount = GameManager.Singleton.GetRedCount();

            // Only red counts of 2 and 3 set a base message. The suffixes below are appended to
            // whatever text is already there.
            if (redCount == 2)
            {
                otherInfectedText.text = Localizer.Singleton.GetString("RoleScreenRedCount1");
            }
            else if (redCount == 3)
            {
                otherInfectedText.text = Localizer.Singleton.GetString("RoleScreenRedCount2");
            }

            if (listCount == 0)
            {
                otherInfectedText.text += " " + Localizer.Singleton.GetString("RoleScreenEmpty");
            }
            else if (listCount > redCount - 1)
            {
                otherInfectedText.text += " " + Localizer.Singleton.GetString("RoleScreenMore");
            }
            else if (listCount < redCount - 1)
            {
                otherInfectedText.text += " " + Localizer.Singleton.GetString("RoleScreenFewer");
            }
        }

        var roleData = GameManager.Singleton.GetActivePlayerRoleData();
        for (int i = 0; i < roleTexts.Length; ++i)
        {
            // For additional information like the Protocol
            if (roleData.Contains("Special"))
            {
                // Each role line reads as the uppercased role name, a colon, and the Special text.
                roleTexts[i].text = roleData["Name"].AsString.ToUpper() + ": " + roleData["Special"].AsString;
            }
        }

        if(roleData.Contains("Instructions"))
        {
            for(int i = 0; i < instructionTexts.Length; ++i)
            {
                instructionTexts[i].text = roleData["Instructions"].AsString;
            }
        }
    }

    public override void Continue()
    {
        // PopNewActivePlayer both advances the active player and reports whether one remained, so
        // this must run before base.Continue opens the chosen screen.
        var hasNextPlayer = GameManager.Singleton.PopNewActivePlayer();
        if (hasNextPlayer)
        {
            nextScreen = roleGuardScreen;
        }
        else
        {
            nextScreen = eventStartScreen;
        }

        base.Continue();   
    }
}
