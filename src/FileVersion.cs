/*
 * Pairs a table file name with its Version; ToString gives e.g. "[FileVersion: fuel -> 1.2.0]".
 */
using UnityEngine;

using System;

[Serializable]
public class FileVersion
{
	public string fileName;
	public Version version;

	public override string ToString ()
	{
		return string.Format ("[FileVersion: {0} -> {1}]", fileName, version);
	}
	
}
