/*
 * Builds the active race route from path segments. Setup joins a variant's parts in order, some of
 * them reversed, into one point array, turns on the paths it used and turns off the rest, and
 * collects the points of the unused paths. The variant also selects which extra colliders stay
 * active and which colliders' track arrows are reversed. A track with a single path skips all of
 * this and uses that path's points as they are.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TrackPaths : MonoBehaviour {

	public TrackPath[] paths;
	public TrackPathVariant[] pathVariants;
	public GameObject[] extraColliders;
	
	[Serializable]
	public class TrackPathVariant {
		public TrackPathVariantPart[] pathParts;
		public int[] collidersIndices;
		public int[] reverseArrowIndices;
	}
	
	[Serializable]
	public class TrackPathVariantPart {
		public int index;
		public bool reverse;
	}
	
	private Transform[] points;
	private Transform[] inactivePoints;
	
	public void Setup(int variantIndex) {
		
		// Out-of-range indices pick the nearest variant, so 5 with three variants uses index 2.
		variantIndex = Mathf.Clamp(variantIndex, 0, pathVariants.Length - 1);
		
		Setup(pathVariants[variantIndex]);
	}
	
	public void Setup(TrackPathVariant variant) {
		
		// Collider and arrow settings are skipped in this case too.
		if(paths.Length == 1) {
			points = paths[0].GetPoints();
			inactivePoints = new Transform[0];
			return;
		}
		
		var partsToAdd = variant.pathParts;
		
		// numsToRemove starts with every path index and ends with the ones no part used.
		var numsToRemove = Helper.GetOrderedIntList(0, paths.Length);
		var activePointList = new List<Transform>();
			
		for(int i = 0; i < partsToAdd.Length; i++) {
			// Part indices are one-based, so part index 1 refers to paths[0].
			var index = partsToAdd[i].index - 1;
			var newPoints = paths[index].GetPoints();
			if(partsToAdd[i].reverse) {
				System.Array.Reverse(newPoints);
			}
			// adjust orientation of endpoint
			if(activePointList.Count > 0) {
				if(newPoints.Length > 0) {
					// Turns the previous part's last point toward this part's first point so the
					// joint faces along the route.
					activePointList[activePointList.Count - 1].LookAt(newPoints[0]);
				}
			}
			activePointList.AddRange(newPoints);
			
			paths[index].Toggle(true);
			numsToRemove.Remove(index);
		}
		
		var inactivePointList = new List<Transform>();
		
		for(int i = 0; i < numsToRemove.Count; i++) {
			var path = paths[numsToRemove[i]];
			path.Toggle(false);
			inactivePointList.AddRange(path.GetPoints());
		}
		
		// This needs more than two points, so short routes keep their last point's orientation.
		if(activePointList.Count > 2) {
			// adjust the orientation of the last point
			activePointList[activePointList.Count - 1].LookAt(activePointList[0]);
		}
		
		points = activePointList.ToArray();
		inactivePoints = inactivePointList.ToArray();
		
		var extraColls = variant.collidersIndices;
		// An empty collider list leaves every extra collider as it was.
		if(extraColls.Length > 0) {
			var collNumsToRemove = Helper.GetOrderedIntList(0, extraColliders.Length);
			for(int i = 0; i < extraColls.Length; i++) {
				var collIndex = extraColls[i];
				extraColliders[collIndex].SetActive(true);
				collNumsToRemove.Remove(collIndex);
			}
			for(int i = 0; i < collNumsToRemove.Count; i++) {
				extraColliders[collNumsToRemove[i]].SetActive(false);
			}
		}
		
		// reverse the arrow on specified colliders
		var reversedArrows = variant.reverseArrowIndices;
		if(reversedArrows.Length > 0) {
			for(int i = 0; i < reversedArrows.Length; i++) {
				extraColliders[reversedArrows[i]].GetComponentInChildren<TrackArrow>().Reverse();
			}
		}
	}
	
	public void Disable() {
		foreach(var path in paths) {
			path.Toggle(false);
		}
	}
	
	public Transform[] GetPoints() {
		return points;
	}
}
