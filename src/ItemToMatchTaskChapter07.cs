/*
 * Task-scene drop zone for chapter 7. The Hover flag follows the overlap of TaskMatchingItem
 * objects. A released overlapping item is hidden, advances the inherited drop animation and
 * decrements ApplicationModel.itemsToPlay.
 */
using UnityEngine;

public class ItemToMatchTaskChapter07 : DropStateAnimationController {
	
    public void SubmitSolution() {
        // Calls TaskHelperChapter07.SubmitSolution only when no items remain or itemsPlayed is
        // above perfectSolution; otherwise the call does nothing.
        if (ApplicationModel.itemsToPlay == 0 || ApplicationModel.itemsPlayed > ApplicationModel.perfectSolution) {
            TaskHelperChapter07.instance.SubmitSolution();
        }
    }

    public void BrokenItem() {
        TaskHelperChapter07.instance.BrokenItem();
    }

    void OnTriggerEnter2D(Collider2D target) {
        Debug.Log("waddup");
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
