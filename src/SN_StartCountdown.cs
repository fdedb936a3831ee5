using UnityEngine;

/// <summary>
/// The start countdown label: each MoveForward shows the next of 3, 2, 1, GO!, then clears it.
/// </summary>
public class SN_StartCountdown : MonoBehaviour {

	private static readonly string[] steps = { "3", "2", "1", "GO!", "" };
	private int step;

	public void reset()
	{
		step = 0;
		GetComponent<UILabel>().text = string.Empty;
	}

	public void MoveForward()
	{
		if(step < steps.Length)
		{
			GetComponent<UILabel>().text = steps[step++];
		}
	}
}
