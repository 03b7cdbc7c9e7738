/*
 * Maps role IDs to delegates that apply the role to a player. Lying roles add their status and
 * show the opposite apparent faction. Both Loyal roles share one delegate that adds "Loyal". Fake
 * roles only add their own status.
 */
using System.Collections.Generic;

public class Roles {
    public delegate void RoleDelegate(Player player);

    static RoleDelegate loyal = player => { 
        player.AddStatusEffect("Loyal");
    };

    public static Dictionary<string, RoleDelegate> roleBehaviors = new Dictionary<string, RoleDelegate>()
    {
        { "LyingRed", 
            player => { 
                player.AddStatusEffect("LyingRed"); 
                player.SetApparentFaction(Faction.Blue); 
            } 
        },
        { "LyingBlue",
            player => { 
                player.AddStatusEffect("LyingBlue"); 
                player.SetApparentFaction(Faction.Red); 
            } 
        },
        { "LoyalBlue", 
            loyal 
        },
        { "LoyalRed", 
            loyal
        },
        { "FakeBlue",
            player => {
                player.AddStatusEffect("FakeBlue");
            }
        },
        { "FakeRed",
            player => {
                player.AddStatusEffect("FakeRed");
            }
        },
    };
}
