/*
 * Plays the trailer full screen after a 0.2 s wait on click; a static flag blocks a new start
 * until two frames after the player call returns.
 */
using UnityEngine;
using System.Collections;

public class PlayIntro : MonoBehaviour {
    static bool working;


    void OnMouseDown() {
        if (!working) {
            StartCoroutine(PlayStreamingVideo("Trailer.mp4"));
        }
    }

    IEnumerator PlayStreamingVideo(string url) {
        working = true;
        yield return new WaitForSeconds(0.2f);

        Handheld.PlayFullScreenMovie(url, Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFill);

        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        working = false;
    }
}
