using UnityEngine;

/// <summary>
/// An opponent's truck: drives from waypoint to waypoint at a top speed set by its difficulty, and
/// counts a lap each time it reaches the last waypoint, on the finish line.
/// </summary>
public class Vehicleia : MonoBehaviour {

	// 1 is the fastest, 3 the slowest.
	public int difficulty = 2;
	public truckClass truckClassReference;
	public float reach = 8f;

	private float lapStart;
	private bool racing;
	private Rigidbody body;

	void Start () {
		body = GetComponent<Rigidbody>();
		truckClassReference.lap = 1;
		truckClassReference.totalTime = Vehicle.unfinished;
	}

	void Update () {
		if(Vehicle.holdStill(body))
		{
			return;
		}
		game_manager_script gm = Singleton<game_manager_script>.Instance;
		if(!racing)
		{
			racing = true;
			lapStart = Time.time;
		}

		if(Vehicle.followWaypoints(truckClassReference, transform.position, reach))
		{
			truckClassReference.bestLap = Mathf.Min(truckClassReference.bestLap, Time.time - lapStart);
			lapStart = Time.time;
			truckClassReference.lap++;
			if(truckClassReference.lap == gm.lapMax + 1)
			{
				truckClassReference.totalTime = gm.timer;
			}
		}

		Vector3 toTarget = gm.waypoints[truckClassReference.curvePoint].position - transform.position;
		transform.eulerAngles = new Vector3(0, Mathf.Atan2(toTarget.x, toTarget.z) * Mathf.Rad2Deg, 0);
		body.velocity = transform.forward * (36f - 4f * difficulty);
	}
}
