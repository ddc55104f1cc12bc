using UnityEngine;

/// <summary>
/// Skid marks of one wheel, numbered in a ring of maxMarks; Wheel passes the last number back so
/// consecutive marks join into a strip.
/// </summary>
public class Skidmarks : MonoBehaviour
{
	public Material material;
	public float width;
	public int maxMarks = 128;

	private int next;

	public static Skidmarks CreateSkidmarks(string name, Material material, float width)
	{
		Skidmarks skidmarks = new GameObject("Skidmarks" + name).AddComponent<Skidmarks>();
		skidmarks.material = material;
		skidmarks.width = width;
		return skidmarks;
	}

	/// <summary>
	/// Returns the new mark's index, or -1 when there is no skid, which ends the strip.
	/// </summary>
	public int AddSkidMark(Vector3 position, Vector3 normal, float intensity, int lastIndex)
	{
		if (intensity <= 0f)
		{
			return -1;
		}
		int index = next;
		next = (next + 1) % maxMarks;
		return index;
	}
}
