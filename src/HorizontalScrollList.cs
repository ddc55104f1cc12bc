using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lays elements out left to right under tf, elementLength + offset apart.
/// </summary>
public class HorizontalScrollList : Roller
{
	public float elementLength;
	public float offset;
	List<Transform> items = new List<Transform>();

	public void AddElement(Transform elementTF)
	{
		elementTF.parent = tf;
		elementTF.localPosition = new Vector3(items.Count * (elementLength + offset), 0f, 0f);
		items.Add(elementTF);
	}

	/// <summary>
	/// The first element starts at the left edge; a list shorter than the view is centred and
	/// cannot move.
	/// </summary>
	public void FitBoundsToLength()
	{
		float length = items.Count * (elementLength + offset) + offset;
		if (length < Device.UIRange * 2f)
		{
			start = -length / 2f + elementLength / 2f + offset;
			end = start;
		}
		else
		{
			start = -Device.UIRange + elementLength / 2f + offset;
			end = start - (length - 2f * Device.UIRange);
		}
		MoveToStart();
	}

	public void Clear()
	{
		foreach (Transform item in items)
		{
			Destroy(item.gameObject);
		}
		items.Clear();
		MoveToStart();
	}
}
