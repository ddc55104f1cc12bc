/*
 * Holds an AnimationFinished method whose body does nothing.
 */
using UnityEngine;

public class MenuCarShowcaseCameraCallback : MonoBehaviour
{
    private void AnimationFinished()
    {
    }
}
