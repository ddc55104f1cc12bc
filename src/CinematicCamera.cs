/*
 * Forwards the end of the pre-race cinematic to the track's start locations.
 */
using UnityEngine;

public class CinematicCamera : MonoBehaviour {

	public TrackStartingLocations startLocs;
	
	void PreRaceCinematicFinished() {
		startLocs.PreRaceCameraFinished();
	}

}
