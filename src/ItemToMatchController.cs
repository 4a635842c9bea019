/*
 * Drop zone for dragged items tagged MatchingItem. Entering or leaving the zone toggles
 * highlighting, and a released item that canStored allows is consumed while it still overlaps.
 * Each consumed item advances the inherited drop animation and the counter. At maxCount the item
 * creator is switched off and the activity background is destroyed. ShowRelation waits two
 * seconds, shows the relation object, starts its AdvancedRelationController animation and hides
 * this zone.
 */
using UnityEngine;
using System.Collections;

public class ItemToMatchController : DropStateAnimationController {
    [SerializeField]
    private GameObject activityBackground;
    [SerializeField]
    protected GameObject relationToDisplay;
    public bool useFrameHighlighting;
    public bool useBackgroundHighlighting;
    public int maxCount;
    /// <summary>
    /// Compared with maxCount by equality, so the creator shutdown happens only at the exact count.
    /// </summary>
    protected int counter;

    void OnTriggerEnter2D(Collider2D target) {
        if (target.tag == "MatchingItem") {
            HighlightObject(true);
        }
    }

    void OnTriggerExit2D(Collider2D target) {
        if (target.tag == "MatchingItem") {
            HighlightObject(false);
        }
    }

    public virtual void OnTriggerStay2D(Collider2D target) {
        // Stay is raised on every physics step while the two overlap, so the item is deactivated
        // at once and is counted only once.
        if (target.tag == "MatchingItem" && target.GetComponent<DraggableController>().isDown && target.GetComponent<DraggableController>().canStored) {
            IncreaseDropAnimation();
            target.gameObject.SetActive(false);
            HighlightObject(false);
            counter++;
            if (counter == maxCount) {
                GameObject.FindGameObjectWithTag("ItemCreator").GetComponent<CreateItemController>().isActivated = false;
                Destroy(activityBackground.gameObject);
            }
        }
    }

    /// <summary>
    /// Each flag drives its own Animator: the frame flag sets the background's Active, and the
    /// other flag sets this object's Hover. Both can be on together.
    /// </summary>
    protected void HighlightObject(bool hover) {
        if (useFrameHighlighting) {
            activityBackground.GetComponent<Animator>().SetBool("Active", hover);
        }
        if (useBackgroundHighlighting) {
            GetComponent<Animator>().SetBool("Hover", hover);
        }
    }

    private void RemoveItem() {
        StartCoroutine("ShowRelation");
    }

    public virtual IEnumerator ShowRelation() {
        // relation to display comes here
        yield return new WaitForSeconds(2f);
        relationToDisplay.SetActive(true);
        relationToDisplay.GetComponent<AdvancedRelationController>().StartAnimation();
        gameObject.SetActive(false);
    }
}
