/*
 * Keeps the game's list of cars and which one the player has selected, saving that selection in
 * PlayerPrefs so it carries over between sessions. Init loads each car's own saved data first and
 * then restores the selection, falling back to the first car if the saved one is not owned. The
 * Choose methods step the selection around the list and wrap at either end. Other methods search
 * the list, count owned or fully upgraded cars, and pick random car parameters. When the app is
 * paused or closed, it schedules a reminder for each car still waiting on a timer.
 */
using UnityEngine;
using System;

public class CarDataManager : MonoBehaviour {
	
	private const string prefsKey = "SavedLastCar";

	/// <summary>
	/// Index into datas. LoadAll and LastChosen write it to PlayerPrefs; the Choose methods change
	/// it without saving.
	/// </summary>
	private int chosenCarIndex;

	public CarData[] datas;

	public float defaultGyroLimit = 0.45f;

	public float steeringDampenThreshold = 0.5f;
	public float steeringDampenFactor = 0.5f;

	public CarData this[int index]
	{
		get {return datas[index];}
		set {datas[index] = value;}
	}

	public int Count {
		get { return datas.Length;}
	}

	public CarData LastChosen
	{
		get {return datas[chosenCarIndex];}
		set {
			// A car that is not in datas maps to index 0, so assigning it selects the first car.
			chosenCarIndex = FindCarIndex(value);
			Save();
		}
	}

	/// <summary>
	/// Static, so every instance reads and writes the same PlayerPrefs entry. It holds a car index
	/// and defaults to 0.
	/// </summary>
	public static int NewCarUnlocked {
		get { return PlayerPrefs.GetInt("NewUnlockedCar", 0);}
		set { PlayerPrefs.SetInt("NewUnlockedCar", value); PlayerPrefs.Save();}
	}

	public void Init()
	{
		LoadAll();
	}

	public CarData Find(Predicate<CarData> match)
	{
		return Array.Find(datas, match);
	}

	public CarData FindLast(Predicate<CarData> match)
	{
		return Array.FindLast(datas, match);
	}

	public CarData Find(string id)
	{
		return Array.Find(datas, c => c.id == id);
	}

	/// <summary>
	/// Returns the index of a certain car, 0 if not found.
	/// </summary>
	/// <param name="car">the car to locate</param>
	/// <returns>The index of the specified car, or 0 if not found.</returns>
	public int FindCarIndex(CarData car)
	{
		int index = Array.IndexOf(datas, car);
		if(index == -1)
		{
			index = 0;
		}
		return index;
	}

	public CarData FindBestOwnedCar() {
		// Array order decides the result: this returns the owned car with the highest index, or
		// null if no car is owned.
		return Array.FindLast(datas, cd => cd.IsOwned);
	}

	public CarData FindCarByModel(CarModel model)
	{
		CarData retval=null;
		// The loop does not stop at the first match, so the last car with this model wins. The
		// result is null if none match.
		for (int x=0;x<datas.Length;x++) {
			if (datas[x].model==model)
				retval=datas[x];
		}
		return retval;
	}

	public CarData FindCarDataByIndex(int index)
	{
		return datas[index];
	}

	public CarData ChoosePrevious()
	{
		chosenCarIndex--;
		if(chosenCarIndex < 0) chosenCarIndex = this.Count - 1;
		return LastChosen;
	}

	public CarData ChoosePreviousOwned()
	{
		int count = Count;
		// The loop steps at least once and at most Count times. With 4 cars, the selection on 2
		// and only car 0 owned, it visits 1 and then 0 and stops. If no car is owned, 4 steps
		// bring it back to 2 and it returns that unowned car.
		do {
			ChoosePrevious();
			count--;
		}while(count > 0 && !LastChosen.IsOwned);
		return LastChosen;
	}

	public CarData ChooseNext()
	{
		chosenCarIndex++;
		if(chosenCarIndex >= this.Count) chosenCarIndex = 0;
		return LastChosen;
	}

	public CarData ChooseNextOwned()
	{
		int count = Count;
		do {
			ChooseNext();
			count--;
		}while(count > 0 && !LastChosen.IsOwned);
		return LastChosen;
	}

	public void UnlockCarsByLevel(int playerLevel)
	{
		for(int i=0; i<datas.Length; i++)
		{
			if(!datas[i].isUnlocked && datas[i].CanAutoUnlock(playerLevel))
			{
				datas[i].Unlock();
				// If several cars unlock in one call, only the highest index is kept.
				NewCarUnlocked = i;
			}
		}
	}

	/// <summary>
	/// Orders cars by their place in datas. A car that is not in the list compares as index 0.
	/// </summary>
	public int CompareCars(CarData car1, CarData car2)
	{
		int index1 = FindCarIndex(car1);
		int index2 = FindCarIndex(car2);
		return index1.CompareTo(index2);
	}

	private void Save()
	{
		PlayerPrefs.SetInt(prefsKey, chosenCarIndex);
		PlayerPrefs.Save();
	}

	public void SaveAll()
	{	
		for(int i=0; i<datas.Length; i++)
		{
			datas[i].Save(true);
		}
		PlayerPrefs.Save();
	}

	public void LoadAll()
	{
		for(int i=0; i<datas.Length; i++)
		{
			datas[i].Load();
		}

		// When datas is empty, the upper bound is -1 and the clamp gives -1. The check on the next
		// line keeps that index from being used.
		chosenCarIndex = Mathf.Clamp(PlayerPrefs.GetInt(prefsKey, 0),0,Count - 1);
		if(chosenCarIndex >= 0 && !datas[chosenCarIndex].IsOwned)
		{
			chosenCarIndex = 0;
		}
	}

	public CarParams GetRandomCarParams() {
		int index=UnityEngine.Random.Range(0,datas.Length);
		return datas[index].GetRandomParams();
	}

	public CarParams GetRandomCarParams(int upgradeCount) {
		int index=UnityEngine.Random.Range(0,datas.Length);
		return datas[index].GetRandomParams(upgradeCount);
	}

	public CarParams GetRandomCarParams(CarModel model) {
		return FindCarByModel(model).GetRandomParams();
	}

	public CarParams GetRandomCarParams(CarModel model, int upgradeCount) {
		return FindCarByModel(model).GetRandomParams(upgradeCount);
	}


	public int GetOwnedCarCount() {
		int retval=0;
		for (int x=0;x<datas.Length;x++) {
			if (datas[x].IsOwned)
				retval++;
		}
		return retval;
	}

	public int GetFullyUpgradedCarCount() {
		int retval=0;
		for (int x=0;x<datas.Length;x++) {
			if (datas[x].IsFullyUpgraded())
				retval++;
		}
		return retval;
	}

	public int GetCarCount() {
		return datas.Length;
	}

	void OnApplicationPause(bool paused){
		// Notifications are scheduled only when pausing, not when resuming.
		if (paused){
			SetNotifs();
		}
	}

	void OnApplicationQuit(){
		SetNotifs();
	}

	/// <summary>
	/// Each car can add up to three notifications, each timed from the current time plus that car's
	/// remaining delay.
	/// </summary>
	void SetNotifs(){
		foreach (CarData car in datas){
			if (car.HasUpgradeDelay())
				Notifications.CreateNotification(DateTime.Now.AddSeconds(car.LongestUpgradeDelay), "All your car upgrades have been finished!", "You can race now!");
			if (car.HasRepairDelay())
				Notifications.CreateNotification(DateTime.Now.AddSeconds(car.GetRepairTime()), "Your car has been repaired", "You can race now!");
			if (!car.HasFullHitpoints())
				Notifications.CreateNotification(DateTime.Now.AddSeconds(car.energyTimer.GetFullRefillTime()), "Your fuel is full", "You can race now!");
		}
	}
}
