/*
 * Wraps Steamworks user stats: it unlocks achievements, adds to integer stats, and marks three
 * sightings whose sum is then logged. Each write is followed by StoreStats, which sends the
 * changes to Steam.
 */
using UnityEngine;
using Steamworks;

public class SteamAchievements : MonoBehaviour {
	
	void Start () {
	}

	void Update () {}
	
	public void AddAchievement(string ach){

		SteamUserStats.SetAchievement(ach);
		SteamUserStats.StoreStats();
		Debug.Log("Updating Achievement "+ach);
	}

	public void AddStat(string ach, int statValue){

		Debug.Log("Updating Stat: "+ach+" "+statValue);

		// Adds statValue to the stored value, then reads it back for the log.
		int currentVal;
		SteamUserStats.GetStat(ach, out currentVal);
		if (!SteamUserStats.SetStat(ach, currentVal+statValue))
			Debug.Log("Failed to set stat");
		SteamUserStats.StoreStats();

		SteamUserStats.GetStat(ach, out currentVal);
		Debug.Log(currentVal);
	}


	public void UpdatePlantStat(){
		// Sets the stat to 1 rather than adding to it, so repeat sightings leave it at 1.
		if(!SteamUserStats.SetStat("SeenPlant", 1))
		{
			Debug.Log("Failed to update Plant stat");
		}
		SteamUserStats.StoreStats(); 
		AggregateNatureAchievement();

	}

	public void UpdatePikeStat(){
		if(!SteamUserStats.SetStat("SeenPike", 1))
		{
			Debug.Log("Failed to update Pike stat");
		}
		SteamUserStats.StoreStats(); 
		AggregateNatureAchievement();
	}

		public void UpdateBearStat(){
		if(!SteamUserStats.SetStat("SeenBear", 1))
		{
			Debug.Log("Failed to update Bear stat");
		}
		SteamUserStats.StoreStats(); 
		AggregateNatureAchievement();
	}

	void AggregateNatureAchievement(){

		int tempVal;
		int natureVal = 0;
		// A failed read is only logged; whatever GetStat wrote to tempVal is still added.
		if(!SteamUserStats.GetStat("SeenPike", out tempVal))
		{
			Debug.Log("Failed to obtain Pike stat");
		}
		natureVal += tempVal;

		if(!SteamUserStats.GetStat("SeenPlant", out tempVal))
		{
			Debug.Log("Failed to obtain Plant stat");
		}
		natureVal += tempVal;

		if(!SteamUserStats.GetStat("SeenBear", out tempVal))
		{
			Debug.Log("Failed to obtain Bear stat");
		}
		natureVal += tempVal;

		// The sum, from 0 to 3 when each stat is 0 or 1, is only logged; no achievement is set
		// here.
		Debug.Log("Total Seen to date = " + natureVal);
	}
}
