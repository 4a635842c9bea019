using UnityEngine;

public class SplashScreenScript : MonoBehaviour {
	// Use this for initialization
	void Start () {
		animatedObject.GetComponent<Animation>().Play(); // Start our animation	
	}

	// Update is called once per frame
	void Update () {
		// Loads the next scene in build order, so the order of scenes in the build settings
		// decides what follows.
		if(!animatedObject.GetComponent<Animation>().isPlaying) // check if animation is done
			Application.LoadLevel(Application.loadedLevel + 1); // load scene
	}

	public GameObject animatedObject; // our animated LOGO
}
