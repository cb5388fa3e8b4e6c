/*
 * Keeps the first instance alive across scene loads and destroys any later duplicates.
 */
using UnityEngine;

public class DontDestroy : MonoBehaviour
{
	private static DontDestroy dontDestroy;

	private void Awake()
	{
		DontDestroyOnLoad(gameObject);

		if(dontDestroy == null)
			dontDestroy = this;
		else
			Destroy(gameObject);
	}
}
