/*
 * When the drop animation ends, hides this object and then tells SceneControllerCh07 to activate
 * AlContainer and FeGenerator.
 */
using UnityEngine;

public class FormulaDropController : MonoBehaviour {
    [SerializeField]
    private GameObject sceneController;

    public void OnDropAnimationDone() {
        this.gameObject.SetActive(false);
        sceneController.GetComponent<SceneControllerCh07>().OnFormulaItemDroppedOut();
    }
}
