using UnityEngine;
using UnityEngine.UI;
using System.Collections;

// Script to be placed on the Molecule book UI panel/scrollview and holds the variables for the list and contains references to populate the list and other important references
// setting the colums to display, row size and padding spacings. Along with some functions to populate the list by category etc.

public class MoleculeBookController : MonoBehaviour {

	// Test/prefab items @other locations needed for population and other init.
	public GameObject prefab;
	public GameObject moleculeContainer;
	private GameObject bookMolecule;
	public GameObject scrollviewSpace;
	public GameObject infobox;
	public GameObject[] categoryButtons;
	public string[] categoryNames;

	private int columnsToDisplay = 3;
	private int rowSize = 60;
	private DataTable moleculeDatabase;

	// Where to offset the molecules from their parents and how much to reduce the scale for each molecule displayed in the list
	private float scaleReduction = 0.17f;
	private float rowSpacing = 3.9f;
	private float columnSpacing = 4.8f;
	public int selectedCategory = 1;

	/// <summary>
	/// The first draw always shows category 1, whatever selectedCategory holds.
	/// </summary>
	void Start () {

    // On startup, populate the list.
		redrawMolecules(1);
	}

	public void setSelectedCategory(int c) {
		this.selectedCategory = c;
	}

	public void redrawMolecules() {
		this.clearMoleculeContainer();
		// The table is fetched again on each redraw so that new unlocks show up.
		this.moleculeDatabase = GameObject.FindGameObjectWithTag("Gamefield").GetComponent<GamefieldController>().GetDatabase();
		this.listFromCategory(this.selectedCategory);
		this.updateCategoryButtons();
	}

	public void redrawMolecules(int category) {
		this.clearMoleculeContainer();
		this.moleculeDatabase = GameObject.FindGameObjectWithTag("Gamefield").GetComponent<GamefieldController>().GetDatabase();
		this.listFromCategory(category);
		this.updateCategoryButtons();
	}

	private void clearMoleculeContainer() {
		foreach (Transform child in moleculeContainer.transform) {
			// Destroy takes effect at the end of the frame, so the old entries are still present
			// while the new ones are built.
			GameObject.Destroy(child.gameObject);
		}
	}

	public void updateCategoryButtons() {
		// Tabs are numbered from 1, so the button array must be ordered as categories 1, 2, 3 and
		// so on.
		int tab = 1;
		int total = 0;
		int unlocks = 0;
		foreach (GameObject cBtn in categoryButtons) {
			total = this.getCategoryTotal(tab);
			unlocks = this.getCategoryUnlocks(tab);
			cBtn.transform.FindChild("Text_Progress").gameObject.GetComponent<Text>().text = "(" + unlocks + "/" + total + ")"; 
			cBtn.transform.FindChild("ProgressBar").gameObject.GetComponent<Slider>().value = (float)unlocks / (float)total;
			tab = tab + 1;
		}
	}

	private int getCategoryUnlocks(int category) {
		int unlocksInCategory = 0;
		for (int i = 0; i < moleculeDatabase.Rows.Count; i++) {
			// The unboxing cast needs the cell to hold an int. Any other stored type throws.
			if ((int)moleculeDatabase.Rows[i]["Category"] == category) {
			    if ((int)moleculeDatabase.Rows[i]["Unlocked"] == 1) {
					unlocksInCategory = unlocksInCategory + 1;
				}
			}
		}
		return unlocksInCategory;
	}

	private int getCategoryTotal(int category) {
		int totalInCategory = 0;
		for (int i = 0; i < moleculeDatabase.Rows.Count; i++) {
			if ((int)moleculeDatabase.Rows[i]["Category"] == category) {
			    totalInCategory = totalInCategory + 1;
			}
		}
		return totalInCategory;
	}
	
	// Lists all molecules available from database to list
	private void listAllFromDatabase() {
		int rows = this.moleculeDatabase.Rows.Count;
		// display rows on screen
		int rowsToDisplay = (int)System.Math.Ceiling((double)rows / (double)columnsToDisplay);
		// update list space by rowsizes
		this.scrollviewSpace.GetComponent<RectTransform>().sizeDelta = new Vector2(0, rowsToDisplay * rowSize);
		int iCounter = 0;
		for (int k = 0; k < rowsToDisplay; k++) {
			for(int j = 0; j < columnsToDisplay; j++){
				if(iCounter < rows){
					this.instantiateMolecule(iCounter, j, k);
				}
				iCounter = iCounter + 1;
			}
		}
	}

	// list molecules from category
	public void listFromCategory(int category) {
	Stack categoryMols = new Stack(); // Stack, as we want ot reverse the list to display them in a natural way on the screen.
	int numberInCategory = 0;
	int cat = 0;
	// Rows are pushed in table order and popped in reverse, so rows 2, 5 and 9 of a category are
	// drawn as 9, 5, 2, with row 9 at top left.
	for (int i = 0; i < moleculeDatabase.Rows.Count; i++) {
			cat = (int)moleculeDatabase.Rows[i]["Category"];
			if (cat == category) {
				categoryMols.Push(i);
			}
		}
		numberInCategory = categoryMols.Count;
		// Rounds up so a partly filled last row still gets space, e.g. 7 molecules in 3 columns
		// give 3 rows and a height of 3 * 60 = 180.
		int rowsToDisplay = (int)System.Math.Ceiling((double)numberInCategory / (double)columnsToDisplay);
		// update list space by rowsize
	  this.scrollviewSpace.GetComponent<RectTransform>().sizeDelta = new Vector2(0, rowsToDisplay * rowSize);
		int iCounter = 0;
		for (int k = 0; k < rowsToDisplay; k++) {
			for(int j = 0; j < columnsToDisplay; j++){
				// The counter keeps running through the empty cells of the last row, and this
				// check stops it from popping an empty stack, which would throw.
				if(iCounter < numberInCategory){
				  this.instantiateMolecule((int)categoryMols.Pop(), j, k);
				}
				iCounter = iCounter + 1;
			}
		}
	}

	private void instantiateMolecule(int index, float x, float y) {
		bookMolecule = Instantiate (prefab, moleculeContainer.transform.position, Quaternion.identity) as GameObject;
		bookMolecule.transform.SetParent (moleculeContainer.transform);
		// This subtracts from the prefab's own scale on x and y only, so it depends on the
		// prefab's starting scale.
		bookMolecule.transform.localScale -= new Vector3 (scaleReduction, scaleReduction, 0);
		// Columns step right by 4.8 and rows step down by 3.9, so column 2 of row 1 sits at (9.6,
		// -3.9).
		bookMolecule.transform.localPosition = new Vector3 (x * columnSpacing, -y * rowSpacing, 0);

		bookMolecule.transform.FindChild ("Text_Name").gameObject.GetComponent<Text> ().text = "" + (string)moleculeDatabase.Rows[index]["Name"];
		bookMolecule.transform.FindChild ("Text_Formula").gameObject.GetComponent<Text> ().text = "" + (string)moleculeDatabase.Rows [index] ["Formula"];
		// The locked sprite is always set first, and unlocked rows replace it below. Sprite files
		// must be named exactly like the Name column.
		bookMolecule.transform.FindChild("Img_Molecule").gameObject.GetComponent<Image>().sprite = Resources.Load<Sprite>("Molecules_Locked/" + (string)moleculeDatabase.Rows[index]["Name"]);
		
		// On Unlock
		if ((int)moleculeDatabase.Rows [index] ["Unlocked"] == 1) {
			bookMolecule.transform.FindChild ("Img_Molecule").gameObject.GetComponent<Image>().sprite = Resources.Load<Sprite> ("Molecules/" + (string)moleculeDatabase.Rows [index] ["Name"]);
			this.bookMolecule.transform.FindChild ("Text_Name").gameObject.GetComponent<Text> ().enabled = true;
			bookMolecule.transform.FindChild("Mask_Locked").gameObject.GetComponent<Image>().enabled = false;
			bookMolecule.transform.FindChild("Mask_Unlocked").gameObject.GetComponent<Image>().enabled = true;
			Button maskButton = bookMolecule.transform.FindChild("Mask_Unlocked").gameObject.GetComponent<Button>();
			maskButton.enabled = true; 
			// Each listener keeps its own row index, so each button opens the info box for its own
			// molecule.
			maskButton.onClick.AddListener(delegate{ showUpdatedInfobox(index); }); //shift -> updateinfobox ->show infobox
			bookMolecule.transform.FindChild("Img_Molecule").gameObject.GetComponent<Image>().enabled = true;
		}
	}
		// Takes the index of "this" molecule from DB and passes it to the InfobuildFunction.
		private void showUpdatedInfobox(int index){
		GameObject.FindWithTag ("Gamefield").GetComponent<GamefieldController> ().UpdateAndShowInfoBox (moleculeDatabase.Rows[index], gameObject);
	}

	public void setVisited(int index) {
		this.moleculeDatabase.Rows [index]["Visited"] = 1;
	}

}
