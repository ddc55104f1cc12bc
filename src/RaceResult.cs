/*
 * Result for one racer; a racerID of -1 means unset.
 */
using UnityEngine;

public class RaceResult 
{
	public int racerID = -1;
	public float time;
	public int otherGoalCount;
	public bool cancelled;
	public bool destroyed;
	
	public bool IsSet() { return racerID != -1; }
}
