/*
 * Chapter 5 matching zone that takes two specific items. The cocoa object advances the drop
 * animation and the counter, and switches off cocoaBean's creator at maxCount. The honey object
 * plays the honey drop and counts separately. Any other matching item is hidden without being
 * counted. When both counts meet their targets, Recipe is hidden and ShowRelation runs.
 */
using UnityEngine;

public class ItemToMatchControllerRelationChapter05 : ItemToMatchController {
    [SerializeField]
    private GameObject honeyDrop;
    [SerializeField]
    private GameObject honey;
    [SerializeField]
    private GameObject cocoa;
    [SerializeField]
    private GameObject cocoaBean;
    public int honeyCount;
    private int honeyCounter;

    public override void OnTriggerStay2D(Collider2D target) {
        if (target.tag == "MatchingItem" && target.GetComponent<DraggableController>().isDown && target.GetComponent<DraggableController>().canStored) {
            Debug.Log("hit matching item");
            if (target.gameObject == cocoa) {
                Debug.Log("hit cocoa");
                IncreaseDropAnimation();
                counter++;
                if (counter == maxCount) {
                    cocoaBean.GetComponent<CreateItemController>().isActivated = false;
                }
            } else if (target.gameObject == honey) {
                honeyDrop.gameObject.SetActive(true);
                honeyDrop.GetComponent<Animator>().Play("Drop");
                honeyCounter++;
            }
            HighlightObject(false);
            target.gameObject.SetActive(false);
            // Checked after every drop, so the order of honey and cocoa does not matter. For
            // example, with honeyCount 2 and maxCount 3, exactly two honey and three cocoa drops
            // are needed.
            if (honeyCounter == honeyCount && counter == maxCount) {
                GameObject.Find("Recipe").SetActive(false);
                StartCoroutine("ShowRelation");
            }
        }
    }
}
