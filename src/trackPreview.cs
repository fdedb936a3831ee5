using UnityEngine;

/// <summary>
/// Sits on the track's root (tagged trackParent) and lists the flyovers played before the race.
/// </summary>
public class trackPreview : MonoBehaviour {
	public previewPoint[] previewPointsArray;
}
