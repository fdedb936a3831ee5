using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The player's truck: drives from the input manager's throttle and steer, follows its progress along
/// the waypoints and counts a lap when the checkpoints have been taken in order.
/// </summary>
public class Vehicle : MonoBehaviour {

	// The player's input this frame.
	public static float steer;
	public static float throttle;

	public truckClass truckClassReference;

	public float acceleration = 12f;
	public float topSpeed = 35f;
	public float reverseSpeed = 10f;
	public float drag = 5f;
	// Degrees a second at full steer.
	public float turnRate = 100f;
	// A waypoint is reached within this distance.
	public float reach = 8f;

	// A total time of 3000 s or more is shown as "---": the truck has not finished.
	public const float unfinished = 3000f;

	private float speed;
	private int nextCheckpoint = 1;
	private bool racing;
	private Rigidbody body;

	void Start () {
		body = GetComponent<Rigidbody>();
		truckClassReference.totalTime = unfinished;
	}

	void Update () {
		steer = InputManagerIphone.Instance.steer;
		throttle = InputManagerIphone.Instance.throttle;

		if(holdStill(body))
		{
			return;
		}
		game_manager_script gm = Singleton<game_manager_script>.Instance;
		if(!racing)
		{
			// First frame of the race: the timers start with lap 1.
			racing = true;
			gm.startTimer();
			gm.startLapTimer();
			gm.lapNum = 1;
			truckClassReference.lap = 1;
		}

		float dt = Time.deltaTime;
		if(throttle != 0)
		{
			speed += throttle * acceleration * dt;
		}
		else
		{
			speed = Mathf.MoveTowards(speed, 0, drag * dt);
		}
		speed = Mathf.Clamp(speed, -reverseSpeed, topSpeed);
		transform.Rotate(0, steer * turnRate * dt * Mathf.Clamp01(Mathf.Abs(speed) / 5), 0);
		body.velocity = transform.forward * speed;
		gm.vitesse = Mathf.RoundToInt(Mathf.Abs(speed) * 3.6f);

		followWaypoints(truckClassReference, transform.position, reach);
		checkLap(gm);
	}

	/// <summary>
	/// Checkpoints count in order, 1, 2, ... and last 0, the finish line, which ends the lap.
	/// </summary>
	void checkLap(game_manager_script gm)
	{
		if(!gm.checkpoints[nextCheckpoint].bounds.Contains(transform.position))
		{
			return;
		}
		if(nextCheckpoint != 0)
		{
			nextCheckpoint = (nextCheckpoint + 1) % gm.checkpoints.Count;
			return;
		}
		truckClassReference.bestLap = Mathf.Min(truckClassReference.bestLap, gm.lapTimer);
		gm.stopLapTimer();
		gm.lapNum++;
		truckClassReference.lap = gm.lapNum;
		gm.startLapTimer();
		nextCheckpoint = 1;

		if(gm.lapNum == gm.lapMax + 1)
		{
			truckClassReference.totalTime = gm.timer;
			Singleton<scene_manager_script>.Instance.pos = gm.pos;
			Singleton<scene_manager_script>.Instance.score = truckClassReference.totalTime;
		}
	}

	/// <summary>
	/// Holds a truck still during the countdown and the pause; true while it is held.
	/// </summary>
	public static bool holdStill(Rigidbody body)
	{
		game_manager_script gm = Singleton<game_manager_script>.Instance;
		if(!gm.raceInit && !gm.pause_bool)
		{
			return false;
		}
		body.velocity = Vector3.zero;
		return true;
	}

	/// <summary>
	/// Sets the truck's curve point and its distance; within reach it heads for the next waypoint, and
	/// after the last one, on the finish line, back to 0. True when the last one was just reached.
	/// </summary>
	public static bool followWaypoints(truckClass truck, Vector3 position, float reach)
	{
		List<Transform> waypoints = Singleton<game_manager_script>.Instance.waypoints;
		truck.curvePointDist = Vector3.Distance(position, waypoints[truck.curvePoint].position);
		if(truck.curvePointDist > reach)
		{
			return false;
		}
		bool last = truck.curvePoint == waypoints.Count - 1;
		truck.curvePoint = last ? 0 : truck.curvePoint + 1;
		truck.curvePointDist = Vector3.Distance(position, waypoints[truck.curvePoint].position);
		return last;
	}
}
