/*
 * RecipeDone simply deactivates the GameObject this component sits on.
 */
using UnityEngine;

public class RecipeController : MonoBehaviour {

	public void RecipeDone () {
        gameObject.SetActive(false);
    }
}
