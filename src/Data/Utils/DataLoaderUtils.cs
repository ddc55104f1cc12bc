/*
 * Extension helpers that turn raw TSV cell strings into bools, ints, floats and enums, group TSV
 * rows by a key, and clear a Transform's children. Each parser except ToEnum returns 0 or false on
 * bad input instead of throwing, so a missing or malformed cell reads the same as a real zero.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using MIVEFEN.GoogleDriveAccess;

namespace Data.Utils
{
	public static class DataLoaderUtils
	{

		/// <summary>
		/// Decimal-comma format, tried first by ToFloat; altFloatFormatInfo below is the
		/// decimal-point fallback.
		/// </summary>
		static System.Globalization.NumberFormatInfo floatFormatInfo;
		static System.Globalization.NumberFormatInfo altFloatFormatInfo;

		/// <summary>
		/// InvariantInfo is read-only, so each format is a Clone (a writable copy) before its
		/// separator is changed.
		/// </summary>
		static DataLoaderUtils()
		{
			floatFormatInfo = (System.Globalization.NumberFormatInfo) System.Globalization.NumberFormatInfo.InvariantInfo.Clone();
			floatFormatInfo.NumberDecimalSeparator = ",";
			altFloatFormatInfo = (System.Globalization.NumberFormatInfo) System.Globalization.NumberFormatInfo.InvariantInfo.Clone();
			altFloatFormatInfo.NumberDecimalSeparator = ".";
		}

		public static bool ToBool(this string rawString)
		{
			// Only the exact string "1" is true; "true", "01", " 1" and null are all false.
			return rawString == "1";
		}

		public static int ToInt(this string rawString)
		{
			int result;


			// Null, empty, non-numeric or out-of-range text all yield 0.
			return int.TryParse (rawString, out result) ? result : 0;
		}

		public static int GetInt(this MIVEFEN.GoogleDriveAccess.TSVData.Row row, string key)
		{
			string result;
			// A row without the column yields 0, the same as a cell holding "0".
			return row.TryGetValue(key, out result) ? result.ToInt() : 0;
		}

		public static float ToFloat(this string rawString)
		{

			float result;

			// The comma format must come first: under the dot format a comma counts as a thousands
			// separator, so "1,5" would read as 15 instead of 1.5. "1.5" fails this attempt and is
			// read by the next one.
			if(float.TryParse(rawString,System.Globalization.NumberStyles.Any,floatFormatInfo,out result))
			{
				return result;
			}

			if(float.TryParse(rawString,System.Globalization.NumberStyles.Any,altFloatFormatInfo,out result))
			{
				return result;
			}

			return 0f;
		}

		public static T ToEnum<T>(this string rawString)
		{
			// Enum.Parse is case-sensitive and throws on null or on a name the enum lacks.
			return (T)Enum.Parse(typeof(T),rawString);
		}

		public static void DestroyAllChildren(this Transform transform)
		{
			// Walks backwards so that DestroyImmediate, which detaches the child at once, never
			// shifts an index still to be visited.
			for(int i = transform.childCount-1;i>=0;i--)
			{
				// Destroy cannot be used in edit mode, so outside play mode the children are
				// removed with DestroyImmediate.
				if (Application.isPlaying)
				{
					UnityEngine.Object.Destroy(transform.GetChild(i).gameObject);
				}
				else
				{
					UnityEngine.Object.DestroyImmediate(transform.GetChild(i).gameObject);
				}
			}
		}

		public static Dictionary<T, List<MIVEFEN.GoogleDriveAccess.TSVData.Row>> GetGroupedRows<T>(this TSVData tsvData, Func<MIVEFEN.GoogleDriveAccess.TSVData.Row,T> keySelector)
		{
			// Rows keep their table order inside each group; a selector returning null throws,
			// since Dictionary rejects null keys.
			Dictionary<T, List<MIVEFEN.GoogleDriveAccess.TSVData.Row>> result = new Dictionary<T, List<MIVEFEN.GoogleDriveAccess.TSVData.Row>>();

			for(int i = 0;i < tsvData.Count;i++)
			{
				var row = tsvData[i];
				List<MIVEFEN.GoogleDriveAccess.TSVData.Row> current;
				var rowKey = keySelector(row);
				if(!result.TryGetValue(rowKey,out current))
				{
					current = new List<MIVEFEN.GoogleDriveAccess.TSVData.Row>();
					result.Add(rowKey,current);
				}

				current.Add(row);
			}

			return result;
		}
	}
}
