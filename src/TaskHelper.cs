using UnityEngine;

/// <summary>
/// Holds a task scene's rules: the items to play, the submit and the broken item.
/// </summary>
public class TaskHelper : MonoBehaviour {
    public static TaskHelper instance;
    public int itemsToPlay;

    void Awake() {
        instance = this;
        ApplicationModel.itemsToPlay = itemsToPlay;
        ApplicationModel.itemsPlayed = 0;
    }

    /// <summary>
    /// Stops the chapter's clock and shows whether the task was solved with the perfect number of
    /// items, and the time needed.
    /// </summary>
    public void SubmitSolution() {
        FindObjectOfType<RelationHelper>().GameFinished();
        string result = ApplicationModel.itemsPlayed == ApplicationModel.perfectSolution
            ? "Perfekt gelöst!"
            : "Gelöst, aber es geht auch mit " + ApplicationModel.perfectSolution + " Teilen.";
        ModalPanel.Instance().Choice(result + " Benötigte Zeit: " + (int)ApplicationModel.timeNeeded + " Sekunden", MenuControl.doNothing);
    }

    /// <summary>
    /// A broken item has to be replaced, so one more item is to be played.
    /// </summary>
    public void BrokenItem() {
        ApplicationModel.itemsToPlay++;
    }
}
