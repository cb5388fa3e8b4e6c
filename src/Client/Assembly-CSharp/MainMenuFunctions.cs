/*
 * On click, either quits, toggles pause by freezing the time scale, or loads the scene named by
 * destination.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenuFunctions : MonoBehaviour
{
	public string destination;

	private void OnMouseDown()
	{
		if(destination == "Exit")
			Application.Quit();
		else if(destination == "Pauze")
		{
			// A time scale of 0 freezes time-based motion, and the flag also stops sheep and
			// farmhand movement.
			World.Instance.isPauzed = !World.Instance.isPauzed;
			
			if(World.Instance.isPauzed)
				Time.timeScale = 0;
			else
				Time.timeScale = 1;
		}
		else
			SceneManager.LoadScene(destination);
	}
}
