/*
 * Task-scene drop zone for chapter 5. Items tagged TaskMatchingItem toggle the Hover highlight. A
 * released item that overlaps the zone is hidden, advances the drop animation and lowers
 * ApplicationModel.itemsToPlay by one.
 */
using UnityEngine;

public class ItemToMatchTaskChapter05 : DropStateAnimationController {
	
    public void SubmitSolution() {
        // Forwards to TaskHelperChapter05 only when nothing is left to play or more items were
        // played than perfectSolution; with perfectSolution 5, that means itemsPlayed 6 or more.
        if (ApplicationModel.itemsToPlay == 0 || ApplicationModel.itemsPlayed > ApplicationModel.perfectSolution) {
            TaskHelperChapter05.instance.SubmitSolution();
        }
    }

    public void BrokenItem() {
        TaskHelperChapter05.instance.BrokenItem();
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
