/*
 * Runs every query synchronously inside the single step of a coroutine, opening a fresh connection
 * per call through Run and binding values through Command. Results are passed on through
 * PlayerPrefs: registration stores nickname and GMail, getIDOfChemUser stores ChemUserIDPK,
 * createChemUserTables takes such an ID and sets the registration flags, and the class methods
 * keep ChemUserClassID, PlayerEnlistedInClass and ReEnlist. A MySqlException never reaches the
 * caller; it ends in the log and, for the registration steps, in PlayOffline.
 */
using UnityEngine;
using System;
using System.Collections;
using MySqlConnector;

/// <summary>
/// The game's server database (MariaDB). Each method does its work in its first step, so the
/// coroutines of the menu see the PlayerPrefs it writes at once. When the server can't be reached
/// the registration is marked to be sent again at the next start.
/// </summary>
public static class dbController {
    /// <summary>
    /// Connection Timeout=3 caps the wait in Open at three seconds, and because the work is
    /// synchronous, an unreachable server stalls the caller for that long.
    /// </summary>
    public static string connectionString = "Server=localhost;Database=chemgame;User ID=chemgame;Password=chemgame;Connection Timeout=3";

    private static MySqlCommand Command(MySqlConnection connection, string sql, params object[] values) {
        MySqlCommand command = new MySqlCommand(sql, connection);
        for (int i = 0; i < values.Length; i++) {
            command.Parameters.AddWithValue("@p" + i, values[i]);
        }
        return command;
    }

    /// <summary>
    /// Runs work on an open connection; a server error is logged and handed to onError.
    /// </summary>
    private static void Run(Action<MySqlConnection> work, Action onError = null) {
        // Only MySqlException is caught, and other exceptions pass to the caller; the using block
        // has already closed the connection by the time onError runs.
        try {
            using (MySqlConnection connection = new MySqlConnection(connectionString)) {
                connection.Open();
                work(connection);
            }
        } catch (MySqlException e) {
            Debug.Log("Serverfehler: " + e.Message);
            if (onError != null) {
                onError();
            }
        }
    }

    private static void PlayOffline() {
        PlayerPrefs.SetString("registrationcomplete", "false");
        PlayerPrefs.SetString("ResendUser", "true");
    }

    public static IEnumerator registerNewChemUser(string nickname, string gmail) {
        bool taken = false;
        // taken stays false when the server fails, so after PlayOffline the nickname and GMail are
        // still stored locally below.
        Run(connection => {
            // Counts only other accounts with this nickname: re-registering with one's own GMail
            // gives 0, while a nickname held under another GMail gives 1 and is refused.
            taken = Convert.ToInt32(Command(connection, "SELECT COUNT(*) FROM ChemUser WHERE Nickname = @p0 AND GMail <> @p1", nickname, gmail).ExecuteScalar()) > 0;
            if (!taken) {
                // Where the insert collides with an existing key of ChemUser, that row takes the
                // new nickname and no second row is added.
                Command(connection, "INSERT INTO ChemUser (Nickname, GMail) VALUES (@p0, @p1) ON DUPLICATE KEY UPDATE Nickname = @p0", nickname, gmail).ExecuteNonQuery();
            }
        }, PlayOffline);
        if (taken) {
            MenuControl.showMessage("Der Nickname " + nickname + " ist leider schon vergeben.");
        } else {
            PlayerPrefs.SetString("Player_Nickname", nickname);
            PlayerPrefs.SetString("ChemUserGMail", gmail);
        }
        yield break;
    }

    public static IEnumerator getIDOfChemUser(string gmail) {
        Run(connection => {
            object id = Command(connection, "SELECT ID FROM ChemUser WHERE GMail = @p0", gmail).ExecuteScalar();
            if (id != null) {
                PlayerPrefs.SetInt("ChemUserIDPK", Convert.ToInt32(id));
            }
        });
        yield break;
    }

    public static IEnumerator createChemUserTables(int id) {
        // 0 is what PlayerPrefs.GetInt gives for a missing key, so an ID that was never fetched
        // makes no server call and leaves both flags unchanged.
        if (id != 0) {
            Run(connection => {
                // INSERT IGNORE lets a repeated call for the same user pass over the duplicate, so
                // the flags below are still set.
                Command(connection, "INSERT IGNORE INTO ChemUserScore (UserID) VALUES (@p0)", id).ExecuteNonQuery();
                PlayerPrefs.SetString("registrationcomplete", "true");
                PlayerPrefs.SetString("ResendUser", "false");
            }, PlayOffline);
        }
        yield break;
    }

    /// <summary>
    /// Checks the class: an unknown one, a wrong passphrase or an expired one is refused with a
    /// message; else the player is asked to confirm the join.
    /// </summary>
    public static IEnumerator fetchNamePassPhraseAndExpDate(string name, string passPhrase) {
        Run(connection => {
            using (MySqlDataReader reader = Command(connection, "SELECT ID, PassPhrase, ExpDate FROM ChemUserClass WHERE Name = @p0", name).ExecuteReader()) {
                // Only the first row with this name is read; a server error here shows no message
                // at all, because Run gets no onError.
                if (!reader.Read()) {
                    MenuControl.showMessage("Die Klasse " + name + " gibt es nicht.");
                } else if (reader.GetString(1) != passPhrase) {
                    MenuControl.showMessage("Das Passwort für die Klasse " + name + " ist falsch.");
                } else if (reader.GetDateTime(2) < DateTime.Today) {
                    MenuControl.showMessage("Die Klasse " + name + " ist abgelaufen.");
                } else {
                    PlayerPrefs.SetString("ChemUserClassID", reader.GetInt32(0).ToString());
                    MenuControl.joinGroup();
                }
            }
        });
        yield break;
    }

    public static IEnumerator saveUserClass(int userId, string classId) {
        Run(connection => {
            Command(connection, "UPDATE ChemUser SET ClassID = @p0 WHERE ID = @p1", classId, userId).ExecuteNonQuery();
            PlayerPrefs.SetString("PlayerEnlistedInClass", "true");
        });
        // ReEnlist is cleared even when the update failed, while PlayerEnlistedInClass changes
        // only on success.
        PlayerPrefs.SetString("ReEnlist", "false");
        yield break;
    }

    public static IEnumerator deleteUserClass(int userId) {
        Run(connection => {
            Command(connection, "UPDATE ChemUser SET ClassID = NULL WHERE ID = @p0", userId).ExecuteNonQuery();
            PlayerPrefs.SetString("PlayerEnlistedInClass", "false");
        });
        yield break;
    }

    /// <summary>
    /// Where the server lost the class of a player that this device has enlisted, the player is
    /// enlisted again.
    /// </summary>
    public static IEnumerator getEnlistedClassID(int userId) {
        Run(connection => {
            object classId = Command(connection, "SELECT ClassID FROM ChemUser WHERE ID = @p0", userId).ExecuteScalar();
            // ExecuteScalar gives null when there is no user row and DBNull for a NULL ClassID,
            // and both count as lost; this method only ever sets ReEnlist to true.
            if ((classId == null || classId is DBNull) && PlayerPrefs.GetString("PlayerEnlistedInClass").Equals("true")) {
                PlayerPrefs.SetString("ReEnlist", "true");
            }
        });
        yield break;
    }

    public static IEnumerator updatePlayerPrefsChemBox(string chemBox) {
        Run(connection => {
            // Category ints missing from PlayerPrefs are sent as 0, and @p9 is the stored
            // ChemUserIDPK.
            Command(connection, "UPDATE ChemUserScore SET ChemBox = @p0, Kategorie1Achieved = @p1, Kategorie2Achieved = @p2, Kategorie3Achieved = @p3, Kategorie4Achieved = @p4, "
                + "Kategorie1Max = @p5, Kategorie2Max = @p6, Kategorie3Max = @p7, Kategorie4Max = @p8 WHERE UserID = @p9", chemBox,
                PlayerPrefs.GetInt("Kategorie1Achieved"), PlayerPrefs.GetInt("Kategorie2Achieved"), PlayerPrefs.GetInt("Kategorie3Achieved"), PlayerPrefs.GetInt("Kategorie4Achieved"),
                PlayerPrefs.GetInt("Kategorie1Max"), PlayerPrefs.GetInt("Kategorie2Max"), PlayerPrefs.GetInt("Kategorie3Max"), PlayerPrefs.GetInt("Kategorie4Max"),
                PlayerPrefs.GetInt("ChemUserIDPK")).ExecuteNonQuery();
        });
        yield break;
    }
}
