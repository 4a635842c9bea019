/*
 * Chapter 7 relation display that survives scene loads. Clicks raise Step one at a time until it
 * is 3. The next click plays FinalHighlight and sets isHighlight, and each click after that plays
 * ZoomToUI. GoToTask loads the task scene synchronously.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class RelationControllerRelationChapter07 : MonoBehaviour {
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
        animator.Play("FinalHighlight");
        isHighlight = true;
    }

    void OnMouseDown () {
        if (gameObject.activeInHierarchy) {
            if (isHighlight) {
                animator.Play("ZoomToUI");
            } else if (animator.GetInteger("Step") == 3) {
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
