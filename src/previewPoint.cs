using UnityEngine;

/// <summary>
/// One flyover of the track preview: the camera moves from startPos to endPos in processTime seconds,
/// looking at targetPoint.
/// </summary>
[System.Serializable]
public class previewPoint
{
	public GameObject startPos;
	public GameObject endPos;
	public GameObject targetPoint;
	public float processTime;
}
