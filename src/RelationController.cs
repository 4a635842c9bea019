/*
 * Relation display that preloads the level's task scene in Awake, holds back its activation and
 * survives scene changes; GoToTask lets that scene activate. Clicks drive the Animator. For level
 * "03", successive clicks set LeaveZoomLoop, then Leave3to1Loop, then Clicked. Other levels set
 * Clicked and add one to Step on every click.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class RelationController : MonoBehaviour {
    [SerializeField]
    protected AudioSource showRelation;
    [SerializeField]
    protected AudioSource zoomRelation;
    private Animator animator;
    private AsyncOperation taskScene;
    #region external play audio methods
    public void PlayShowRelationSound() {
        showRelation.Play();
    }

    public void PlayZoomRelationToUISound() {
        zoomRelation.Play();
    }
    #endregion

    void Awake () {
        animator = GetComponent<Animator>();
        DontDestroyOnLoad(this.transform.gameObject);
        taskScene = SceneManager.LoadSceneAsync("chapter" + ApplicationModel.level + "_task");
        taskScene.allowSceneActivation = false; //prevents scene from loading completely in background
    }

    private void startHighlightLoop() {
        // Sets Step directly to 2 rather than adding one, whatever the current step is.
        animator.SetInteger("Step", 2);
    }

    private void IncreaseState() {
        animator.SetInteger("Step", animator.GetInteger("Step") + 1);
    }

    void OnMouseDown () {
        // Level is compared as a string, so only exactly "03" takes the three-stage path; "3" does
        // not.
        if (ApplicationModel.level == "03") {
            Debug.Log(ApplicationModel.level);
            if (!animator.GetBool("LeaveZoomLoop")) {
                animator.SetBool("LeaveZoomLoop", true);
            } else if (!animator.GetBool("Leave3to1Loop")) {
                animator.SetBool("Leave3to1Loop", true);
            } else {
                animator.SetBool("Clicked", true);
            }
        } else {
            animator.SetBool("Clicked", true);
            IncreaseState();
        }
    }

    void GoToTask () {
        taskScene.allowSceneActivation = true;
    }
}
