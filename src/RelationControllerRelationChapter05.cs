/*
 * Chapter 5 relation display, kept across scene loads and moved on by clicks. Clicks add one to
 * Step until it reaches 4. The next click plays Highlight and sets isHighlight, and each click
 * after that plays ZoomToUI. GoToTask loads the task scene synchronously.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class RelationControllerRelationChapter05 : MonoBehaviour {
    [SerializeField]
    protected AudioSource showRelation;
    [SerializeField]
    protected AudioSource zoomRelation;
    private Animator animator;
    private bool isHighlight;

    public void PlayShowRelationSound() {
        showRelation.Play();
    }

    public void PlayZoomRelationToUISound() {
        zoomRelation.Play();
    }

    void Awake () {
        animator = GetComponent<Animator>();
        DontDestroyOnLoad(this.transform.gameObject);
    }

    private void startHighlightLoop() {
        animator.Play("Highlight");
        isHighlight = true;
    }

    void OnMouseDown () {
        if (gameObject.activeInHierarchy) {
            if (isHighlight) {
                animator.Play("ZoomToUI");
            } else if (animator.GetInteger("Step") == 4) {
                startHighlightLoop();
            } else {
                animator.SetInteger("Step", animator.GetInteger("Step") + 1);
            }
        }
    }

    void GoToTask () {
        SceneManager.LoadScene("chapter" + ApplicationModel.level + "_task");
    }
}
