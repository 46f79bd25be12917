/*
 * Sends two Unity Analytics custom events: one at game over with the total level time and score,
 * and one per completed round, whose number is sent as text, so round 3 becomes "Round_3".
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class UnityAnalyticsManager : MonoBehaviour 
{	
	public static void E_GameOver(int totalLevelTime, int score)
	{
        string eventName = "GameOver";

        Dictionary<string, object> infos = new Dictionary<string, object>();
        infos.Add("TotalLevelTime", totalLevelTime);
        infos.Add("Score", score);

		Analytics.CustomEvent ( eventName, infos);
	}

    public static void E_RoundCompleted(int roundNumber)
    {
        string _round = "Round_" + roundNumber;
        string eventName = "RoundCompleted";

        Dictionary<string, object> infos = new Dictionary<string, object>();
        infos.Add("RoundCompleted", _round);

        Analytics.CustomEvent(eventName, infos);
    }
}
