using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Follows every racer along the route points: laps, progress and positions, and ends the race by
/// the mode's rule. A racer passes a point by crossing its forward plane within pointRadius; the
/// grid lies before point 0, so the first pass of point 0 starts lap 1.
/// </summary>
public class TrackController : MonoBehaviour
{
	public static TrackController instance;

	public int racerCount;
	public float pointRadius = 20f;

	public LapDisplay lapDisplay;
	public BestLapTimeDisplay bestLapTimeDisplay;
	public TextMesh positionDisplay;

	private Car[] cars;
	private Transform[] points;
	private int laps;
	private RaceType raceType;

	private int[] passed;
	private float[] times;
	private bool[] destroyed;
	private List<int> finished = new List<int>();
	private List<int> removed = new List<int>();

	private float startTime;
	private float lapStartTime;
	private float bestLapTime = float.MaxValue;
	private bool running;

	public bool IsRunning
	{
		get { return running; }
	}

	void Awake()
	{
		instance = this;
	}

	public void Init(Car[] cars, Transform[] points, int laps, RaceType raceType)
	{
		this.cars = cars;
		this.points = points;
		this.laps = laps;
		this.raceType = raceType;
		racerCount = cars.Length;
		passed = new int[racerCount];
		times = new float[racerCount];
		destroyed = new bool[racerCount];
		lapDisplay.Init(laps);
	}

	public void StartRace()
	{
		startTime = lapStartTime = Time.time;
		running = true;
	}

	void Update()
	{
		if (!running)
		{
			return;
		}
		for (int i = 0; i < racerCount; i++)
		{
			if (IsRacing(i))
			{
				Vector3 offset = cars[i].transform.position - GetNextPoint(i).position;
				if (offset.sqrMagnitude < pointRadius * pointRadius && Vector3.Dot(offset, GetNextPoint(i).forward) > 0f)
				{
					passed[i]++;
					if (passed[i] > 1 && (passed[i] - 1) % points.Length == 0)
					{
						LapFinished(i);
					}
				}
			}
		}
		if (running)
		{
			positionDisplay.text = (GetStandings().IndexOf(0) + 1) + "/" + racerCount;
		}
	}

	void LapFinished(int racer)
	{
		int lap = (passed[racer] - 1) / points.Length;
		if (cars[racer].isPlayer)
		{
			float lapTime = Time.time - lapStartTime;
			lapStartTime = Time.time;
			if (lapTime < bestLapTime)
			{
				bestLapTime = lapTime;
				bestLapTimeDisplay.Set(Timer.FormatTime(bestLapTime));
			}
		}
		// Checkpoint races end by their checkpoints, not by laps.
		if (lap < laps || raceType == RaceType.Checkpoints)
		{
			if (cars[racer].isPlayer)
			{
				lapDisplay.Set(lap);
			}
			return;
		}
		times[racer] = Time.time - startTime;
		finished.Add(racer);
		// In a duel the first to finish ends the race.
		if (cars[racer].isPlayer || raceType == RaceType.Duel)
		{
			EndRace();
		}
	}

	bool IsRacing(int racer)
	{
		return !finished.Contains(racer) && !removed.Contains(racer);
	}

	public Transform GetNextPoint(int racer)
	{
		return points[passed[racer] % points.Length];
	}

	public Transform GetLastPoint(int racer)
	{
		return points[(passed[racer] + points.Length - 1) % points.Length];
	}

	/// <summary>
	/// Share of the whole race done, from the points passed and the way to the next point; below 0
	/// before the start line.
	/// </summary>
	public float GetRacerProgress(int racer)
	{
		Vector3 next = GetNextPoint(racer).position;
		float segment = Vector3.Distance(GetLastPoint(racer).position, next);
		float along = Mathf.Clamp01(1f - Vector3.Distance(cars[racer].transform.position, next) / segment);
		return (passed[racer] - 1 + along) / (points.Length * laps);
	}

	/// <summary>
	/// Racer ids by place: finishers in finishing order, then the racers still going by progress,
	/// then the removed ones, the last removed first.
	/// </summary>
	public List<int> GetStandings()
	{
		List<int> racing = new List<int>();
		for (int i = 0; i < racerCount; i++)
		{
			if (IsRacing(i))
			{
				racing.Add(i);
			}
		}
		racing.Sort((a, b) => GetRacerProgress(b).CompareTo(GetRacerProgress(a)));
		List<int> standings = new List<int>(finished);
		standings.AddRange(racing);
		for (int i = removed.Count - 1; i >= 0; i--)
		{
			standings.Add(removed[i]);
		}
		return standings;
	}

	public int GetLastRacer()
	{
		List<int> standings = GetStandings();
		return standings[racerCount - removed.Count - 1];
	}

	/// <summary>
	/// Takes a racer out (eliminated, or destroyed by damage). The race ends when it is the player
	/// or only one racer is left.
	/// </summary>
	public void RemoveRacer(int racer, bool isDestroyed)
	{
		removed.Add(racer);
		destroyed[racer] = isDestroyed;
		times[racer] = Time.time - startTime;
		cars[racer].GetComponent<Drivetrain>().forcedStop = true;
		if (cars[racer].isPlayer || racerCount - removed.Count - finished.Count == 1)
		{
			EndRace();
		}
	}

	/// <summary>
	/// Writes the places into RaceData.current. Racers still going behind a finisher get the time
	/// their progress points to; with no finisher, the race time.
	/// </summary>
	public void EndRace()
	{
		if (!running)
		{
			return;
		}
		running = false;
		float raceTime = Time.time - startTime;
		List<int> standings = GetStandings();
		RaceData raceData = RaceData.current;
		for (int place = 0; place < racerCount; place++)
		{
			int racer = standings[place];
			RaceResult result = raceData.racerResults[place];
			result.racerID = racer;
			result.destroyed = destroyed[racer];
			if (!IsRacing(racer))
			{
				result.time = times[racer];
			}
			else
			{
				result.time = finished.Count > 0 ? raceTime / Mathf.Max(GetRacerProgress(racer), 0.01f) : raceTime;
			}
		}
		GameController.instance.RaceFinished();
	}
}
