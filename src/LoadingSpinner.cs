/*
 * Rotates each spinner about z at speeds[i] degrees per second, so speeds must be at least as long
 * as spinners.
 */
using UnityEngine;

public class LoadingSpinner : MonoBehaviour {

    public Transform[] spinners;
    public float[] speeds;

    // Update is called once per frame
    void Update()
    {
        for (int i = 0; i < spinners.Length; i++)
        {
            spinners[i].Rotate(0, 0, speeds[i] * Time.deltaTime);
        }
    }
}
