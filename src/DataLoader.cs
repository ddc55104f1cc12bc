/*
 * Reads named TSV tables, from local files in the editor or from downloaded content for `version`
 * otherwise, and writes their values into existing objects reached through the DataManager on the
 * same GameObject. Each Load method handles one table, edits the target objects in place and
 * records the table's content_ver with Data.SetFileVersion. LoadEverything fixes the order: cars
 * first because steering, fuel and iap look cars up by id, shop before sku because sku calls
 * shopDataManager, and sku before prices, which reads the IAPs sku stored. Outside the editor
 * SetContentVersion must run first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using MIVEFEN.GoogleDriveAccess;
using Data.Utils;


public class DataLoader : MonoBehaviour
{
	/// <summary>
	/// Not serialized, so it is lost when the scene is saved; only GetRawData reads it, and only
	/// outside the editor.
	/// </summary>
	[NonSerialized]
	public Version version;

	public DataManager Data
	{
		// Looked up on every access; a DataManager must sit on the same GameObject.
		get { return GetComponent<DataManager>(); }
	}

	public void SetContentVersion (Version version)
	{
		this.version = version;
	}

	public void LoadCars ()
	{
		// cars_upgrades holds one row per upgrade level per car, so rows are grouped by car_id.
		MIVEFEN.GoogleDriveAccess.TSVData tsvCars = GetRawData("cars_upgrades");
		CarDataManager manager = Data.carDataManager;
		var groupedRows = tsvCars.GetGroupedRows( r => r["car_id"] );
		foreach(var entry in groupedRows)
		{
			// Car-wide fields come from the group's first row only; every row of the group then
			// adds upgrade levels.
			var firstRow = entry.Value[0];
			var carId = entry.Key;
			var carData = Array.Find(manager.datas,cd => cd.id == carId);
			// A car missing from the scene gets a new child GameObject under the manager, and is
			// added to manager.datas.
			if(!carData)
			{
				carData = new GameObject().AddComponent<CarData>();
				carData.transform.parent = manager.transform;
				manager.datas = manager.datas.Concat(new CarData[] { carData }).ToArray();
			}
			carData.id = carId; 
			carData.order = firstRow["car_order"].ToInt();
			carData.displayName = firstRow["car_name"];
			// Object name joins id and display name, e.g. id "3" and "Rover" give "3_Rover".
			carData.name = carData.id+"_"+carData.displayName;
			carData.model = firstRow["car_model"].ToEnum<CarModel>();
			carData.basePower = firstRow["base_power"].ToInt();
			carData.buyCost = new Price(firstRow["car_price_soft"].ToInt(),firstRow["car_price_hard"].ToInt());
			carData.prefabPath = firstRow["other_prefab_path"];
			carData.saveKey = firstRow["other_save_key"];

			// Each row adds one level to four properties; LoadProperty reads the level index from
			// the row's "<prefix>_lvl" column.
			for (int i = 0; i < entry.Value.Count; i++) {
				var upgradeRow = entry.Value[i];

				LoadProperty(carData.dtData.maxSpeed,"speed",upgradeRow);
				LoadProperty(carData.dtData.accelTime,"acc",upgradeRow);
				LoadProperty(carData.nitroData.maxSpeed,"nitro",upgradeRow);
				LoadProperty(carData.nitroData.tanks,"tank",upgradeRow);
			}
		}
		// Sorting after the loop places newly added cars by car_order too; Array.Sort is not
		// stable, so equal orders may swap.
		Array.Sort(manager.datas, (c1, c2) => c1.order.CompareTo(c2.order));

		// Reads the first row, so the table must have at least one row.
		Data.SetFileVersion("cars_upgrades",tsvCars[0]["content_ver"]);
	}

	public void LoadSteering ()
	{
		MIVEFEN.GoogleDriveAccess.TSVData tsvSteering = GetRawData("steering");
		CarDataManager manager = Data.carDataManager;

		for(int i = 0;i<tsvSteering.Count;i++)
		{
			var row = tsvSteering[i];

			// The car must already exist, so LoadCars has to run before this.
			var carData = manager.Find(row["car_id"]);
			// Only level 0 is set, scaled by 100: "3" becomes 300.
			carData.dtData.revPower.levelValues[0] = row["rev_power"].ToInt() * 100;
			carData.dtData.brakePower.levelValues[0] = row["brake_power"].ToInt() * 100;
			carData.dtData.steeringAngle.levelValues[0] = row["steering_angle"].ToInt() * 100;
			carData.dtData.driftThreshold = row["drift_threshold"].ToFloat();
			carData.dtData.driftMaxSteerFactor = row["drift_max_steer_factor"].ToFloat();
			carData.dtData.driftSpeedReductionFactor = row["drift_braking"].ToFloat();
		}

		// Global steering settings come from the first row only.
		var firstRow = tsvSteering[0];
		manager.defaultGyroLimit = firstRow["steering_gyro_limit_default"].ToFloat();
		manager.steeringDampenFactor = firstRow["steering_dampen_factor"].ToFloat();
		manager.steeringDampenThreshold = firstRow["steering_dampen_threshold"].ToFloat();

		Data.SetFileVersion("steering",tsvSteering[0]["content_ver"]);
	}

	public void LoadFuel()
	{

		MIVEFEN.GoogleDriveAccess.TSVData tsvFuel = GetRawData("fuel");
		CarDataManager manager = Data.carDataManager;
		var groupedRows = tsvFuel.GetGroupedRows( r => r["car_id"] );

		foreach(var entry in groupedRows)
		{
			var carId = entry.Key;
			var carData = Array.Find(manager.datas,cd => cd.id == carId);

			// The array is sized to the car's row count and indexed by fuel_lvl, so 4 rows need
			// fuel_lvl values 0 to 3.
			Array.Resize(ref carData.extraFuelData, entry.Value.Count);

			for (int i = 0; i < entry.Value.Count; i++) {
				var row = entry.Value[i];
				LoadProperty(carData.hitPoints,"fuel",row);

				LoadExtraFuelData(carData.extraFuelData, row);

				// On the car's last row, "inf" marks infinite energy and overwrites whatever
				// LoadProperty stored at that position with 100: with 5 rows, levelValues[4]
				// becomes 100.
				if(i == entry.Value.Count - 1)
				{
					if(row["fuel_value"] == "inf")
					{
						carData.lastUpgradeIsInfiniteEnergy = true;
						carData.hitPoints.levelValues[i] = 100;
					}
					else
					{
						carData.lastUpgradeIsInfiniteEnergy = false;
					}
				}
			}

			// Current hit points start at the level-0 value.
			carData.currentHitPointsForPlayer = carData.hitPoints.levelValues[0];
		}
			
		Data.SetFileVersion("fuel",tsvFuel[0]["content_ver"]);
	}

	public void LoadTiers()
	{
		
		// Tables tier1 to tier4 fill game modes 0 to 3 of the default chapter.
		LoadTier(0,GetRawData("tier1"));
		LoadTier(1,GetRawData("tier2"));
		LoadTier(2,GetRawData("tier3"));
		LoadTier(3,GetRawData("tier4"));
	}

	private void LoadTier(int index, MIVEFEN.GoogleDriveAccess.TSVData rawData)
	{
		
		ChapterData cd = Data.chapterDataManager.Default;

		GameModeData newData = cd.gameModes[index];

		// Tier unlock settings come from the first row only.
		MIVEFEN.GoogleDriveAccess.TSVData.Row firstRow = rawData[0];
		newData.levelToUnlock = firstRow["lvl_to_unlock_tier"].ToInt();
		newData.costToUnlock = new Price(firstRow.GetInt("tier_unlock_soft"),firstRow.GetInt("tier_unlock_hard"));
		newData.previousCompletionToUnlock = firstRow["percent_to_unlock_tier"].ToInt();
		newData.purchaseId = firstRow["tier_unlock_iap_id"];

		for (int i = 0; i < rawData.Count; i++) {

			var row = rawData[i];
			// map_id is 1-based: "1" targets maps[0]; a missing or bad id gives 0, hence index -1.
			var mapIndex = row["map_id"].ToInt()-1;

			MapData data = newData.maps[mapIndex];

			data.raceType = ParseRaceType(row["race_type"]);

			// The column is optional; without it the map keeps its current display name.
			if(row.ContainsKey("race_display_name"))
			{
				data.displayName = row["race_display_name"];
			}

			int[] softValues	= Helper.ParseStringToIntArray(row["race_reward_soft"], ';');
			int[] hardValues	= Helper.ParseStringToIntArray(row["race_reward_hard"], ';');
			int[] xpValues		= Helper.ParseStringToIntArray(row["race_reward_exp"], ';');

			// The soft reward count sets the step count, so hard, xp and values need at least that
			// many entries; Duel provides one value and the position types three.
			int goalStepsLength = softValues.Length;
			int[] values = null;
			data.goal.steps = new Goal.GoalStep[goalStepsLength];

			switch(data.raceType)
			{
				case RaceType.Classic:
				case RaceType.Destruction:
				case RaceType.Elimination:
					data.goal.type = GoalType.Position;
					values = new int[] { 1, 2, 3 };
					break;
				case RaceType.Duel:
					data.goal.type = GoalType.DuelWin;
					values = new int[] { 1 };
					break;
				case RaceType.Checkpoints:
					data.goal.type = GoalType.Checkpoints;

					var checkpointValues = row["checkpoint_trophy_amount"];
					// Empty or "-" gives three zeros.
					values = string.IsNullOrEmpty(checkpointValues) || checkpointValues == "-" ? new int[3] : Helper.ParseStringToIntArray(checkpointValues, ';');
					break;
			}

			for (int j = 0; j < goalStepsLength; j++) {
				Goal.GoalStep newStep = new Goal.GoalStep();
				Reward reward = new Reward(softValues[j],hardValues[j],xpValues[j]);
				newStep.reward = reward;
				// Step j gets trophy Gold, Silver, Bronze for j = 0, 1, 2: Classic with
				// race_reward_soft "100;50;20" gives step 0 a Gold trophy, value 1 and 100 soft.
				newStep.trophy = GetTrophyByIndex(j);
				newStep.value = values[j];
				data.goal.steps[j] = newStep;
			}



			data.mapAIData.recommendedPower = row["recommended_power"].ToInt();
			data.energyCost = row["energy_cost"].ToInt();
			data.levelToUnlock = row["lvl_to_unlock"].ToInt();
			data.prevTrophysToUnlock = row["prev_trophys_to_unlock"].ToInt();
			// A map starts unlocked only when it needs no previous trophies.
			data.isUnlocked = data.prevTrophysToUnlock == 0;
			data.costToUnlock = new Price(row.GetInt("map_unlock_soft"),row.GetInt("map_unlock_hard"));

			data.laps = row["laps"].ToInt();
			data.bonusSet.goldBonus.amount = row["gold_bonus"].ToInt();
			data.bonusSet.expBonus.amount = row["exp_bonus"].ToInt();
			data.bonusSet.nitroBonus.amount = row["nitro_bonus"].ToInt();
			data.bonusSet.repairBonus.amount = row["repair_bonus"].ToInt();

			MapAIData aiData = data.mapAIData;
			aiData.skill = row["ai_skill"].ToFloat();
			aiData.skillModifier = row["ai_skill_modifier"].ToFloat();
			aiData.nitroFactor = row["ai_nitro_factor"].ToFloat();

			var prefabName = row["checkpoint_set"];
			// "-" in the sheet means no checkpoint prefab.
			if(prefabName == "-")
			{
				prefabName = string.Empty;
			}

			data.checkpointsPrefabName = prefabName;

			// Checkpoint races read a timeout and have no AI cars.
			if(data.raceType == RaceType.Checkpoints)
			{
				
				data.checkpointTimeout = row["ai_checkpoint_time"].ToInt();
				aiData.aiCars = new MapAICarData[0];
			}
			else
			{
				// The AI columns are parallel lists: entry k of each describes car k, so "a;b"
				// needs at least two entries in ai_hp, ai_speed, ai_acc, ai_nitro and ai_tanks.
				var aiModels = row["ai_car_model"].Split(new char[]{';'});
				var hpValues = Helper.ParseStringToIntArray(row["ai_hp"],';');
				var speedValues = Helper.ParseStringToIntArray(row["ai_speed"],';');
				var accValues = Helper.ParseStringToIntArray(row["ai_acc"],';');
				var nitroValues = Helper.ParseStringToIntArray(row["ai_nitro"],';');
				var tanksValues = Helper.ParseStringToIntArray(row["ai_tanks"],';');

				var aiCars = new List<MapAICarData>();
				for (int k = 0; k < aiModels.Length; k++) {
					var aiCar = new MapAICarData();
					aiCar.carId = aiModels[k];
					CarUpgradeLevels upgradeLevels = new CarUpgradeLevels();
					upgradeLevels.hp = hpValues[k];
					upgradeLevels.speed = speedValues[k];
					upgradeLevels.accel = accValues[k];
					upgradeLevels.nitroPower = nitroValues[k];
					upgradeLevels.nitroTanks = tanksValues[k];
					aiCar.upgradeLevels = upgradeLevels;

					aiCars.Add(aiCar);
				}

				aiData.aiCars = aiCars.ToArray();
			}

			// Named from the 1-based sibling position and race type, e.g. the third child running
			// a Duel becomes "3Duel".
			data.name = (data.transform.GetSiblingIndex()+1)+""+data.raceType;

		}

		// The key "tier"+(index+1) matches the file name read in LoadTiers.
		Data.SetFileVersion("tier"+(index+1),rawData[0]["content_ver"]);


	
	}

	private RaceType ParseRaceType(string raceTypeName)
	{
		// The sheet spells the checkpoint type "Checkpoint"; any unknown name, including
		// differently cased ones, falls back to Classic.
		switch(raceTypeName)
		{
			case "Classic":
				return RaceType.Classic;
			case "Checkpoint":
				return RaceType.Checkpoints;
			case "Elimination":
				return RaceType.Elimination;
			case "Duel":
				return RaceType.Duel;
			case "Destruction":
				return RaceType.Destruction;
		}

		return RaceType.Classic;
	}

	private GoalTrophy GetTrophyByIndex(int index)
	{
		// Indexes above 2 get no trophy.
		switch(index)
		{
			case 0:
				return GoalTrophy.Gold;
			case 1: 
				return GoalTrophy.Silver;
			case 2:
				return GoalTrophy.Bronze;
		}
		return GoalTrophy.None;
	}

	public void LoadAchievements()
	{
		var tsvAchievements = GetRawData("achievements");

		for (int i = 0; i < tsvAchievements.Count; i++) {
			var row = tsvAchievements[i];
			// An unknown achiev_id makes ToEnum throw, stopping the load; ids absent from the
			// manager are skipped.
			var id = row["achiev_id"].ToEnum<AchievementID>();
			var achievement = System.Array.Find(Data.achievementManager.achievements,a => a.id == id);
			if(achievement)
			{
				achievement.order = row["achiev_order"].ToInt();
				achievement.name = row["achiev_name"];
				achievement.reward = new Reward(row["achiev_soft"].ToInt(),row["achiev_hard"].ToInt(),row["achiev_exp"].ToInt());
			}
		}

		Data.SetFileVersion("achievements",tsvAchievements[0]["content_ver"]);
	}

	public void LoadShop()
	{

		var rows = GetRawData("shop");

		// The shop list is rebuilt from scratch and replaces the previous array.
		List<ShopData> newItems = new List<ShopData>();
		for (int i = 0; i < rows.Count; i++) {
			var row = rows[i];
			var shopItem = new ShopData();
			shopItem.id = row["inap_id"];
			shopItem.order = row["inap_order"].ToInt();
			shopItem.softReward = row["soft_amount"].ToInt();
			shopItem.hardReward = row["hard_amount"].ToInt();
			shopItem.disablesAds = row["no_ads"].ToBool();
			shopItem.isVideo = row["is_watch_video"].ToBool();
			shopItem.shopHeader = row["shop_header"];
			shopItem.shopLabel = row["shop_label"];
			// inap_graphic is 1-based: "1" gives picIndex 0.
			shopItem.picIndex = row["inap_graphic"].ToInt() - 1;
			shopItem.displayName = row["purchase_name"];
			// Either "not enough currency" flag marks the item as best in that case.
			shopItem.isBestWhenNotEnoughCurrency = row["inap_not_enough_soft"].ToBool() || row["inap_not_enough_hard"].ToBool();
			newItems.Add(shopItem);
		}

		// Creates the manager under DataManager when missing; LoadIAPDefinitions and LoadIAPPrices
		// rely on it existing.
		if(!Data.shopDataManager)
		{
			var manager = new GameObject("ShopDataManager");
			manager.transform.parent = Data.transform;

			ShopDataManager shopDataManager = manager.AddComponent<ShopDataManager>();

			Data.shopDataManager = shopDataManager;
		}
		Data.shopDataManager.shopItems = newItems.ToArray();

		Data.SetFileVersion("shop",rows[0]["content_ver"]);
	}

	public void LoadPromoPacks()
	{

		var manager = Data.promoPackManager;
		var rows = GetRawData("promo_packs");


		MIVEFEN.GoogleDriveAccess.TSVData.Row firstRow = rows[0];
		// Both requirement sets come from the first row: reqs[0] from the plain columns, reqs[1]
		// from the car_pack_ ones.
		manager.reqs[0].Set(firstRow["min_session"].ToInt(), firstRow["min_games"].ToInt(), firstRow["min_game_balance"].ToInt(), firstRow["max_session_ask"].ToInt());
		manager.reqs[1].Set(firstRow["car_pack_min_session"].ToInt(), firstRow["car_pack_min_games"].ToInt(), firstRow["car_pack_min_game_balance"].ToInt(), firstRow["car_pack_max_session_ask"].ToInt());
		for (int i = 0; i < rows.Count; i++) {

			var row = rows[i];
			// Packs are matched by row position, so manager.packs needs at least as many entries
			// as the table has rows.
			var data = manager.packs[i];
			data.isStarter = row["is_starter"].ToBool();
			data.id = row["pack_id"];
			data.carId = row["car_id"];
			data.minimumRace = row["min_race"].ToInt();
			data.cashAmount = row["cash_amount"].ToInt();
			data.vipAmount = row["hard_amount"].ToInt();
			data.durationHours = row["pack_duration"].ToInt();
			data.infiniteEnergy = row["infinite_energy"].ToBool();
			data.iapId = row["iap_id"];
		}
		Data.SetFileVersion("promo_packs",rows[0]["content_ver"]);
	}

	public void LoadExtraIAPs()
	{

		var rows = GetRawData("iap");
		for (int i = 0; i < rows.Count; i++) {
			var row = rows[i];
			var data = Data.carDataManager.Find(row["car_id"]);

			data.purchaseId = row["car_purchase_iap_id"];
			data.upgradePurchaseId = row["car_upgrade_iap_id"];
			data.disableAdsWhenPurchasedViaIAP = row["no_ads_car"].ToBool();
			data.disableAdsWhenUpgradedViaIAP = row["no_ads_upgrades"].ToBool();
		}

		Data.SetFileVersion("iap",rows[0]["content_ver"]);
	}

	public void LoadIAPDefinitions()
	{
		var rows = GetRawData("sku");

		List<IAPDefinition> items = new List<IAPDefinition>();
		for (int i = 0; i < rows.Count; i++) {
			var row = rows[i];
			var item = new IAPDefinition();
			item.id = row["iap_id"];
			item.sku = row["sku"];
			// Only the exact value "C" means consumable; anything else is non-consumable.
			item.type = row["consumable"] == "C" ? IAPDefinition.IAPType.Consumable : IAPDefinition.IAPType.NonConsumable;
			items.Add(item);
		}

		Data.shopDataManager.SetCurrentPlatformIAPs(items.ToArray());

		Data.SetFileVersion("sku",rows[0]["content_ver"]);
	}

	public void LoadIAPPrices()
	{

		var rows = GetRawData("prices");

		var items = Data.shopDataManager.GetCurrentPlatformIAPs();

		for (int i = 0; i < rows.Count; i++) {
			var row = rows[i];
			var id = row["iap_id"];

			// Prices for ids not among the current platform's IAPs are ignored.
			var item = Array.Find(items,definition => definition.id == id);
			if(item != null)
			{
				item.referencePrice = row["iap_price"].ToFloat();
			}
		}

		Data.SetFileVersion("prices",rows[0]["content_ver"]);
	}

	public void LoadEverything()
	{
		
		LoadCars();
		LoadSteering();
		LoadFuel();

		LoadTiers();

		LoadAchievements();

		LoadShop();

		LoadPromoPacks();
		LoadExtraIAPs();
		LoadIAPDefinitions();
		LoadIAPPrices();
	}

	private MIVEFEN.GoogleDriveAccess.TSVData GetRawData(string fileName)
	{
		// The editor reads local tables through TSVManager; builds fetch the file for the content
		// version string, e.g. "1.2.0", and parse it, passing 3 to the parser.
		if(Application.isEditor)
		{
			return TSVManager.Instance.LoadTSV(fileName);
		}
		else
		{
			var rawText = SwrveManager.Instance.LoadFileContents(version.ToString(),fileName);
			return MIVEFEN.GoogleDriveAccess.TSVData.GetDataFromTSVText(rawText, 3);
		}
	}

	private void LoadProperty(FloatDataProperty property, string propertyName, MIVEFEN.GoogleDriveAccess.TSVData.Row row)
	{
		// Column names are built from the prefix: "speed" reads speed_lvl, speed_upgrade_soft,
		// speed_upgrade_hard, speed_value, speed_upgrade_time and speed_power_gain. This overload
		// parses the value with ToFloat.
		property.SetupLevel(row[propertyName+"_lvl"].ToInt(),
			new Price(row[propertyName+"_upgrade_soft"].ToInt(),row[propertyName+"_upgrade_hard"].ToInt()),
			row[propertyName+"_value"].ToFloat(),
			row[propertyName+"_upgrade_time"].ToInt(),
			GetSkipPrice(propertyName,row),row[propertyName+"_power_gain"].ToInt());
	}

	private void LoadProperty(IntDataProperty property, string propertyName, MIVEFEN.GoogleDriveAccess.TSVData.Row row)
	{
		// Same columns as the float overload, but the value is parsed with ToInt.
		property.SetupLevel(row[propertyName+"_lvl"].ToInt(),
			new Price(row[propertyName+"_upgrade_soft"].ToInt(),row[propertyName+"_upgrade_hard"].ToInt()),
			row[propertyName+"_value"].ToInt(),
			row[propertyName+"_upgrade_time"].ToInt(),
			GetSkipPrice(propertyName,row),row[propertyName+"_power_gain"].ToInt());
	}

	private void LoadExtraFuelData(ExtraFuelData[] data, MIVEFEN.GoogleDriveAccess.TSVData.Row row)
	{
		// fuel_lvl is used directly as the index and must be below the length LoadFuel resized the
		// array to.
		var index = row["fuel_lvl"].ToInt();

		data[index] = new ExtraFuelData(
			row["refill_time"].ToInt(),
			Price.WithVip(row["skip_refill_cost_hard"].ToInt()));
	}

	private Price GetSkipPrice(string propertyName, MIVEFEN.GoogleDriveAccess.TSVData.Row row)
	{
		// Both skip columns are optional and read as 0 when absent: "acc" looks for
		// skip_acc_upgrade_cost_soft and skip_acc_upgrade_cost.
		var keySoft =  "skip_"+propertyName+"_upgrade_cost_soft";
		var keyHard = "skip_"+propertyName+"_upgrade_cost";
		return new Price(
			row.ContainsKey(keySoft) ? row[keySoft].ToInt():0,
			row.ContainsKey(keyHard) ? row[keyHard].ToInt():0
		);
	}
}
