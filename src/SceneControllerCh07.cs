/*
 * Runs a chapter 7 sequence. ActivateAndFlyInPSE shows both question marks and flies PSE in. The
 * Al and Fe handlers each swap their question mark for the mass, give their button HighlightSprite
 * and call ProcessPseState. Once both masses are shown, one coroutine waits three seconds, drops
 * DropAluminium, flies PSE out and hides both buttons. OnFormulaItemDroppedOut, called when the
 * drop animation ends, then activates AlContainer and FeGenerator.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;


public class SceneControllerCh07 : MonoBehaviour
{
    [SerializeField]
    private GameObject PSE;
    [SerializeField]
    private Button FeButton;
    [SerializeField]
    private Button AlButton;
    [SerializeField]
    private GameObject AlQuestionMark;
    [SerializeField]
    private GameObject FeQuestionMark;
    [SerializeField]
    private GameObject AlMass;
    [SerializeField]
    private GameObject FeMass;
    [SerializeField]
    private GameObject DropAluminium;
    [SerializeField]
    private GameObject AlContainer;
    [SerializeField]
    private GameObject FeGenerator;

    [SerializeField]
    private Sprite HighlightSprite;

    /// <summary>
    /// Set when the drop coroutine starts and never cleared here, so the drop runs at most once for
    /// each instance.
    /// </summary>
    private bool dropStarted = false;


    public void ActivateAndFlyInPSE()
    {
        AlQuestionMark.SetActive(true);
        FeQuestionMark.SetActive(true);
        PSE.SetActive(true);

        PSE.GetComponent<Animator>().Play("FlyIn");
    }

    public void ShowALMassInFormula()
    {
        AlQuestionMark.SetActive(false);
        AlMass.SetActive(true);

        AlButton.GetComponent<Image>().sprite = HighlightSprite;

        // Either handler may come first; the drop starts only on the call that finds both masses
        // shown.
        ProcessPseState();
    }

    public void ShowFeMassInFormula()
    {
        FeQuestionMark.SetActive(false);
        FeMass.SetActive(true);

        FeButton.GetComponent<Image>().sprite = HighlightSprite;

        ProcessPseState();
    }

    public void ProcessPseState()
    {
        // Checks activeInHierarchy, so both masses must be visible in the scene, not just flagged
        // active.
        // A second click within the wait starts no second drop.
        if (FeMass.activeInHierarchy && AlMass.activeInHierarchy && !dropStarted)
        {
            dropStarted = true;
            StartCoroutine(DropAluminiumFromFormula());
        }
    }

    private IEnumerator DropAluminiumFromFormula()
    {
        // Both buttons stay visible during this wait and are hidden only after it.
        yield return new WaitForSeconds(3f);
        DropAluminium.SetActive(true);
        DropAluminium.GetComponent<Animator>().Play("Drop");
        PSE.GetComponent<Animator>().Play("FlyOut");
        FeButton.gameObject.SetActive(false);
        AlButton.gameObject.SetActive(false);
    }

    public void OnFormulaItemDroppedOut() {
        AlContainer.SetActive(true);
        FeGenerator.SetActive(true);
    }
}
