/*
 * Offers the active player a vote button and a shield button, one preselected at random and moved
 * to the front of the layout. Clicks move the selected materials to the clicked button and keep
 * the shield flag matched to it. On continue the flag decides the outcome: the active player is
 * protected from votes, or receives a vote with a null voter.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lets the active player either shield themselves from votes or take one vote against themselves.
/// </summary>
public class ChooseVoteShield : Event
{
    [SerializeField]
    private GameObject voteButton;
    [SerializeField]
    private GameObject shieldButton;

    [SerializeField]
    private Material selectedBlockMaterial;
    [SerializeField]
    private Material selectedTextMaterial;
    [SerializeField]
    private Material unselectedBlockMaterial;
    [SerializeField]
    private Material unselectedTextMaterial;

    private bool shield;

    List<GameObject> buttons = new List<GameObject>();

    public override void Init()
    {
        buttons.Add(voteButton);
        buttons.Add(shieldButton);

        voteButton.GetComponentInChildren<Button>().onClick.AddListener(() => SelectButton(voteButton));
        shieldButton.GetComponentInChildren<Button>().onClick.AddListener(() => SelectButton(shieldButton));

        // Random.value lies in [0, 1], so each default has roughly even odds. The preselected
        // button becomes the first sibling so it is listed first.
        if (Random.value > 0.5f)
        {
            voteButton.transform.SetAsFirstSibling();
            SelectButton(voteButton);
            shield = false;
        }
        else
        {
            shieldButton.transform.SetAsFirstSibling();
            SelectButton(shieldButton);
            shield = true;
        }

        // Rebuilds the parent layout at once so the sibling reorder is applied before base.Init
        // runs.
        LayoutRebuilder.ForceRebuildLayoutImmediate(voteButton.transform.parent as RectTransform);

        base.Init();
    }

    /// <summary>
    /// Resets every button to the unselected materials and then highlights the given one, so
    /// exactly one button looks selected.
    /// </summary>
    private void SelectButton(GameObject selectedButton)
    {
        foreach (GameObject button in buttons)
        {
            button.transform.Find("Block").GetComponent<Image>().material = unselectedBlockMaterial;
            button.GetComponentInChildren<Text>().material = unselectedTextMaterial;
        }

        selectedButton.transform.Find("Block").GetComponent<Image>().material = selectedBlockMaterial;
        selectedButton.GetComponentInChildren<Text>().material = selectedTextMaterial;

        // The shield flag always follows the button selected last, whether it was preselected or
        // clicked.
        shield = selectedButton == shieldButton;
    }

    public override void Continue()
    {
        if (shield)
        {
            GameManager.Singleton.activePlayer.ProtectFromVote();
        }
        else
        {
            // The active player is both the target and the source of this vote, and a null voter
            // is passed.
            GameManager.Singleton.VoteForPlayer(GameManager.Singleton.activePlayer, null);
        }

        base.Continue();
    }
}
