/*
 * Animation callback that hides the PSE object once its fly-out has finished.
 */
using UnityEngine;

public class PSEControllerCh07 : MonoBehaviour {
	
	public void OnPseFlyOutAfter() {
        this.gameObject.SetActive(false);
    }
}
