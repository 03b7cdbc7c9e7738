/*
 * Sets up a pre-game confirmation screen: it fills its labels with localized text and picks a
 * sprite that reflects the player count. It also lets the user toggle roles, cycle the number of
 * event rounds and slide an explanation panel in and out. All three buttons write their choice
 * straight into GameManager, and their local state is reset to defaults on each Init.
 */
using Stopwatch = System.Diagnostics.Stopwatch;

using UnityEngine;
using UnityEngine.UI;

public class ConfirmationScreen : Screen
{
	[SerializeField]
	private Text infoText;
	[SerializeField]
	private Text explanationText;
	[SerializeField]
	private Text roles;
	[SerializeField]
	private Text operations;

	[SerializeField]
	private Image kgbNumber;
	[SerializeField]
	private Image roleCheckMark;
	[SerializeField]
	private Image operationsMode;
	[SerializeField]
	private Sprite[] kgbNumberSprites;
	[SerializeField]
	private Sprite[] roleCheckMarkSprites;
	[SerializeField]
	private Sprite[] operationsModeSprites;
	/// <summary>
	/// Index of the current operations-mode sprite; it also picks the round count in
	/// OperationsButton.
	/// </summary>
	private int opCount = 0;
	[SerializeField]
	private Animator explanationSnippet;
	/// <summary>
	/// Tracks whether the explanation snippet is currently shown, so KGBButton can act as a toggle.
	/// </summary>
	private bool isIn;

	[SerializeField]
	private GameObject fullScreenButton;

	public override void Init()
	{
		base.Init();

		GameManager.Singleton.eventHeadingText.text = Localizer.Singleton.GetString("ConfirmationTitle");
		infoText.text = Localizer.Singleton.GetString("ConfirmationText");
		explanationText.text = Localizer.Singleton.GetString("ConfirmationExplanation");
		roles.text = Localizer.Singleton.GetString("ConfirmationRoles");
		operations.text = Localizer.Singleton.GetString("ConfirmationOperations");

		Player[] players = GameManager.Singleton.GetPlayers();
		// The sprite index is the player count minus three, so 3 players use index 0 and 5 players
		// use index 2. This needs at least three players and enough sprites for the largest count.
		kgbNumber.sprite = kgbNumberSprites[players.Length - 3];
		opCount = 0;
		// Matches opCount 0, so the default is one event round.
		GameManager.Singleton.eventRounds = 1;
		isIn = false;
	}

	public override void Continue()
	{
		base.Continue();
	}

	public void RolesButton()
	{
		// Sprite index 1 marks roles as enabled and index 0 marks them as disabled.
		if(!GameManager.Singleton.rolesEnabled)
        {
			roleCheckMark.sprite = roleCheckMarkSprites[1];
			GameManager.Singleton.rolesEnabled = true;
        }
		else {
			roleCheckMark.sprite = roleCheckMarkSprites[0];
			GameManager.Singleton.rolesEnabled = false;
		}
	}

	public void OperationsButton()
	{
		// Wraps around the sprite array; with three sprites the index runs 0, 1, 2, 0.
		opCount = (opCount + 1)  % operationsModeSprites.Length;
		operationsMode.sprite = operationsModeSprites[opCount];
		// Maps the sprite index to a round count: 0→1, 1→2, 2→3.
		switch(opCount){
			case 0: 
				GameManager.Singleton.eventRounds = 1;
				break;
			case 1: 
				GameManager.Singleton.eventRounds = 2;
				break;
			case 2: 
				GameManager.Singleton.eventRounds = 3;
				break;
		}
	}

	public void KGBButton()
	{
		if(!isIn)
        {
			explanationSnippet.SetBool("In", true);
			// The full-screen button is active only while the snippet is in.
			fullScreenButton.SetActive(true);
			isIn = true;
        }
        else {
			explanationSnippet.SetBool("In", false);
			fullScreenButton.SetActive(false);
			isIn = false;
        }
	}
}
