using UnityEngine;

/// <summary>
/// Base of the scripts that exist once in the loaded scenes: Instance finds the live T and keeps it
/// until it is destroyed; it is null when there is none.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;

	public static T Instance
	{
		get
		{
			if(instance == null)
			{
				instance = FindObjectOfType<T>();
			}
			return instance;
		}
	}
}
