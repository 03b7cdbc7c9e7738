/*
 * Lets the active player defect to the other faction or stay. Init picks an instruction key from
 * the player's Loyal status and faction, and Loyal players get an image instead of the buttons.
 * Init then preselects one button at random. UpdateText fills the instructions and both button
 * labels from the event data. On continue, a defect choice by a non-Loyal player swaps the faction
 * and adds a defector status, and a Red defector also gets an extra win condition tied to votes
 * from Red players.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Defect : Event
{
    [SerializeField]
    private GameObject defectButton;
    [SerializeField]
    private GameObject stayButton;
    [SerializeField]
    private GameObject thebuttons;
    [SerializeField]
    private GameObject Image;
    [SerializeField]
    private Material selectedBlockMaterial;
    [SerializeField]
    private Material selectedTextMaterial;
    [SerializeField]
    private Material unselectedBlockMaterial;
    [SerializeField]
    private Material unselectedTextMaterial;

    private bool defect;
    private string instructionKey;

    List<GameObject> buttons = new List<GameObject>();

    public override void Init()
    {
        // Loyal is checked first, so a Loyal player gets the loyalist text whatever their faction.
        if (GameManager.Singleton.activePlayer.HasStatusEffect("Loyal"))
        {
            instructionKey = "InstructionsLoyalist";
            thebuttons.SetActive(false);
            Image.SetActive(true);
        }
        else if (GameManager.Singleton.activePlayer.playerFaction == Faction.Red)
        {
            instructionKey = "InstructionsRED";
        }
        else
        {
            instructionKey = "InstructionsBLUE";
        }

        buttons.Add(defectButton);
        buttons.Add(stayButton);

        defectButton.GetComponentInChildren<Button>().onClick.AddListener(() => SelectButton(defectButton));
        stayButton.GetComponentInChildren<Button>().onClick.AddListener(() => SelectButton(stayButton));

        // Each option has roughly even odds of being preselected. Unlike other choice screens,
        // this one leaves the button order as it is.
        if (Random.value > 0.5f)
        {
            SelectButton(defectButton);
            defect = true;
        }
        else
        {
            SelectButton(stayButton);
            defect = false;
        }

        LayoutRebuilder.ForceRebuildLayoutImmediate(defectButton.transform.parent as RectTransform);

        base.Init();
    }

    /// <summary>
    /// Relies on instructionKey having been set in Init.
    /// </summary>
    protected override void UpdateText()
    {
        instructions = eventData[instructionKey].AsString;
        defectButton.GetComponentInChildren<Text>().text = eventData["DefectButton"].AsString;
        stayButton.GetComponentInChildren<Text>().text = eventData["StayButton"].AsString;
        base.UpdateText();
    }

    private void SelectButton(GameObject selectedButton)
    {
        foreach (GameObject button in buttons)
        {
            button.transform.Find("Block").GetComponent<Image>().material = unselectedBlockMaterial;
            button.GetComponentInChildren<Text>().material = unselectedTextMaterial;
        }

        selectedButton.transform.Find("Block").GetComponent<Image>().material = selectedBlockMaterial;
        selectedButton.GetComponentInChildren<Text>().material = selectedTextMaterial;

        defect = selectedButton == defectButton;
    }

    public override void Continue()
    {
        // The Loyal check is repeated because the random preselection can leave defect true even
        // when the buttons are hidden.
        if (defect && !GameManager.Singleton.activePlayer.HasStatusEffect("Loyal"))
        {
            if (GameManager.Singleton.activePlayer.playerFaction == Faction.Red)
            {
                GameManager.Singleton.activePlayer.AddStatusEffect("RedDefector");
                GameManager.Singleton.activePlayer.SetFaction(Faction.Blue);
                GameManager.Singleton.activePlayer.AddWinCondition(player =>
                {
                    // The condition holds only if no vote against this player comes from a player
                    // who is in the Red faction when it is checked. With no votes at all, All
                    // returns true.
                    return System.Linq.Enumerable.All(GameManager.Singleton.Votes, vote => vote.forPlayer != player || vote.fromPlayer.playerFaction != Faction.Red);
                });
            }
            else
            {
                GameManager.Singleton.activePlayer.AddStatusEffect("BlueDefector");
                GameManager.Singleton.activePlayer.SetFaction(Faction.Red);
            }
        }

        base.Continue();
    }
}
