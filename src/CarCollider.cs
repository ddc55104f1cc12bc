/*
 * Holds a reference to the Car that a collider belongs to.
 */
using UnityEngine;

public class CarCollider : MonoBehaviour {
	public Car car;
}
