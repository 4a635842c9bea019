/*
 * Loads a scene by name on request, and the Login scene whenever Escape is pressed.
 */
using UnityEngine;

public class SceneSwitcher : MonoBehaviour 
{
	void Start () 
	{
	
	}

	void Update ()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			Application.LoadLevel("Login");
		}
	}

	public void switchScene(string sceneName)
	{
		Application.LoadLevel(sceneName);
	}
}
