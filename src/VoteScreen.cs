/*
 * Collects one player's vote per visit: Init shows the active player's name and instructions, and
 * Continue records the pick, advances to the next player who can vote, and routes to the results
 * screen once none remain. A player with the BlueDefector status has the player list moved off
 * screen, the minimum picks set to 0 and no vote recorded. canVote carries that choice from Init
 * to Continue.
 */
using UnityEngine;
using UnityEngine.UI;

public class VoteScreen : Screen
{
	[SerializeField]
	private GameObject voteResultsScreen;

    [SerializeField]
    private GameObject theList;

    [SerializeField]
    private Text voteInsturctions;

    [SerializeField]
    private GameObject defectorImage;
    private PlayerPicker ppScript;
    private bool canVote = true;

    public override void Init()
	{
		base.Init();
		GameManager.Singleton.eventHeadingText.text = GameManager.Singleton.activePlayer.playerName;
        voteInsturctions.text = Localizer.Singleton.GetString("VoteScreenText");

        if (GameManager.Singleton.activePlayer.HasStatusEffect("BlueDefector"))
        {
            ppScript = theList.GetComponent<PlayerPicker>();

            if (ppScript != null)
            {
                // setting to 0 will allow a blue defector to never submit a vote
                ppScript.minPicks = 0;
                // Move the list of players to the side, so the defected does not see them
            }
            // The list is shifted 10000 units along x rather than deactivated.
            Vector3 temp = theList.transform.position;
            temp.x += 10000;
            theList.transform.position = temp;
            voteInsturctions.text = Localizer.Singleton.GetString("DefectorVoteText");
            Debug.Log(voteInsturctions.text);
            canVote = false;
        }
        else
        {
            // Only a defector keeps the defector image visible.
            defectorImage.SetActive(false);
        }
    }

	public override bool CanContinue()
	{
		// Continuing waits until the inherited picker reports its picks made.
		return picker != null && picker.PicksMade();
	}

	public override void Continue()
	{
        if (canVote)
        {
            Player player = picker.GetPickedPlayer();
            // Each unit of voting power casts one vote, but while the target has protectedVotes
            // each unit is absorbed instead: power 3 against protection 1 records 2 votes and
            // leaves protection at 0.
            int votes = GameManager.Singleton.GetPlayerVotingPower(GameManager.Singleton.activePlayer);

            for (int i = 0; i < votes; i++)
            {
                // Do blocking
                if (player.protectedVotes > 0)
                {
                    player.protectedVotes--;
                    continue;
                }

                GameManager.Singleton.VoteForPlayer(player, GameManager.Singleton.activePlayer);
            }
        }

        // Skips players who cannot vote; when the queue runs out, the next screen becomes the
        // results screen.
        bool hadPlayer = GameManager.Singleton.PopNewActivePlayer();

        while (hadPlayer && !GameManager.Singleton.ActivePlayerCanVote())
        {
            hadPlayer = GameManager.Singleton.PopNewActivePlayer();
        }

        if (!hadPlayer)
		{
            if (GameManager.Singleton.skipToVote)
            {
                GameManager.Singleton.fastMode = false;
            }
            this.nextScreen = voteResultsScreen;
		}

		base.Continue();
	}
}
