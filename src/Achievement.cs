using UnityEngine;

/// <summary>
/// One achievement; the sheet sets its name, order and reward, the scene what it counts.
/// </summary>
public class Achievement : MonoBehaviour
{
	public AchievementID id;
	public int order;
	public string description;
	public Reward reward;

	/// <summary>
	/// Gold trophies owned, or races finished without damage when countsCleanRaces is set.
	/// </summary>
	public int target;
	public bool countsCleanRaces;

	public bool completed;
	public bool rewardClaimed;

	public string title
	{
		get
		{
			return name;
		}
	}
}
