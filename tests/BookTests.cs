/*
 * Checks the molecule book, the score totals and the row rule of DataTable. The first two tests
 * build a tagged Gamefield, edit the Unlocked, Visited or Category cells of the table that
 * GetDatabase returns, then run frames through Host and assert on UI texts, sprites, positions,
 * PlayerPrefs and the server tables. The last test uses a bare DataTable.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The molecule book and the scores, on the SQLite molecule database made from database/molecules.sql.
/// </summary>
public class BookTests : GameTest {
    /// <summary>
    /// The database file is deleted first, so nothing an earlier test wrote to it is read back;
    /// File.Delete does nothing when the file is absent.
    /// </summary>
    GamefieldController BuildGamefield() {
        File.Delete("database/molecules.db");
        GameObject gamefield = Make("Gamefield", typeof(GamefieldController));
        gamefield.tag = "Gamefield";
        return gamefield.GetComponent<GamefieldController>();
    }

    /// <summary>
    /// Each entry gets name, formula and image children, plus one Image-and-Button child for each
    /// extra name, with that button disabled.
    /// </summary>
    static GameObject BuildEntry(string name, params string[] children) {
        GameObject entry = Make(name);
        Child(entry, "Text_Name", typeof(Text));
        Child(entry, "Text_Formula", typeof(Text));
        Child(entry, "Img_Molecule", typeof(Image));
        foreach (string child in children) {
            Child(entry, child, typeof(Image), typeof(Button)).GetComponent<Button>().enabled = false;
        }
        return entry;
    }

    [Fact]
    public void BookListsACategoryAndOpensAnUnlockedMolecule() {
        GamefieldController gamefield = BuildGamefield();
        DataTable molecules = gamefield.GetDatabase();
        // Row 1 is oxygen, as the infobox check below shows. It becomes the one unlocked molecule
        // of category 1, so that category shows (1/4) with a slider value of 1/4 = 0.25.
        molecules.Rows[1]["Unlocked"] = 1;
        MoleculeBookController book = Make("MoleculeBook", typeof(MoleculeBookController)).GetComponent<MoleculeBookController>();
        book.prefab = BuildEntry("Molecule", "Mask_Locked", "Mask_Unlocked");
        book.moleculeContainer = Make("MoleculeContainer");
        book.scrollviewSpace = Make("ScrollviewSpace", typeof(RectTransform));
        book.infobox = BuildEntry("Infobox");
        // The infobox starts hidden, so activeSelf tells whether a click opened it.
        book.infobox.SetActive(false);
        book.categoryButtons = new GameObject[4];
        // The buttons are named Kategorie1 to Kategorie4, each with the progress text and bar that
        // the book fills.
        for (int i = 0; i < 4; i++) {
            book.categoryButtons[i] = Make("Kategorie" + (i + 1));
            Child(book.categoryButtons[i], "Text_Progress", typeof(Text));
            Child(book.categoryButtons[i], "ProgressBar", typeof(Slider));
        }
        Host.Frame();

        Transform container = book.moleculeContainer.transform;
        Assert.Equal(4, container.childCount);
        Assert.Equal("Kohlenstoffdioxid", container.GetChild(0).FindChild("Text_Name").GetComponent<Text>().text);
        Assert.Equal(new Vector3(0, -3.9f), container.GetChild(3).localPosition);
        Assert.Equal(120, book.scrollviewSpace.GetComponent<RectTransform>().sizeDelta.y);
        Assert.Equal("(1/4)", book.categoryButtons[0].transform.FindChild("Text_Progress").GetComponent<Text>().text);
        Assert.Equal(0.25f, book.categoryButtons[0].transform.FindChild("ProgressBar").GetComponent<Slider>().value);
        Assert.Equal("(0/3)", book.categoryButtons[1].transform.FindChild("Text_Progress").GetComponent<Text>().text);
        Transform oxygen = container.GetChild(2);
        Assert.Equal("Molecules/Sauerstoff", oxygen.FindChild("Img_Molecule").GetComponent<Image>().sprite.name);
        // Sprites come from Molecules for unlocked entries and from Molecules_Locked for locked
        // ones, followed by the molecule's name.
        Assert.Equal("Molecules_Locked/Wasser", container.GetChild(3).FindChild("Img_Molecule").GetComponent<Image>().sprite.name);

        // Clicking the locked water entry must leave the infobox closed. Only the unlocked oxygen
        // opens it, fills in its formula and sets Visited of row 1 to 1.
        Host.Click(container.GetChild(3).FindChild("Mask_Unlocked").gameObject);
        Assert.False(book.infobox.activeSelf);
        Host.Click(oxygen.FindChild("Mask_Unlocked").gameObject);
        Assert.True(book.infobox.activeSelf);
        Assert.Equal("O2", book.infobox.transform.FindChild("Text_Formula").GetComponent<Text>().text);
        Assert.Equal(1, (int)molecules.Rows[1]["Visited"]);

        // After switching to category 4 and redrawing, one frame passes before the container is
        // read again.
        book.setSelectedCategory(4);
        book.redrawMolecules();
        Host.Frame();
        Assert.Equal(new[] { "Schwefelsäure", "Ammoniak" }, new[] { 0, 1 }.Select(i => container.GetChild(i).FindChild("Text_Name").GetComponent<Text>().text));
    }

    [Fact]
    public void ScoresGoToPlayerPrefsAndTheServer() {
        // The score row belongs to the user whose ID is stored under ChemUserIDPK; the assertions
        // read that same row back.
        EmptyServer();
        Sql("INSERT INTO ChemUser (Nickname, GMail) VALUES ('Marie', 'schueler@example.org')");
        int user = Convert.ToInt32(Sql("SELECT ID FROM ChemUser"));
        Sql("INSERT INTO ChemUserScore (UserID) VALUES (@p0)", user);
        PlayerPrefs.SetInt("ChemUserIDPK", user);
        DataTable molecules = BuildGamefield().GetDatabase();
        // Rows 0 and 11 are unlocked and oxygen is moved to category 5. Category 1 keeps 3
        // molecules (4 − 1), one of them unlocked, which gives max 3 and score 1. Category 4 has 2
        // molecules, one of them unlocked, which gives max 2 and score 1.
        molecules.Rows[0]["Unlocked"] = 1;
        molecules.Rows[11]["Unlocked"] = 1;
        molecules.Rows[1]["Unlocked"] = 1;
        molecules.Rows[1]["Category"] = 5;
        ScoreController score = Make("Score", typeof(ScoreController)).GetComponent<ScoreController>();
        Host.Frames(2);

        Assert.Equal(1, score.getScore(1));
        Assert.Equal(1, score.getScore(4));
        Assert.Equal(1, PlayerPrefs.GetInt("Kategorie4Achieved"));
        Assert.Equal(3, PlayerPrefs.GetInt("Kategorie1Max"));
        // The server row gets the same per-category values as the PlayerPrefs keys checked above.
        Assert.Equal(1, Convert.ToInt32(Sql("SELECT Kategorie1Achieved FROM ChemUserScore WHERE UserID = @p0", user)));
        Assert.Equal(2, Convert.ToInt32(Sql("SELECT Kategorie4Max FROM ChemUserScore WHERE UserID = @p0", user)));
    }

    [Fact]
    public void AddRowRefusesTheWrongNumberOfValues() {
        DataTable table = new DataTable();
        table.Columns.Add("ID");
        table.Columns.Add("Name");
        // A row with fewer values than columns must throw. In a full row, reading a column the
        // table lacks gives null instead of throwing.
        Assert.Throws<IndexOutOfRangeException>(() => table.AddRow(new object[] { 1 }));
        table.AddRow(new object[] { 1, "Wasser" });
        Assert.Equal("Wasser", table[0]["Name"]);
        Assert.Null(table[0]["Formula"]);
    }
}
