/*
 * Chapter 6 relation display that survives scene loads. Each click raises Step by one until it is
 * 4. The next click starts Highlight, and every later click plays ZoomToUI. GoToTask loads the
 * level's task scene directly.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class RelationControllerRelationChapter06 : MonoBehaviour {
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
