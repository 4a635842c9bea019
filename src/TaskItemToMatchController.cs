/*
 * Task-scene drop zone that shows overlap with TaskMatchingItem objects through the activity
 * background's Active flag rather than its own Animator. A released overlapping item is hidden,
 * advances the inherited drop animation, clears the highlight and lowers
 * ApplicationModel.itemsToPlay by one.
 */
using UnityEngine;

public class TaskItemToMatchController : DropStateAnimationController {
    [SerializeField]
    private GameObject activityBackground;

    void OnTriggerEnter2D(Collider2D target) {
        if (target.tag == "TaskMatchingItem") {
            activityBackground.GetComponent<Animator>().SetBool("Active", true);
        }
    }

    void OnTriggerExit2D(Collider2D target) {
        if (target.tag == "TaskMatchingItem") {
            activityBackground.GetComponent<Animator>().SetBool("Active", false);
        }
    }

    void OnTriggerStay2D(Collider2D target) {
        if (target.tag == "TaskMatchingItem" && target.GetComponent<DraggableController>().isDown) {
            IncreaseDropAnimation();
            target.gameObject.SetActive(false);
            activityBackground.GetComponent<Animator>().SetBool("Active", false);
           
            ApplicationModel.itemsToPlay--;
        }
    }
}
