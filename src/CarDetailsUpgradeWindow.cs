using UnityEngine;

/// <summary>
/// Holds one CarDetailsUpgradeGroup per stat; each group's stat bar says which stat it upgrades.
/// </summary>
public class CarDetailsUpgradeWindow : Window
{
	public CarDetailsPane pane;
	public CarDetailsUpgradeGroup[] groups;

	public CarData Car { get; private set; }

	public void Load(CarData car)
	{
		Car = car;

		foreach (CarDetailsUpgradeGroup group in groups)
		{
			group.parent = this;
			DataProperty property = car.GetProperty(group.currentStatBar.statType);
			group.Set(property);

			// An "inf" last fuel level reads INF instead of its stored value.
			if (property == car.hitPoints && car.lastUpgradeIsInfiniteEnergy)
			{
				if (!property.HasNextLevel)
				{
					group.RefreshForInf();
				}
				else if (property.currLevel + 2 == property.LevelCount)
				{
					group.RefreshForNextInf();
				}
			}
		}
	}

	public void HPUpgradeFinished()
	{
		Car.SetPlayerHPToMax();
	}

	public void SaveCar()
	{
		Car.Save(true);
	}

	public void UpgradeChanged()
	{
		Load(Car);
		pane.Refresh();
	}
}
