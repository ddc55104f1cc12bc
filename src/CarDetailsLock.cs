/*
 * Shows either a repair and upgrade countdown or a level requirement over the car details. The
 * time lock keeps its own second counters and redraws them once a second through a repeating
 * invoke, which Hide cancels.
 */
using UnityEngine;

public class CarDetailsLock : MonoBehaviour 
{
	public GameObject timeDisplayGroup;
	public TextMesh timeDisplay;
	private int repairSecondsToGo;
	private int upgradeSecondsToGo;

	public GameObject levelDisplayGroup;
	public TextMesh levelDisplay;

	public void ShowTimeLock(int repairDelay, int upgradeDelay)
	{
		gameObject.SetActive(true);

		timeDisplayGroup.SetActive(true);
		levelDisplayGroup.SetActive(false);

		repairSecondsToGo = repairDelay;
		upgradeSecondsToGo = upgradeDelay;

		Tick();

		this.ReinvokeRepeating(Tick, 1, 1);
	}

	private void Tick()
	{
		string text = string.Empty;

		// Each counter shows only while above zero and drops by one per tick. With repair 2 and
		// upgrade 0, repair shows for two ticks and then the text is blank.
		if (repairSecondsToGo > 0)
		{
			text = "Repairing: " + Helper.SecondsToTimeString(repairSecondsToGo);
			repairSecondsToGo--;
		}

		if (upgradeSecondsToGo > 0)
		{
			if (text.Length > 0)
			{
				text += " , Upgrading: " + Helper.SecondsToTimeString(upgradeSecondsToGo);
			}
			else
			{
				text = "Upgrading: " + Helper.SecondsToTimeString(upgradeSecondsToGo);
			}

			upgradeSecondsToGo--;
		}

		timeDisplay.text = text;
	}

	public void ShowLevelLock(int level, Price priceToUnlock)
	{
		// Level -1 hides the lock entirely. Other levels show one-based, so 0 reads "1".
		gameObject.SetActive(level != -1);

		timeDisplayGroup.SetActive(false);
		levelDisplayGroup.SetActive(true);

		levelDisplay.text = (level + 1).ToString();
	}

	public void Hide()
	{
		gameObject.SetActive(false);
		this.CancelInvoke(Tick);
	}
}
