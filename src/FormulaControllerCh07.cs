/*
 * After the formula flies in, switches its Animator to Display and has SceneControllerCh07
 * activate PSE and fly it in.
 */
using UnityEngine;

public class FormulaControllerCh07 : MonoBehaviour {
    [SerializeField]
    private GameObject SceneController;

    public void OnAfterFormulaFlyIn() {
        this.gameObject.GetComponent<Animator>().Play("Display");
        SceneController.GetComponent<SceneControllerCh07>().ActivateAndFlyInPSE();
    }
}
