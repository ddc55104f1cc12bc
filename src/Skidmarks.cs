using UnityEngine;

/// <summary>
/// Skid marks of one wheel, kept in a ring of maxMarks; each mark links to the one before it so
/// consecutive marks join into a strip.
/// </summary>
public class Skidmarks : MonoBehaviour
{
	public Material material;
	public float width;
	public int maxMarks = 128;

	private Vector3[] positions;
	private Vector3[] normals;
	private float[] intensities;
	private int[] previous;

	private int next;

	public static Skidmarks CreateSkidmarks(string name, Material material, float width)
	{
		Skidmarks skidmarks = new GameObject("Skidmarks" + name).AddComponent<Skidmarks>();
		skidmarks.material = material;
		skidmarks.width = width;
		return skidmarks;
	}

	void Awake()
	{
		positions = new Vector3[maxMarks];
		normals = new Vector3[maxMarks];
		intensities = new float[maxMarks];
		previous = new int[maxMarks];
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
		positions[index] = position;
		normals[index] = normal;
		intensities[index] = intensity;
		previous[index] = lastIndex;
		return index;
	}
}
