using UnityEngine;

/// <summary>
/// Drives the steering wheel animation from the steering input instead of playing it over time.
/// </summary>
public class Anim : MonoBehaviour {
private AnimationState animVolant;

void Start () {
	animVolant = GetComponent<Animation>()["steer"]; // récupère l'animation, renvoi un objet AnimationState
	// Speed 0 freezes playback so only normalizedTime sets the pose.
	animVolant.speed = 0; // On désative l'animation (vitesse = 0)
}

void Update () {
	if(!Singleton<game_manager_script>.Instance.pause_bool)
	{
	// Maps steer from -1..1 to 0..1, e.g. steer 0 gives 0.5; the clamp keeps the pose off both
	// ends.
	animVolant.normalizedTime = Mathf.Clamp((Vehicle.steer+1)/2f, 0.05f, 0.95f); // Le temps de l'animation sera compris entre 0.05 et 0.95.

	}
}
// Fin Update

}
