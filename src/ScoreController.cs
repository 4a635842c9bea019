/*
 * Once the gamefield's molecule table has rows, counts how many molecules each of categories 1 to
 * 4 holds and how many are unlocked. It stores these counts in PlayerPrefs and starts a coroutine
 * that sends them on. Update polls every frame, and the maxsend flag lets the counting run only a
 * single time. Index 0 to 3 of both arrays stands for categories 1 to 4.
 */
using UnityEngine;
using System.Collections;

public class ScoreController : MonoBehaviour {

	int numberOfMoleculesInDatabase;
	DataTable moleculeDatabase;
	int[] categoryScores = new int[4];
	// are set in the function countCategoryMax
	int[] categoryMax = new int[4];
	bool maxsend = false;
	
	void Start () {
						
	}

	void Update () {
		this.updatePlayerPrefs ();
	}

	public void updatePlayerPrefs () {
		this.moleculeDatabase = GameObject.FindGameObjectWithTag("Gamefield").GetComponent<GamefieldController>().GetDatabase();
		this.numberOfMoleculesInDatabase = this.moleculeDatabase.Rows.Count;
		Debug.Log ("numberOfMoleculesInDatabase = " + this.numberOfMoleculesInDatabase + ", maxsend = " + this.maxsend);
		
    // An empty table keeps this waiting, so it is retried each frame; maxsend is set before
    // counting so later frames skip it.
    if (this.numberOfMoleculesInDatabase != 0 && this.maxsend != true) {

			Debug.Log ("Calling code once!");
			this.maxsend = true;
			this.countScores ();
			this.countCategoryMax ();
			this.updatePlayerPrefsMax();
			this.updatePlayerPrefsAchived ();
      
		}
	}
	
	/// <summary>
	/// Categories 1, 1, 3 with Unlocked 1, 0, 1 give scores 1, 0, 1, 0 here and maxima 2, 0, 1, 0
	/// in countCategoryMax.
	/// </summary>
	private void countScores() {
			for (int i = 0; i < this.numberOfMoleculesInDatabase; i++) {
				Debug.Log ("index: "+i);
				int category = (int)moleculeDatabase.Rows [i] ["Category"];
				// Categories outside 1 to 4 are left out, as in countCategoryMax.
				if ((int)moleculeDatabase.Rows [i] ["Unlocked"] == 1 && category >= 1 && category <= 4) {
					this.incrementScore (category);
				}
			}
	}
	
	private void countCategoryMax() {
			for (int i = 0; i < this.numberOfMoleculesInDatabase; i++) {
				switch ((int)moleculeDatabase.Rows [i] ["Category"]) {
				case 1:
					this.categoryMax[0]++;
						break;
				case 2:
					this.categoryMax[1]++;
						break;
				case 3:
					this.categoryMax [2]++;
						break;
				case 4:
					this.categoryMax [3]++;
						break;
				default:
					Debug.Log("Wrong Category name in db");
						break;
				}
			}
	}
	
	private void updatePlayerPrefsAchived() {
		PlayerPrefs.SetInt("Kategorie1Achieved", this.categoryScores[0]);
		PlayerPrefs.SetInt("Kategorie2Achieved", this.categoryScores[1]);
		PlayerPrefs.SetInt("Kategorie3Achieved", this.categoryScores[2]);
		PlayerPrefs.SetInt("Kategorie4Achieved", this.categoryScores[3]);
			
		StartCoroutine(this.sendPlayerPrefsToDB());
	}

	private void updatePlayerPrefsMax() {
			PlayerPrefs.SetInt("Kategorie1Max", this.categoryMax[0]);
			PlayerPrefs.SetInt("Kategorie2Max", this.categoryMax[1]);
			PlayerPrefs.SetInt("Kategorie3Max", this.categoryMax[2]);
			PlayerPrefs.SetInt("Kategorie4Max", this.categoryMax[3]);
		
		StartCoroutine(this.sendPlayerPrefsToDB());
	}

	public IEnumerator sendPlayerPrefsToDB () {
		yield return StartCoroutine(dbController.updatePlayerPrefsChemBox("1"));
  }
  
	public void incrementScore(int category) {
		Debug.Log("Increment Score: "+category);
		// Each call rewrites all four Achieved keys and starts another send, so countScores sends
		// once per unlocked molecule.
		categoryScores[category - 1]++;
		this.updatePlayerPrefsAchived();
	}

	/// <summary>
	/// category must be 1 to 4, otherwise the array index throws IndexOutOfRangeException.
	/// </summary>
	public int getScore(int category) {
			return this.categoryScores [category - 1];
	}

	/// <summary>
	/// Returns the field array itself, so callers see later increments.
	/// </summary>
	public int[] getScores() {
		return this.categoryScores;
	}
}
