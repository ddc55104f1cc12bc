/*
 * An empty component that adds no behaviour beyond being attached.
 */
using UnityEngine;

public class TrackType : MonoBehaviour
{
}
