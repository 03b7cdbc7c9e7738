/*
 * Sends a Unity Analytics custom event carrying the game id and player count when the game manager
 * raises GameSeeded, and offers a static pass-through for other custom events.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class AnalyticsManager : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
        GameManager.Singleton.GameSeeded += LogGameStart;
	    
	}

    static void LogGameStart()
    {
        string eventName = "GameStarted";
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("gameId", GameManager.Singleton.gameId);
        // The player count is sent as a string, not a number.
        parameters.Add("playerCount",GameManager.Singleton.GetPlayers().Length.ToString());
      
        Analytics.CustomEvent(eventName, parameters);
    }
    public static void LogCustomEvent(string eventName, Dictionary<string, object> parameters)
    {
        Analytics.CustomEvent(eventName, parameters);
    }
}
