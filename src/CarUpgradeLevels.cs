/*
 * Serializable upgrade levels of a car, one integer per stat.
 */
using System;

[Serializable]
public class CarUpgradeLevels
{
	public int speed;
	public int accel;
	public int nitroPower;
	public int nitroTanks;
	public int hp;
}
