using UnityEngine;

/// <summary>
/// The item generator. A click hands its one item out again once it is out of play; the item is
/// used again, not cloned, so a target can compare it with its own reference.
/// </summary>
public class CreateItemController : MonoBehaviour {
    public bool isActivated = true;
    public GameObject item;

    void OnMouseDown() {
        if (isActivated && !item.activeSelf) {
            item.transform.position = transform.position;
            item.SetActive(true);
            ApplicationModel.itemsGenerated++;
            ApplicationModel.itemsPlayed++;
        }
    }
}
