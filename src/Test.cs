using UnityEngine;

public class Test : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

	}

	void FixedUpdate(){
		// Turns 0.5 degrees per physics step about its own z axis, which is 25 degrees per second
		// at the default 0.02 s step.
		transform.RotateAround (transform.position, Vector3.forward, 0.5f);
	}
}
