// The data in src/Resources as the game loads it (GameManager.Awake and Localizer.Awake in the host's scene):
// games of 5 and 7 players dealt in each role mode (also under a decimal comma), and every free event dealt to some player.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using Xunit;

public class DataTests
{
	static GameManager GM { get { return GameManager.Singleton; } }

	static void Deal(int players, RoleSelection mode)
	{
		GM.ResetPlayerList();
		for (int i = 0; i < players; i++)
			GM.NewPlayer("P" + i);
		GM.SetRoleSelectionMode(mode);
		GM.SeedDNAOneShot();
	}

	[Fact]
	public void GamesOfFiveAndSevenAreDealtInEachRoleModeAndEveryFreeEventComesUp()
	{
		var errors = new List<string>();
		new Driver(1, Path.Combine(Path.GetTempPath(), "data-" + Guid.NewGuid().ToString("N")));
		Application.logMessageReceived += (message, stack, type) => { if (type != LogType.Log) errors.Add(message); };
		var teams = JSON.Parse(Resources.Load<TextAsset>("Config/Teams").text);

		foreach (int n in new[] { 5, 7 })
			foreach (RoleSelection mode in Enum.GetValues(typeof(RoleSelection)))
			{
				Deal(n, mode);
				Assert.Equal(teams[n.ToString()].AsInt, GM.GetInfectedCount());
				foreach (var p in GM.GetPlayers())
				{
					var role = GM.GetPlayerRoleData(p);
					Assert.Equal(p.playerFaction == Faction.Blue ? "Blue" : "Red", role["Faction"].AsString);
					if (mode == RoleSelection.Off)
						Assert.True(role["Basic"].AsBool);
				}
			}

		// The role scores that weigh a balanced deal read the same where the decimal separator is a comma.
		string Balanced() => string.Join(" ", Enumerable.Range(1, 5).SelectMany(seed =>
		{
			UnityEngine.Random.InitState(seed);
			Deal(7, RoleSelection.Balanced);
			return GM.GetPlayers().Select(p => GM.GetPlayerRoleData(p).ID);
		}));
		string roles = Balanced();
		var culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try { Assert.Equal(roles, Balanced()); }
		finally { CultureInfo.CurrentCulture = culture; }

		var free = JSON.Parse(Resources.Load<TextAsset>("Config/EventSets").text)["Data"].AsArray.Cast<JSONNode>()
			.First(s => (string)s["ID"] == "Base")["Events"].AsArray.Cast<JSONNode>().Select(e => (string)e).ToList();
		var dealt = new HashSet<string>();
		for (int game = 0; game < 50 && !free.All(dealt.Contains); game++)
		{
			Deal(5, RoleSelection.Off);
			GM.InitializeEventQueue();
			while (GM.PopNewActivePlayer())
			{
				GM.RollEventForActivePlayer();
				dealt.Add(GM.GetActivePlayerEventData().ID);
			}
		}
		Assert.Equal(free.OrderBy(e => e), dealt.OrderBy(e => e));
		Assert.Empty(errors);
	}
}
