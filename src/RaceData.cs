using System;

/// <summary>
/// The race being run or just finished. Racer 0 is the player; racerResults[k] holds the racer in
/// place k.
/// </summary>
public class RaceData
{
	public static RaceData current;

	public MapData map;
	public RaceType raceType;
	public RacePlayerData[] racers;
	public RaceResult[] racerResults;
	public bool playerReceivedAnyDamage;
	public bool playerIgnoredPowerWarning;

	public RaceData(MapData map, RacePlayerData[] racers)
	{
		this.map = map;
		raceType = map.raceType;
		this.racers = racers;
		racerResults = new RaceResult[racers.Length];
		for (int i = 0; i < racerResults.Length; i++)
		{
			racerResults[i] = new RaceResult();
		}
	}

	public int RacerCount
	{
		get
		{
			return racers.Length;
		}
	}

	public static bool IsCurrentFinished()
	{
		return current != null && Array.TrueForAll(current.racerResults, r => r.IsSet());
	}

	public int GetPlayerResultIndex()
	{
		return Array.FindIndex(racerResults, r => r.racerID == 0);
	}

	/// <summary>
	/// Checkpoint goals count the checkpoints passed; every other goal the player's place.
	/// </summary>
	private int GetAchievedValue()
	{
		int index = GetPlayerResultIndex();
		return raceType == RaceType.Checkpoints ? racerResults[index].otherGoalCount : index + 1;
	}

	public Reward GetTotalReward()
	{
		return map.GetGoalReward(GetAchievedValue());
	}

	public void MarkRewardAsCollected()
	{
		map.CompleteGoal(GetAchievedValue());
	}
}
