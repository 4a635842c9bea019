using UnityEngine;
using UnityEngine.UI;
using System.IO;
using Microsoft.Data.Sqlite;

/// <summary>
/// Sits on the object tagged Gamefield and holds the molecule table of the book, read once from the
/// local SQLite database. Where that file does not exist yet, it is made from the .sql file beside it.
/// </summary>
public class GamefieldController : MonoBehaviour {
    public string databasePath = "database/molecules.db";
    private DataTable moleculeDatabase;

    public DataTable GetDatabase() {
        if (moleculeDatabase == null) {
            moleculeDatabase = ReadDatabase();
        }
        return moleculeDatabase;
    }

    private DataTable ReadDatabase() {
        bool isNew = !File.Exists(databasePath);
        try {
            using (SqliteConnection connection = new SqliteConnection("Data Source=" + databasePath + ";Pooling=False")) {
                connection.Open();
                SqliteCommand command = connection.CreateCommand();
                if (isNew) {
                    command.CommandText = File.ReadAllText(Path.ChangeExtension(databasePath, ".sql"));
                    command.ExecuteNonQuery();
                }
                command.CommandText = "SELECT ID, Name, Formula, Category, Unlocked, Visited FROM Molecule ORDER BY ID";
                DataTable table = new DataTable();
                using (SqliteDataReader reader = command.ExecuteReader()) {
                    for (int i = 0; i < reader.FieldCount; i++) {
                        table.Columns.Add(reader.GetName(i));
                    }
                    while (reader.Read()) {
                        table.AddRow(new object[] { reader.GetInt32(0), reader.GetString(1), reader.GetString(2), reader.GetInt32(3), reader.GetInt32(4), reader.GetInt32(5) });
                    }
                }
                return table;
            }
        } catch (Microsoft.Data.Sqlite.SqliteException e) {
            throw new SqliteException(e.Message);
        }
    }

    /// <summary>
    /// Fills the book's infobox with the molecule, shows it and marks the molecule visited.
    /// </summary>
    public void UpdateAndShowInfoBox(DataRow molecule, GameObject moleculeBook) {
        MoleculeBookController book = moleculeBook.GetComponent<MoleculeBookController>();
        book.infobox.transform.FindChild("Text_Name").gameObject.GetComponent<Text>().text = (string)molecule["Name"];
        book.infobox.transform.FindChild("Text_Formula").gameObject.GetComponent<Text>().text = (string)molecule["Formula"];
        book.infobox.transform.FindChild("Img_Molecule").gameObject.GetComponent<Image>().sprite = Resources.Load<Sprite>("Molecules/" + (string)molecule["Name"]);
        book.infobox.SetActive(true);
        book.setVisited(GetDatabase().Rows.IndexOf(molecule));
    }
}
