/*
 * Shows a relation through Animator steps while the level's task scene loads in the background.
 * Awake starts the asynchronous load, holds back its activation and keeps this object across scene
 * changes. StartAnimation sets Step to 1 and zooms the optional background. Each mouse click then
 * adds one to Step, and GoToTask lets the held scene activate.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AdvancedRelationController : MonoBehaviour {
    [SerializeField]
    protected GameObject background;
    [SerializeField]
    protected AudioSource showRelation;
    [SerializeField]
    protected AudioSource zoomRelation;
    private Animator animator;

    private AsyncOperation taskScene;

    public void PlayShowRelationSound() {
        showRelation.Play();
    }

    public void PlayZoomRelationToUISound() {
        zoomRelation.Play();
    }

    void Awake () {
        animator = GetComponent<Animator>();
        DontDestroyOnLoad(this.transform.gameObject);
        // The scene name is built from ApplicationModel.level, so level must be set before this
        // Awake runs; a level of "05" gives "chapter05_task".
        taskScene = SceneManager.LoadSceneAsync("chapter" + ApplicationModel.level + "_task");
        taskScene.allowSceneActivation = false; //prevents scene from loading completely in background
    }

    public void StartAnimation() {
        animator.SetInteger("Step", 1);
        if (background != null) {
            background.GetComponent<Animator>().Play("Zoom");
        }
    }

    private void IncreaseStep() {
        // Step is read back from the Animator, so changes made by animation transitions are
        // included in the count.
        animator.SetInteger("Step", animator.GetInteger("Step") + 1);
    }

    void OnMouseDown () {
        IncreaseStep();
    }

    void GoToTask () {
        taskScene.allowSceneActivation = true;
    }

    public void RelationZoomed() {
        
    }

    public void StopHighlight() {
        background.gameObject.GetComponent<Animator>().Stop();
        background.gameObject.SetActive(false);
    }

}
