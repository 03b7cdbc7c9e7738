/*
 * Plays the vote count animation and applies its result: Continue starts RevealVotes, which orders
 * the ballots from GameManager, drops a stack of blank ballots onto the table, then draws them one
 * by one, flies each named ballot to the ranking list and updates the scores. Some of the leader's
 * ballots are held back and placed last in the reveal order. After the last ballot, a sole leader
 * with a strictly higher score than the runner-up is killed, a tie kills nobody, and the base
 * Continue moves on. canContinue blocks a second Continue while the coroutine runs.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class VoteResultsScreen : Screen
{
	[SerializeField]
	private UITransition[] initialUI;

	[SerializeField]
	private MovingLayout rankingList;

	/// <summary>
	/// Pairs a ranking row object with its player and score; the prefab's first Text child shows
	/// the name and the second shows the score.
	/// </summary>
	public class RankingListEntry
	{
		public GameObject gameObject;
		public Player player;
		public int score;

		public Text nameText;
		public Text scoreText;

		public RankingListEntry(GameObject gameObject, Player player, int score)
		{
			this.gameObject = gameObject;
			this.player = player;
			this.score = score;

			Text[] texts = gameObject.GetComponentsInChildren<Text>();
			this.nameText = texts[0];
			this.scoreText = texts[1];
		}
	}

	/// <summary>
	/// Re-sorted by descending score after every counted ballot.
	/// </summary>
	private List<RankingListEntry> listEntries = new List<RankingListEntry>();

	[SerializeField]
	private GameObject ballotPrefab;

	[SerializeField]
	private GameObject rankingListEntryPrefab;

	/// <summary>
	/// All delays and times below are in seconds, passed to WaitForSeconds, DoAfter or the ballot
	/// animator.
	/// </summary>
	[Header("Timing")]
	[SerializeField]
	private float initialDelay;

	[SerializeField]
	private float addVoteDelay;

	[SerializeField]
	private float nextVoteDelay;

	[SerializeField]
	private float endDelay;

	[Header("Ballot Movement")]
	[SerializeField]
	private AnimationCurve moveInCurve;
	[SerializeField]
	private AnimationCurve moveUpCurve;
	[SerializeField]
	private float moveInTime;
	[SerializeField]
	private float hangTime;
	[SerializeField]
	private float moveUpTime;
	[SerializeField]
	private float minRotation;
	[SerializeField]
	private float maxRotation;
	[SerializeField]
	private Vector2 startPosition;
	[SerializeField]
	private Vector2 hangPosition;

	[SerializeField]
	private Vector2 listEntrySize;

	[SerializeField]
	private float emptyBallotScale;
	[SerializeField]
	private float emptyBallotSpawnDelay;
	[SerializeField]
	private float emptyBallotMoveInTime;
	[SerializeField]
	private Vector2 emptyBallotPosition;
	[SerializeField]
	private float firstBallotDelay;

	[SerializeField]
	private AudioClip emptyBallotInSound;

	[SerializeField]
	private AudioClip emptyBallotOutSound;

	[SerializeField]
	private AudioClip ballotInSound;

	[SerializeField]
	private AudioClip ballotUpSound;

	[SerializeField]
	private AudioClip ballotCountSound;

	private bool canContinue = true;

	public override void Init()
	{
		base.Init();

		GameManager.Singleton.eventReference.SetIn(false);
		GameManager.Singleton.rolesReference.SetIn(false);
	}

	public override bool CanContinue()
	{
		return canContinue;
	}

	public override void Continue()
	{
		canContinue = false;
		GameManager.Singleton.PlayTransitionSound();
		StartCoroutine(RevealVotes());
	}

	private IEnumerator RevealVotes()
	{
		foreach (UITransition ui in initialUI)
			ui.Out();

		// Copies the ballots, so removing and shuffling here leaves GameManager's list as it was.
		List<Player> ballots = new List<Player>(GameManager.Singleton.GetBallots());

		Dictionary<Player, int> playerVoteCounts = new Dictionary<Player, int>();
		List<Player> playerOrder = new List<Player>();
		// Counts votes per player and records each player in first-seen order.
		foreach (Player ballot in ballots)
		{
			if (playerVoteCounts.ContainsKey(ballot))
			{
				playerVoteCounts[ballot]++;
			}
			else
			{
				playerVoteCounts.Add(ballot, 1);
				playerOrder.Add(ballot);
			}
		}

		// Get fast votes
		int fastVotes = 0;
		// With one distinct player, half the ballots (rounded down) are held back: 5 ballots for
		// one player give 2. With no ballots the result is 0.
		if (playerOrder.Count <= 1)
		{
			fastVotes = Mathf.FloorToInt(ballots.Count * 0.5f);
		}
		else
		{
			playerOrder.Sort(delegate(Player a, Player b)
			{
				// Sorts players by vote count, highest first.
				return playerVoteCounts[b].CompareTo(playerVoteCounts[a]);
			});

			int firstPlaceVotes = playerVoteCounts[playerOrder[0]];
			int secondPlaceVotes = playerVoteCounts[playerOrder[1]];
			// Held-back votes are the leader's votes above the midpoint of the top two: 5 and 3
			// give 5 - floor(8/2) = 1, and a tie of 4 and 4 gives 0.
			fastVotes = Mathf.Clamp(firstPlaceVotes - Mathf.FloorToInt((firstPlaceVotes + secondPlaceVotes) * 0.5f), 0, firstPlaceVotes);
		}

		// Remove fast votes
		Player winningPlayer = playerOrder.Count > 0 ? playerOrder[0] : null;
		// Remove takes out the first matching ballot each time, so fastVotes copies of the winner
		// come out; with no players fastVotes is 0 and the null winner is never used.
		for (int i = 0; i < fastVotes; i++)
			ballots.Remove(winningPlayer);

		// Shuffle remaining ballots
		for (int k = 0; k < ballots.Count; k++)
		{
			// Fisher-Yates shuffle; Random.Range with ints excludes the upper bound, so rnd lies
			// in k..Count-1.
			Player temp = ballots[k];
			int rnd = Random.Range(k, ballots.Count);
			ballots[k] = ballots[rnd];
			ballots[rnd] = temp;
		}

		// Insert fast votes & reverse
		for (int i = 0; i < fastVotes; i++)
			ballots.Insert(0, winningPlayer);
		// Inserting at the front and then reversing puts the held-back winner ballots at the end
		// of the reveal order.
		ballots.Reverse();

		yield return new WaitForSeconds(initialDelay);

		// Sestup všech volebních lístků na stůl

		List<GameObject> emptyBallots = new List<GameObject>();
		// Each blank ballot starts emptyBallotSpawnDelay after the one before, with its sound
		// timed to the same delay.
		float emptyBallotDelay = 0;

		foreach (Player ballot in ballots)
		{
			GameObject ballotGameObject = Instantiate(ballotPrefab);
			ballotGameObject.GetComponentInChildren<Text>().text = string.Empty;
			ballotGameObject.transform.SetParent(transform, false);
			RectTransform rect = ballotGameObject.transform as RectTransform;
			rect.anchoredPosition = startPosition;

			emptyBallots.Add(ballotGameObject);

			float rotation = Random.Range(minRotation, maxRotation);
			ballotGameObject.GetComponent<BallotAnimator>().MoveOverTime(emptyBallotPosition, rotation, listEntrySize, emptyBallotMoveInTime, moveInCurve, emptyBallotDelay);

			GameManager.Singleton.DoAfter(delegate () {
				GameManager.Singleton.audioPlayer.PlayOneShot(emptyBallotInSound);
			}, emptyBallotDelay);

			emptyBallotDelay += emptyBallotSpawnDelay;
		}

		// Waits until the last blank ballot has started, plus firstBallotDelay.
		yield return new WaitForSeconds(emptyBallotDelay + firstBallotDelay);

		// Vytáhnutí volebních lístků

		int fastIndex = ballots.Count - fastVotes;
		// fastIndex is the position where the held-back ballots begin; voteCount counts drawn
		// ballots from 1.
		int voteCount = 0;
		foreach (Player player in ballots)
		{
			GameObject ballotGameObject = Instantiate(ballotPrefab);
			ballotGameObject.GetComponentInChildren<Text>().text = player.playerName;
			ballotGameObject.transform.SetParent(transform, false);
			RectTransform rect = ballotGameObject.transform as RectTransform;
			rect.anchoredPosition = startPosition;

			float rotation = Random.Range(minRotation, maxRotation);

			voteCount++;

			// The factor is 3 only for the final ballot when exactly one ballot was held back,
			// tripling its lead-in delay: 6 ballots with 1 held back give fastIndex 5, and the 6th
			// ballot gets 3.
			float leadInFactor = voteCount == ballots.Count && fastIndex == (ballots.Count - 1) ? 3 : 1;

			// The other held-back ballots cut their hang and next-vote waits to 20%: with 3 of 8
			// held back, ballots 6 to 8 use 0.2.
			float speedMultiplier = leadInFactor <= 1 && voteCount > fastIndex ? 0.2f : 1;

			// Sends the top blank ballot of the stack back to the start position, so one blank
			// leaves the table per drawn ballot.
			emptyBallots[emptyBallots.Count - 1].GetComponent<BallotAnimator>().MoveOverTime(startPosition, rotation, rect.sizeDelta, emptyBallotMoveInTime, moveUpCurve);
			emptyBallots.RemoveAt(emptyBallots.Count - 1);
			GameManager.Singleton.audioPlayer.PlayOneShot(emptyBallotOutSound);

			// The named ballot starts after twice the blank ballot's move time, times the lead-in
			// factor, and its sound is scheduled with the same delay.
			ballotGameObject.GetComponent<BallotAnimator>().MoveOverTime(hangPosition, rotation, rect.sizeDelta, moveInTime, moveInCurve, emptyBallotMoveInTime * 2 * leadInFactor);
			GameManager.Singleton.DoAfter(delegate () {
					GameManager.Singleton.audioPlayer.PlayOneShot(ballotInSound);
			}, emptyBallotMoveInTime * 2 * leadInFactor);

			// Waits for the start delay, the move in and the hang together.
			yield return new WaitForSeconds(moveInTime + hangTime * speedMultiplier + emptyBallotMoveInTime * 2 * leadInFactor);

			int listIndex = -1;
			for (int i = 0; i < listEntries.Count; i++)
			{
				if (listEntries[i].player == player)
				{
					listIndex = i;
					break;
				}
			}

			// An existing row passes its index plus one to the layout; a player without a row
			// passes the current row count.
			Vector3 listPosition = rankingList.GetPosition(listIndex >= 0 ? listIndex + 1 : rankingList.Count);
			ballotGameObject.GetComponent<BallotAnimator>().MoveOverTime(listPosition, 0, listEntrySize, moveUpTime, moveUpCurve);
			GameManager.Singleton.audioPlayer.PlayOneShot(ballotUpSound);
			yield return new WaitForSeconds(moveUpTime);

			Destroy(ballotGameObject);
			GameManager.Singleton.audioPlayer.PlayOneShot(ballotCountSound);

			// Increments an existing row, or creates a row with score 1 and adds it to the ranking
			// layout.
			RankingListEntry playerEntry = listEntries.FirstOrDefault(entry => entry.player == player);
			if (playerEntry != null)
			{
				playerEntry.score++;
			}
			else
			{
				GameObject rankingEntryGameObject = Instantiate(rankingListEntryPrefab);
				playerEntry = new RankingListEntry(rankingEntryGameObject, player, 1);
				listEntries.Add(playerEntry);
				rankingList.AddChild(rankingEntryGameObject.transform as RectTransform);
			}

			// OrderByDescending is stable, so rows with equal scores keep their earlier order.
			listEntries = listEntries.OrderByDescending(entry => entry.score).ToList();

			for (int i = 0; i < listEntries.Count; i++)
			{
				// Sibling indices run in reverse, so the highest score becomes the last child;
				// names and scores are rewritten for every row.
				listEntries[i].gameObject.transform.SetSiblingIndex(listEntries.Count - 1 - i);
				listEntries[i].nameText.text = listEntries[i].player.playerName;
				listEntries[i].scoreText.text = listEntries[i].score.ToString();
			}

			yield return new WaitForSeconds(nextVoteDelay * speedMultiplier);
		}

		yield return new WaitForSeconds(endDelay);

		Player killedPlayer = null;
		// A kill needs a sole row or a leader strictly ahead of second place; with no ballots
		// listEntries is empty and nobody is killed.
		if (listEntries.Count == 1 || (listEntries.Count > 1 && listEntries[0].score != listEntries[1].score))
		{
			killedPlayer = listEntries[0].player;
			GameManager.Singleton.KillPlayer(killedPlayer, true);
		}

		base.Continue();
	}
}
