using System;
using System.Collections;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The menu scene against the MariaDB that database/setup.sh starts.
/// </summary>
public class MenuTests : GameTest {
    MenuControl menu;
    ModalPanel dialog;
    const string Gmail = "schueler@example.org";

    public MenuTests() {
        // The server tables are emptied and MenuControl's static menuStack is cleared. Both
        // outlive a test, and the stack holds where Escape goes back to.
        EmptyServer();
        ((Stack)typeof(MenuControl).GetField("menuStack", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
    }

    /// <summary>Builds the menu scene as MenuControl looks it up and plays its first frame.</summary>
    void StartMenu() {
        // MenuControl looks these objects up by name, so the names must match.
        menu = Make("Menu", typeof(Animator), typeof(MenuControl)).GetComponent<MenuControl>();
        Make("NicknameLogin", typeof(InputField));
        Make("Anmelden", typeof(Button)).GetComponent<Button>().onClick.AddListener(menu.registerClicked);
        Make("Gruppen", typeof(Button));
        Make("JoinGroup", typeof(Button)).GetComponent<Button>().onClick.AddListener(menu.joinGroupClicked);
        GameObject joinPanel = Make("JoinPanel", typeof(CanvasGroup));
        Child(joinPanel, "Gruppenname", typeof(InputField));
        Child(joinPanel, "Gruppenfilter", typeof(InputField));
        Make("LeaveGroup", typeof(Button)).GetComponent<Button>().onClick.AddListener(menu.leaveGroupClicked);
        GameObject leavePanel = Make("LeavePanel", typeof(CanvasGroup));
        Child(leavePanel, "LeaveGroupButtonText", typeof(Text));
        dialog = BuildModalPanel();
        Host.Frame();
    }

    static GameObject Find(string name) => GameObject.Find(name);
    Animator MenuAnimator => menu.GetComponent<Animator>();
    /// <summary>
    /// Null while the dialog is hidden, so a check on it fails when no message shows.
    /// </summary>
    string Message => dialog.modalPanelObject.activeSelf ? dialog.question.text : null;

    /// <summary>
    /// Sets the PlayerPrefs a finished registration leaves, without going through the menu.
    /// </summary>
    static int Register(string nickname, string gmail) {
        Sql("INSERT INTO ChemUser (Nickname, GMail) VALUES (@p0, @p1)", nickname, gmail);
        int id = Convert.ToInt32(Sql("SELECT ID FROM ChemUser WHERE GMail = @p0", gmail));
        PlayerPrefs.SetInt("ChemUserIDPK", id);
        PlayerPrefs.SetString("ChemUserGMail", gmail);
        PlayerPrefs.SetString("Player_Nickname", nickname);
        PlayerPrefs.SetString("registrationcomplete", "true");
        PlayerPrefs.SetString("FirstRun", "false");
        return id;
    }

    static int CreateClass(string name, string passPhrase, DateTime expires) {
        Sql("INSERT INTO ChemUserClass (Name, PassPhrase, ExpDate) VALUES (@p0, @p1, @p2)", name, passPhrase, expires);
        return Convert.ToInt32(Sql("SELECT ID FROM ChemUserClass WHERE Name = @p0", name));
    }

    [Fact]
    public void NewPlayerRegistersOnTheServer() {
        StartMenu();
        // Login stays off until the nickname holds more than blanks.
        Assert.False(Find("Anmelden").GetComponent<Button>().interactable);
        Find("NicknameLogin").GetComponent<InputField>().text = "   ";
        menu.enableLogin();
        Assert.False(Find("Anmelden").GetComponent<Button>().interactable);
        Find("NicknameLogin").GetComponent<InputField>().text = "Marie";
        menu.enableLogin();
        Host.Click(Find("Anmelden"));

        Assert.Equal(Convert.ToInt32(Sql("SELECT ID FROM ChemUser WHERE Nickname = 'Marie'")), PlayerPrefs.GetInt("ChemUserIDPK"));
        Assert.Equal(1L, Convert.ToInt64(Sql("SELECT COUNT(*) FROM ChemUserScore WHERE UserID = @p0", PlayerPrefs.GetInt("ChemUserIDPK"))));
        Assert.Equal("true", PlayerPrefs.GetString("registrationcomplete"));
        // Gruppen turns interactable on the frame after registration completes.
        Host.Frame();
        Assert.True(Find("Gruppen").GetComponent<Button>().interactable);
    }

    [Fact]
    public void TakenNicknameIsRefused() {
        Sql("INSERT INTO ChemUser (Nickname, GMail) VALUES ('Marie', 'andere@example.org')");
        StartMenu();
        Find("NicknameLogin").GetComponent<InputField>().text = "Marie";
        menu.enableLogin();
        Host.Click(Find("Anmelden"));

        Assert.Contains("Marie ist leider schon vergeben", Message);
        // A refused nickname stores no ID and no nickname for the player.
        Assert.Equal(0, PlayerPrefs.GetInt("ChemUserIDPK"));
        Assert.Equal("", PlayerPrefs.GetString("Player_Nickname"));
    }

    [Fact]
    public void ServerDownPlaysOfflineAndResendsAtTheNextStart() {
        string server = dbController.connectionString;
        // Port 1 takes no connection, and the 2-second timeout keeps the failure short.
        dbController.connectionString = "Server=localhost;Port=1;Database=chemgame;Connection Timeout=2";
        try {
            StartMenu();
            Find("NicknameLogin").GetComponent<InputField>().text = "Marie";
            menu.enableLogin();
            Host.Click(Find("Anmelden"));
        } finally {
            // Restored in finally, so the restart below reaches the server again.
            dbController.connectionString = server;
        }
        Assert.Equal("false", PlayerPrefs.GetString("registrationcomplete"));
        Assert.Equal("true", PlayerPrefs.GetString("ResendUser"));

        // A restart keeps PlayerPrefs. The menu starts offline, then resends the user and goes
        // online.
        Host.Reset();
        StartMenu();
        Assert.Equal(new[] { "PlayOffline", "PlayOnline" }, MenuAnimator.triggers);
        Assert.False(Find("Gruppen").GetComponent<Button>().interactable);
    }

    [Fact]
    public void PendingRegistrationIsSentAgainAtStart() {
        PlayerPrefs.SetString("Player_Nickname", "Marie");
        PlayerPrefs.SetString("ChemUserGMail", Gmail);
        // A stale local ID, which the resend replaces with the one the server gives.
        PlayerPrefs.SetInt("ChemUserIDPK", 99);
        PlayerPrefs.SetString("registrationcomplete", "false");
        PlayerPrefs.SetString("ResendUser", "true");
        PlayerPrefs.SetString("FirstRun", "false");
        StartMenu();

        Assert.Equal(Convert.ToInt32(Sql("SELECT ID FROM ChemUser WHERE GMail = @p0", Gmail)), PlayerPrefs.GetInt("ChemUserIDPK"));
        Assert.Equal("true", PlayerPrefs.GetString("registrationcomplete"));
        Assert.Equal("false", PlayerPrefs.GetString("ResendUser"));
        Assert.Contains("PlayOnline", MenuAnimator.triggers);
    }

    [Fact]
    public void EnlistedPlayerIsEnlistedAgainWhenTheServerLostTheClass() {
        int user = Register("Marie", Gmail);
        int klasse = CreateClass("Chemie 8a", "H2O", DateTime.Today.AddDays(30));
        // PlayerPrefs say the player is in the class, while the server row has no ClassID.
        PlayerPrefs.SetString("PlayerEnlistedInClass", "true");
        PlayerPrefs.SetString("ChemUserClassName", "Chemie 8a");
        PlayerPrefs.SetString("ChemUserClassID", klasse.ToString());
        StartMenu();

        Assert.Equal(klasse, Convert.ToInt32(Sql("SELECT ClassID FROM ChemUser WHERE ID = @p0", user)));
        Assert.Equal("false", PlayerPrefs.GetString("ReEnlist"));
        Assert.Equal("Erfolgreich Chemie 8a beigetreten!", Message);
    }

    [Fact]
    public void CanvasesSwitchByTriggersAndEscapeGoesBack() {
        Register("Marie", Gmail);
        StartMenu();
        Assert.Equal(new[] { "PlayOnline", "PlayOffline" }, MenuAnimator.triggers);
        // Cleared so the list below holds only the navigation steps.
        MenuAnimator.triggers.Clear();

        menu.changeCanvasByName("GroupMenu");
        Assert.True(Find("JoinGroup").GetComponent<Button>().enabled);
        Assert.Equal(0, Find("LeavePanel").GetComponent<CanvasGroup>().alpha);
        menu.toggleConfirmation("ConfirmLeave");
        Host.PressKey(KeyCode.Escape);
        // Each Escape goes back one step: from ConfirmLeave to GroupMenu, then to the main menu.
        Host.PressKey(KeyCode.Escape);
        Assert.Equal(new[] { "GroupMenu", "ConfirmLeave", "backGroupMenu", "backMainMenu" }, MenuAnimator.triggers);
        // At the main menu, Escape adds no trigger.
        Host.PressKey(KeyCode.Escape);
        Assert.Equal(4, MenuAnimator.triggers.Count);

        // Gruppen follows registrationcomplete on the next frame, also when it goes back to off.
        PlayerPrefs.SetString("registrationcomplete", "false");
        Host.Frame();
        Assert.False(Find("Gruppen").GetComponent<Button>().interactable);
        menu.startGame("kapitelauswahl");
        Host.Frame();
        Assert.Equal("kapitelauswahl", Host.scene);
    }

    void JoinClass(string name, string passPhrase) {
        Find("Gruppenname").GetComponent<InputField>().text = name;
        Find("Gruppenfilter").GetComponent<InputField>().text = passPhrase;
        menu.enableEnlist();
        Host.Click(Find("JoinGroup"));
    }

    [Fact]
    public void PlayerJoinsAndLeavesAClass() {
        int user = Register("Marie", Gmail);
        // The class expires today and can still be joined. One that expired yesterday is refused
        // below.
        int klasse = CreateClass("Chemie 8a", "H2O", DateTime.Today);
        StartMenu();
        menu.changeCanvasByName("GroupMenu");
        JoinClass("Chemie 8a", "H2O");
        Assert.Equal("Bist du sicher, dass du Chemie 8a beitreten möchtest?", Message);
        Host.Click(dialog.yesButton.gameObject);

        Assert.Equal(klasse, Convert.ToInt32(Sql("SELECT ClassID FROM ChemUser WHERE ID = @p0", user)));
        Assert.Equal("Erfolgreich Chemie 8a beigetreten!", Message);
        Assert.Equal("Klasse Chemie 8a verlassen", Find("LeaveGroupButtonText").GetComponent<Text>().text);
        Assert.True(Find("LeaveGroup").GetComponent<Button>().enabled);
        // Closes the success message before leaving.
        Host.Click(dialog.yesButton.gameObject);

        Host.Click(Find("LeaveGroup"));
        Assert.Equal("Bist du sicher, dass du: Chemie 8a verlassen möchtest?", Message);
        Host.Click(dialog.yesButton.gameObject);
        // Leaving sets ClassID back to NULL, which reads as DBNull.
        Assert.IsType<DBNull>(Sql("SELECT ClassID FROM ChemUser WHERE ID = @p0", user));
        Assert.Equal("false", PlayerPrefs.GetString("PlayerEnlistedInClass"));
        Assert.Equal("Erfolgreich aus der Klasse ausgetreten.", Message);
        Assert.True(Find("JoinGroup").GetComponent<Button>().enabled);
        Assert.Equal(1, Find("JoinPanel").GetComponent<CanvasGroup>().alpha);
    }

    [Fact]
    public void UnknownClassWrongPassPhraseAndExpiredClassAreRefused() {
        int user = Register("Marie", Gmail);
        CreateClass("Chemie 8a", "H2O", DateTime.Today.AddDays(30));
        CreateClass("Chemie 7b", "NaCl", DateTime.Today.AddDays(-1));
        StartMenu();
        menu.changeCanvasByName("GroupMenu");

        JoinClass("Physik", "H2O");
        Assert.Equal("Die Klasse Physik gibt es nicht.", Message);
        JoinClass("Chemie 8a", "CO2");
        Assert.Equal("Das Passwort für die Klasse Chemie 8a ist falsch.", Message);
        JoinClass("Chemie 7b", "NaCl");
        Assert.Equal("Die Klasse Chemie 7b ist abgelaufen.", Message);
        // None of the three refused attempts enlisted the player.
        Assert.IsType<DBNull>(Sql("SELECT ClassID FROM ChemUser WHERE ID = @p0", user));
    }
}
