/*
 * Targets a player from a randomized list. The loop keeps the last index that is not the active
 * player; if there is none, index stays at its default of 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class HiddenOneRandom : Event
{
    [SerializeField]
    private Image statusImage;

    private int index;

    public override void Init()
    {
        Player[] randomPlayers = GameManager.Singleton.GetRandomizedPlayerList();

        for(int i = 0; i < randomPlayers.Length; i++)
        {
            if(randomPlayers[i] != GameManager.Singleton.activePlayer)
            {
                index = i;
            }
        }

        GameManager.Singleton.targetPlayer = randomPlayers[index];
        
        base.Init();
    }
}
