/*
 * Runs the boot path from the command line and prints what was loaded. It resets EngineHost with
 * the data folder, writes the boot resources and registers the menu. It then boots and prints
 * loader progress, any manager error, file versions, cars and every mode's maps.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Starts the game as the player would: the loading scene, until the loader has hidden, then
/// prints what it loaded. Argument: the persistent data folder (default: the engine stand-in's,
/// $UNITY_PERSISTENT_DATA_PATH or a temp folder).
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		// Path.GetFullPath resolves a relative folder against the current directory; passing null
		// leaves the choice of folder to EngineHost.
		EngineHost.Reset(args.Length > 0 ? Path.GetFullPath(args[0]) : null);
		BootScene.WriteSwrveResources(BootScene.ContentUrl, BootScene.ContentVersion, BootScene.ContentKey);
		// Registered before Boot, so the menu scene and its prefabs already exist while the
		// loading scene runs.
		MenuScene.Register();
		bool done = BootScene.Boot();

		Console.WriteLine("loader done: " + done);
		// Each progress value is printed with up to three decimals, e.g. 0.33333 prints 0.333 and
		// 1 prints 1.
		Console.WriteLine("bar: " + string.Join(" ", BootScene.barProgress.Select(p => p.ToString("0.###"))));
		Console.WriteLine("SwrveManager.error: " + (string.IsNullOrEmpty(SwrveManager.Instance.error) ? "(none)" : SwrveManager.Instance.error));

		DataManager data = DataManager.Instance;
		Console.WriteLine("content version: " + data.MainVersion);
		foreach (FileVersion file in data.fileVersions)
		{
			Console.WriteLine("  " + file.fileName + " " + file.version);
		}

		Console.WriteLine("cars:");
		foreach (CarData car in data.carDataManager.datas)
		{
			Console.WriteLine("  " + car.id + " " + car.displayName + " price " + car.buyCost.Gold + " gold/" + car.buyCost.Vip + " vip");
			Console.WriteLine("    speed " + Levels(car.dtData.maxSpeed) + "; acc " + Levels(car.dtData.accelTime) + "; nitro " + Levels(car.nitroData.maxSpeed) + "; tanks " + Levels(car.nitroData.tanks) + "; fuel " + Levels(car.hitPoints) + (car.lastUpgradeIsInfiniteEnergy ? " (last: infinite)" : ""));
		}

		foreach (GameModeData mode in data.chapterDataManager.Default.gameModes)
		{
			Console.WriteLine("mode " + mode.modeName);
			foreach (MapData map in mode.maps)
			{
				Console.WriteLine("  " + map.name + " \"" + map.displayName + "\" " + map.raceType + ", laps " + map.laps);
				Console.WriteLine("    goal " + map.goal.type + ": " + string.Join(", ", map.goal.steps.Select(s => s.trophy + " at " + s.value + " = " + s.reward.Gold + "g/" + s.reward.Vip + "v/" + s.reward.Exp + "xp")));
				Console.WriteLine("    AI: " + (map.mapAIData.aiCars.Length == 0 ? "none" : string.Join(", ", map.mapAIData.aiCars.Select(a => a.carId + " (hp " + a.upgradeLevels.hp + ", speed " + a.upgradeLevels.speed + ", acc " + a.upgradeLevels.accel + ", nitro " + a.upgradeLevels.nitroPower + ", tanks " + a.upgradeLevels.nitroTanks + ")"))));
			}
		}
		// Exit code 0 when the loader finished, 1 otherwise.
		return done ? 0 : 1;
	}

	static string Levels(DataProperty property)
	{
		// One entry per level: the level's value, and from level 1 on its cost and upgrade time in
		// brackets, e.g. "10 12[50g/0v 30s]".
		return string.Join(" ", Enumerable.Range(0, property.LevelCount).Select(i => property.levelValues[i] + (i > 0 ? "[" + property.levelCosts[i].Gold + "g/" + property.levelCosts[i].Vip + "v " + property.levelUpgradeTimes[i] + "s]" : "")));
	}
}
