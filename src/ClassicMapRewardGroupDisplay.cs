/*
 * A MapRewardGroupDisplay subclass that adds no members of its own.
 */
using UnityEngine;

public class ClassicMapRewardGroupDisplay : MapRewardGroupDisplay
{

}
