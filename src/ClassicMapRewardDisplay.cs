/*
 * A MapRewardDisplay subclass that adds no members of its own.
 */
using UnityEngine;

public class ClassicMapRewardDisplay : MapRewardDisplay
{

}
