using UnityEngine;

public class Car : MonoBehaviour
{
	public enum DamageSource
	{
		Car,
		ObstacleCar,
		Track
	}

	/// <summary>
	/// Layer of the car's mesh collider after a reset, until AfterRestartCheck moves it back to 30.
	/// </summary>
	private const int resetLayer = 31;

	public int id;
	public bool isPlayer;
	public int hitPoints;
	public int maxHitPoints;
	public Transform cameraLookPoint;

	/// <summary>
	/// AI cars take no damage until they have touched another car.
	/// </summary>
	private bool damageForAI;

	public void CarLanded(float timeAirborne)
	{
		FollowCamera.instance.ShakeForTarget(id, Mathf.Clamp01(timeAirborne));
	}

	public void WallHit(float angleToWall, float speed)
	{
		FollowCamera.instance.ShakeForTarget(id, Mathf.Abs(angleToWall) / 90f);
	}

	public void EnableDamageForAI()
	{
		damageForAI = true;
	}

	/// <summary>
	/// A Destruction race takes out a car whose hit points reach 0.
	/// </summary>
	public void HitReceived(int damage, DamageSource source)
	{
		if ((!isPlayer && !damageForAI) || hitPoints <= 0)
		{
			return;
		}
		hitPoints = Mathf.Max(hitPoints - damage, 0);
		FollowCamera.instance.ShakeForTarget(id, damage);
		if (isPlayer)
		{
			RaceData.current.playerReceivedAnyDamage = true;
		}
		if (hitPoints == 0 && RaceData.current.raceType == RaceType.Destruction)
		{
			TrackController.instance.RemoveRacer(id, true);
		}
	}

	public void Heal()
	{
		hitPoints = maxHitPoints;
	}

	/// <summary>
	/// Puts the car back on the route at the last point it passed; it blinks and passes through
	/// other cars until AfterRestartCheck finds the place clear.
	/// </summary>
	public void ResetMe()
	{
		GetComponent<Drivetrain>().Reset(TrackController.instance.GetLastPoint(id));
		GetComponentInChildren<MeshCollider>().gameObject.layer = resetLayer;
		gameObject.GetOrAddComponent<AfterRestartCheck>().PulseStart();
	}

	public string GetDebugString()
	{
		return hitPoints + "/" + maxHitPoints;
	}
}
