/*
 * On Awake, replaces the game manager's waypoint list with each direct child transform, in order.
 */
using UnityEngine;

public class feeder_waypoint_script : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		Singleton<game_manager_script>.Instance.waypoints.Clear();
		foreach(Transform child in transform)
		{
			Singleton<game_manager_script>.Instance.waypoints.Add(child);
		}
	}
}
