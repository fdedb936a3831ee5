/*
 * On Awake, replaces the game manager's checkpoint list with each direct child's Collider, in
 * child order.
 */
using UnityEngine;

public class feeder_checkpoint_script : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		Singleton<game_manager_script>.Instance.checkpoints.Clear();
		foreach(Transform child in transform)
		{
			Singleton<game_manager_script>.Instance.checkpoints.Add(child.GetComponent<Collider>());
		}
	}
}
