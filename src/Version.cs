/*
 * Three-part version number that compares part by part, most significant first, and converts to
 * and from dotted strings.
 */
using UnityEngine;
using System;

[Serializable]
public struct Version : IComparable<Version>, IEquatable<Version>
{
	public int milestone;
	public int content;
	public int variation;

	public Version (int milestone, int content, int variation)
	{
		this.milestone = milestone;
		this.content = content;
		this.variation = variation;
	}

	/// <summary>
	/// Equal only when all three parts match.
	/// </summary>
	public bool Equals (Version other)
	{
		return CompareTo (other) == 0;
	}

	/// <summary>
	/// Parts are compared as numbers, not text: 1.2.0 against 1.10.0 has equal milestones, then 2
	/// &lt; 10, so it returns -1.
	/// </summary>
	public int CompareTo (Version other)
	{
		if (milestone != other.milestone) {
			return milestone > other.milestone ? 1 : -1;
		}

		if (content != other.content) {
			return content > other.content ? 1 : -1;
		}

		if (variation != other.variation) {
			return variation > other.variation ? 1 : -1;
		}

		return 0;
	}

	public bool IsGreaterThan (Version otherVersion)
	{
		return CompareTo (otherVersion) > 0;

	}

	public bool IsEqualTo (Version otherVersion)
	{
		return CompareTo (otherVersion) == 0;
	}

	public bool IsLowerThan (Version otherVersion)
	{
		return CompareTo (otherVersion) < 0;
	}

	public static bool TryParse (string versionString, out Version version)
	{
		version = new Version ();
		string [ ]refVersionArray = versionString.Trim ().Split ('.');

		bool success = true;
		success = success && refVersionArray.Length > 0 && int.TryParse (refVersionArray [0], out version.milestone);
		if (!success) {
			return success;
		}

		success = success && refVersionArray.Length > 1 && int.TryParse (refVersionArray [1], out version.content);
		if (!success) {
			return success;
		}

		success = success && refVersionArray.Length > 2 && int.TryParse (refVersionArray [2], out version.variation);
		if (!success) {
			return success;
		}

		return success;
	}

	public override string ToString ()
	{
		// Produces the dotted form, e.g. "1.2.3", that TryParse reads back.
		return milestone + "." + content + "." + variation;
	}
}
