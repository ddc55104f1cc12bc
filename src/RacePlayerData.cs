/*
 * Pairs a racer's name with car parameters; PrefabName reads from carParams.
 */
using UnityEngine;

public class RacePlayerData {
	public string name;
	public CarParams carParams;
	
	public RacePlayerData() { }
	
	public RacePlayerData(string name, CarParams carParams) {
		this.name = name;
		this.carParams = carParams;
	}
	
	public string PrefabName { get { return carParams.prefabName; } }
}
