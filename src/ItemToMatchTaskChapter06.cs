/*
 * Task-scene drop zone for chapter 6. Overlap by a TaskMatchingItem sets Hover. Releasing one
 * inside the zone hides it, plays the next drop state and takes one off
 * ApplicationModel.itemsToPlay.
 */
using UnityEngine;

public class ItemToMatchTaskChapter06 : DropStateAnimationController {

    public void SubmitSolution() {
        // Submission reaches TaskHelperChapter06 only when itemsToPlay is 0 or itemsPlayed exceeds
        // perfectSolution; for example, perfectSolution 4 with itemsPlayed 5 passes.
        if (ApplicationModel.itemsToPlay == 0 || ApplicationModel.itemsPlayed > ApplicationModel.perfectSolution) {
            TaskHelperChapter06.instance.SubmitSolution();
        }
    }

    public void BrokenItem() {
        TaskHelperChapter06.instance.BrokenItem();
    }

    void OnTriggerEnter2D(Collider2D target) {
        if (target.tag == "TaskMatchingItem") {
            GetComponent<Animator>().SetBool("Hover", true);
        }
    }

    void OnTriggerExit2D(Collider2D target) {
        if (target.tag == "TaskMatchingItem") {
            GetComponent<Animator>().SetBool("Hover", false);
        }
    }

    void OnTriggerStay2D(Collider2D target) {
        if (target.tag == "TaskMatchingItem" && target.GetComponent<DraggableController>().isDown) {
            IncreaseDropAnimation();
            target.gameObject.SetActive(false);
            GetComponent<Animator>().SetBool("Hover", false);
           
            ApplicationModel.itemsToPlay--;
        }
    }
}
