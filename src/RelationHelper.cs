/*
 * Per-level session holder. Awake copies the inspector settings into ApplicationModel, zeroes the
 * generated, played and time counters, and keeps this object across scenes. Update adds frame time
 * to timeNeeded until GameFinished stops it. Escape tears down the kept objects and loads
 * Kapitelauswahl. DestroyAllKeptItems resets itemsGenerated, destroys the object named Relation,
 * stops this helper's AudioSource and destroys the helper.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class RelationHelper : MonoBehaviour {
    public int perfectSolution;
    public bool isLastChapter;
    private bool countTime = true;
    public string level = string.Empty;
    public string nextLevel = string.Empty;

	void Awake () {
        ApplicationModel.level = level;
        ApplicationModel.nextLevel = nextLevel;
        ApplicationModel.perfectSolution = perfectSolution;
        ApplicationModel.itemsGenerated = 0;
        ApplicationModel.itemsPlayed = 0;
        ApplicationModel.timeNeeded = 0;
        DontDestroyOnLoad(this.transform.gameObject);
        ApplicationModel.isLastChapter = isLastChapter;
    }

    void Update() {
        if (countTime) {
            // Time.deltaTime is in seconds, so timeNeeded holds elapsed seconds of play.
            ApplicationModel.timeNeeded += Time.deltaTime;
        }

        if (Input.GetKeyDown(KeyCode.Escape)) {
            DestroyAllKeptItems();
            SceneManager.LoadScene("Kapitelauswahl");
        }
    }

    public void GameFinished() {
        countTime = false;
    }

    protected void BackToChapterSelection() {
        DestroyAllKeptItems();
        SceneManager.LoadScene("kapitelauswahl");
    }

    protected void DestroyAllKeptItems() {
        ApplicationModel.itemsGenerated = 0;
        GameObject relation = GameObject.Find("Relation");
        Destroy(relation);
        this.GetComponent<AudioSource>().Stop();
        Destroy(gameObject);
    }
}
