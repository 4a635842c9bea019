using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
public class MenuControl : MonoBehaviour {

	private string parentSceneName;
	private GameObject tempParentCanvas; //falls das Canas eine Ebene tiefer liegt.
	private GameObject currentCanvas;

	//klassen UI
	private GameObject calledFromCanvas;//Canvas, dass gerade verwendet wird um den letzten von diesem Canvas aus aufgerufenen Button zu identifizieren

	private static Animator menuAnim;
	private bool offline;
	private static String klassenName;

	private static Stack menuStack = new Stack ();
	private static ModalPanel modalPanel;
	private UnityEngine.Events.UnityAction myYesAction;
	private UnityEngine.Events.UnityAction myNoAction;
	private static MenuControl menuControl;
	private static Boolean leftSuccessful = false;
	private static Boolean joinedSuccessful = false;

	void Awake(){
		menuAnim = GetComponent<Animator> ();
		modalPanel = ModalPanel.Instance();
	}

	void Start(){
		menuControl = GameObject.Find("Menu").GetComponent<MenuControl>();

		//vor- disablen bevor wir wissen ob der Spieler registriert und weder online noch offline ist
		disableGroupEntirely(); 
		klassenName= PlayerPrefs.GetString("ChemUserClassName");

		//für den Fall, dass wir einen Nicknamen und eine DB-ID Pk hier-lokal haben, die Registrirung aber nicht durch war (egal ob ,noch nicht fertig, keine Internetverbindung ,oder was auch Immer)
		//dann wird zumindest in die Datenbank geschrieben, dass es diesen Spieler gibt! (bzw wenn Nicknamen vergeben ist wird die Aufgabe im ServerScript direkt abgebrochen)
		if (!PlayerPrefs.GetString ("Player_Nickname").Equals (String.Empty)&&PlayerPrefs.GetInt("ChemUserIDPK")!=0){
			//player id ist noch nicht in die datenbank eingertraegen bzw der Spieler war nicht daraufhin angelegt worden(check noetig um nicht bei jedem start erneut alle useraccounts anzulegen)
			if (PlayerPrefs.GetString("registrationcomplete").Equals("false")||PlayerPrefs.GetString("ResendUser").Equals("true")){
				// Skipped on the very first run; FirstRun is set to "false" further down in Start.
				if(PlayerPrefs.GetString("FirstRun").Equals("false")){
					StartCoroutine(reRegisterUser());
				}
			}
		}
		
		//überprüfe ob Spieler für Gruppe eingetragen ist
		if (PlayerPrefs.GetString("FirstRun").Equals("false")&&PlayerPrefs.GetString("registrationcomplete").Equals("true")&&PlayerPrefs.GetString("PlayerEnlistedInClass").Equals("true")){
			StartCoroutine(checkGroupEnlistmentStatus());
		}



		// No stored GMail and no pending resend means a new user: the login button starts disabled
		// until enableLogin sees a nickname.
		if (PlayerPrefs.GetString("ChemUserGMail").Equals(String.Empty)&&!PlayerPrefs.GetString("ResendUser").Equals("true")){//neuer User da noch keine Gmail in PlayerPrefs liegt
			disableLogin();//Alte Spieler bleiben trotz interneteinbruch im online Modus
			PlayerPrefs.SetString("FirstRun","false");
			Debug.Log("ChemUserGMail aus Player Prefs: "+PlayerPrefs.GetString("ChemUserGMail"));
		}else if(!PlayerPrefs.GetString("ChemUserGMail").Equals(String.Empty)&&PlayerPrefs.GetString("registrationcomplete").Equals("true")){//User möchte online spielen wird aber ohne startmenu direkt reingeworfen 
			// "MainMenu" is pushed before switching so that Escape from the mode screen leads back
			// to the main menu.
			menuStack.Push ("MainMenu");
			changeCanvasByName("PlayOnline");
			PlayerPrefs.Save();
		}else if(!PlayerPrefs.GetString("ChemUserGMail").Equals(String.Empty)&&PlayerPrefs.GetString("registrationcomplete").Equals("false")){//User ist ein offline Spieler und wird ohne startmenu direkt reingewoefen
			menuStack.Push ("MainMenu");
			changeCanvasByName("PlayOffline");
			PlayerPrefs.Save();
		}
		else{
			// Reached when a resend is pending but no GMail is stored; no canvas is switched then.
			Debug.Log("Sollte nie erreicht werden!");
		}




	}
	


	/// <summary>
	/// The three database steps run in order because each uses what the previous one stored: the id
	/// lookup needs the registered user, and the table creation reads ChemUserIDPK written by the
	/// lookup.
	/// </summary>
	public IEnumerator reRegisterUser(){
		yield return StartCoroutine (dbController.registerNewChemUser(PlayerPrefs.GetString ("Player_Nickname"),PlayerPrefs.GetString("ChemUserGMail")));
		yield return StartCoroutine (dbController.getIDOfChemUser(PlayerPrefs.GetString ("ChemUserGMail")));
		yield return StartCoroutine (dbController.createChemUserTables(PlayerPrefs.GetInt("ChemUserIDPK")));
		PlayerPrefs.Save ();
	}

	public IEnumerator checkGroupEnlistmentStatus(){
		yield return StartCoroutine (dbController.getEnlistedClassID(PlayerPrefs.GetInt ("ChemUserIDPK")));//Coroutine: klasse check
	}
	
	//Generic toggle buttons
	public void toggleConfirmation(string confirmationTriggerName){
		// The argument must match a trigger name in the menu Animator.
		menuAnim.SetTrigger(confirmationTriggerName);
	}

	//InputFieldName in PlayerPrefs schreiben und den DB Trigger starten
	public void joinGroupClicked(){
		// Both fields are written to PlayerPrefs before the coroutine starts, because the database
		// call reads them back from there.
		String passPhrase = GameObject.Find("Gruppenfilter").GetComponent<InputField>().text;
		PlayerPrefs.SetString ("ChemUserClassPassPhrase", passPhrase);

		String groupName = GameObject.Find("Gruppenname").GetComponent<InputField>().text;
		PlayerPrefs.SetString ("ChemUserClassName", groupName);
		StartCoroutine (joinClassCoroutine ());
	}
	
	public IEnumerator joinClassCoroutine(){
		yield return StartCoroutine (dbController.fetchNamePassPhraseAndExpDate(PlayerPrefs.GetString ("ChemUserClassName"),PlayerPrefs.GetString ("ChemUserClassPassPhrase")));//Coroutine: klasse check
	}

	/// <summary>
	/// Static so it can be called without an instance; the Yes answer goes through menuControl,
	/// which Start sets.
	/// </summary>
	public static void joinGroup(){
		modalPanel.Choice("Bist du sicher, dass du "+PlayerPrefs.GetString ("ChemUserClassName")+" beitreten möchtest?", enlistPlayerInClass, doNothing);
	}

	public static void enlistPlayerInClass(){
		// A static method cannot start a coroutine itself, so it uses the instance found in Start;
		// calling this before Start throws on null.
		menuControl.StartCoroutine (menuControl.enlistPlayerClassInDatabase());
	}

	public IEnumerator enlistPlayerClassInDatabase(){
		yield return StartCoroutine (dbController.saveUserClass (PlayerPrefs.GetInt("ChemUserIDPK"),PlayerPrefs.GetString("ChemUserClassID")));
		// Success is read from the PlayerEnlistedInClass flag that saveUserClass is expected to
		// write; if the flag is not "true", no message is shown.
		if(PlayerPrefs.GetString("PlayerEnlistedInClass").Equals("true")){
			joinedSuccessful = true;
			klassenName = PlayerPrefs.GetString("ChemUserClassName");
			showGroupnameOnLeaveButton();
			disableGroupJoin();
			leftSuccessful=false;
			modalPanel.Choice("Erfolgreich "+klassenName+" beigetreten!", doNothing);
		}
		PlayerPrefs.Save ();
	}

	public static void doNothing () {
		Debug.Log("Confirmation sollte nun schließen");
		// do nothing
	}

	public void leaveGroupClicked(){
		klassenName = PlayerPrefs.GetString ("ChemUserClassName");
		modalPanel.Choice("Bist du sicher, dass du: "+klassenName+" verlassen möchtest?", leaveGroup, doNothing);

	}
	public void leaveGroup(){
		//Gruppen Targetklasse leeren
		PlayerPrefs.SetString ("ChemUserClassName", string.Empty);
		PlayerPrefs.SetString ("ChemUserClassID",string.Empty);
		//aus Datenbank auch gleich löschen
		menuControl.StartCoroutine (menuControl.expelPlayerClassInDatabase());
	}

	public IEnumerator expelPlayerClassInDatabase(){
		yield return StartCoroutine (dbController.deleteUserClass (PlayerPrefs.GetInt("ChemUserIDPK")));
		// Only the stored flag "false" counts as a successful leave; other values leave the join
		// controls unchanged.
		if(PlayerPrefs.GetString("PlayerEnlistedInClass").Equals("false")){
			leftSuccessful = true;
			modalPanel.Choice("Erfolgreich aus der Klasse ausgetreten.", doNothing);
			enableGroupJoin();
			joinedSuccessful=false;
		}
		PlayerPrefs.Save ();
	}

	public void showGroupnameOnLeaveButton(){
		GameObject.Find ("LeaveGroupButtonText").GetComponent<Text> ().text = "Klasse "+PlayerPrefs.GetString ("ChemUserClassName")+" verlassen";
	}
	//change the canvas by name, ie switch to a different canvas.
	public void changeCanvasByName(string switchToCanvasName){
		menuAnim.SetTrigger (switchToCanvasName);
		// "PlayOnline" is never pushed here, so Escape from the online screen goes back by
		// whatever entry sits below it. Start pushes "MainMenu" first for the same reason.
		if(switchToCanvasName!="PlayOnline"){
			menuStack.Push(switchToCanvasName);
		}
		if (switchToCanvasName.Equals("PlayOffline")){
			offline = true;
			// Offline play fires the "PlayOnline" trigger as well, and online play fires
			// "PlayOffline", so the two mode triggers are always set together; changing one branch
			// needs the animator transitions checked too.
			disableButtons();
			menuAnim.SetTrigger("PlayOnline");
		}else if(switchToCanvasName.Equals("PlayOnline")){
			menuAnim.SetTrigger("PlayOffline");
			enableButtons();
			offline = false;
		}else if(switchToCanvasName.Equals("GroupMenu")){//falls wir uns im GroupMenu befinden checken wir jedesmal ob es eine Gruppe gibt in der der Spieler ist und sorgen für den ensprechenden Button Stati (folglich muss nicht im Update/Start geprüft werden)
			showGroupnameOnLeaveButton();
			// An empty stored class name means no class, so join is shown; any other value shows
			// the leave controls instead.
			if(PlayerPrefs.GetString("ChemUserClassName").Equals(String.Empty)){
				enableGroupJoin();
			}else{
				disableGroupJoin();
			}
		}
		// Every canvas other than GroupMenu hides both the join and the leave controls, so group
		// state is rebuilt from PlayerPrefs each time GroupMenu is entered.
		if (!switchToCanvasName.Equals("GroupMenu")){//falls der Spieler nicht im Grouppen-Menu ist muss für die Multiplayerfunktionalität deaktivert werden
			disableGroupEntirely();
		}
	}

	/// <summary>
	/// The GameObject.Find calls return only active objects; if any named object is inactive, a
	/// NullReferenceException follows.
	/// </summary>
	public static void disableGroupJoin(){
		//Join Button
		GameObject joinButton = GameObject.Find ("JoinGroup");
		Button button = joinButton.GetComponent<Button>();
		
		//Join Panel
		GameObject joinPanel = GameObject.Find ("JoinPanel");
		CanvasGroup canvasGroup = joinPanel.GetComponent<CanvasGroup>();
		//Groupfilter
		GameObject joinFilter = GameObject.Find ("Gruppenfilter");
		InputField inputField = joinFilter.GetComponent<InputField>();

		//Leave Button
		GameObject leaveButton = GameObject.Find ("LeaveGroup");
		Button leaveButtonComponent = leaveButton.GetComponent<Button>();

		//Leave Panel
		GameObject leavePanel = GameObject.Find ("LeavePanel");
		CanvasGroup leaveCanvasGroup = leavePanel.GetComponent<CanvasGroup>();

		button.enabled = false;
		canvasGroup.alpha = 0;
		canvasGroup.blocksRaycasts = false;
		canvasGroup.interactable = false;
		inputField.enabled = false;
		leaveButtonComponent.enabled = true;
		leaveCanvasGroup.alpha=1;
		leaveCanvasGroup.blocksRaycasts = true;
		leaveCanvasGroup.interactable = true;
	}
	
	public static void enableGroupJoin(){
		//Join Button
		GameObject joinButton = GameObject.Find ("JoinGroup");
		Button button = joinButton.GetComponent<Button>();
		
		//Join Panel
		GameObject joinPanel = GameObject.Find ("JoinPanel");
		CanvasGroup canvasGroup = joinPanel.GetComponent<CanvasGroup>();
		//Groupfilter
		GameObject joinFilter = GameObject.Find ("Gruppenfilter");
		InputField inputField = joinFilter.GetComponent<InputField>();
		
		//Leave Button
		GameObject leaveButton = GameObject.Find ("LeaveGroup");
		Button leaveButtonComponent = leaveButton.GetComponent<Button>();
		
		//Leave Panel
		GameObject leavePanel = GameObject.Find ("LeavePanel");
		CanvasGroup leaveCanvasGroup = leavePanel.GetComponent<CanvasGroup>();
		
		button.enabled = true;
		canvasGroup.alpha = 1;
		canvasGroup.blocksRaycasts = true;
		canvasGroup.interactable = true;
		inputField.enabled = true;
		leaveButtonComponent.enabled = false;
		leaveCanvasGroup.alpha=0;
		leaveCanvasGroup.blocksRaycasts = false;
		leaveCanvasGroup.interactable = false;
	}

	public static void disableGroupEntirely(){
		//Join Button
		GameObject joinButton = GameObject.Find ("JoinGroup");
		UnityEngine.UI.Button button = joinButton.GetComponent<UnityEngine.UI.Button>();
		
		//Join Panel
		GameObject joinPanel = GameObject.Find ("JoinPanel");
		CanvasGroup canvasGroup = joinPanel.GetComponent<CanvasGroup>();
		//Groupfilter
		GameObject joinFilter = GameObject.Find ("Gruppenfilter");
		InputField inputField = joinFilter.GetComponent<InputField>();
		
		//Leave Button
		GameObject leaveButton = GameObject.Find ("LeaveGroup");
		Button leaveButtonComponent = leaveButton.GetComponent<Button>();
		
		//Leave Panel
		GameObject leavePanel = GameObject.Find ("LeavePanel");
		CanvasGroup leaveCanvasGroup = leavePanel.GetComponent<CanvasGroup>();
		
		button.enabled = false;
		canvasGroup.alpha = 0;
		canvasGroup.blocksRaycasts = false;
		canvasGroup.interactable = false;
		inputField.enabled = false;
		leaveButtonComponent.enabled = false;
		leaveCanvasGroup.alpha=0;
		leaveCanvasGroup.blocksRaycasts = false;
		leaveCanvasGroup.interactable = false;
		

	}

	public void disableLogin(){
		GameObject anmelden = GameObject.Find ("Anmelden");
		anmelden.GetComponent<Button>().interactable=false;
	}
	
	public void enableLogin(){	
		//Wenn es ausgefuellt ist Button enablen
		InputField nicknameLogin = GameObject.Find ("NicknameLogin").GetComponent<InputField> ();
		// Whitespace-only input counts as empty, so the button stays disabled.
		if(!nicknameLogin.text.Trim().Equals(String.Empty)){
			GameObject anmelden = GameObject.Find ("Anmelden");
			anmelden.GetComponent<Button>().interactable=true;
		}else{
			disableLogin();
		}
	}
	
	public void disableEnlist(){
		GameObject enlist = GameObject.Find ("JoinGroup");
		enlist.GetComponent<Button>().interactable=false;
		
	}
	
	public void enableEnlist(){	
		//Wenn es ausgefuellt ist Button enablen
		InputField groupName = GameObject.Find ("Gruppenname").GetComponent<InputField> ();
		if(!groupName.text.Trim().Equals(String.Empty)){
			GameObject enlist = GameObject.Find ("JoinGroup");
			enlist.GetComponent<Button>().interactable=true;
		}else{
			disableEnlist();
		}
	}
	
	//registrierung eines neuen users
	public void registerClicked(){
		StartCoroutine (registerNewUser ());
	}
	
	//registrierung eines neuen users (aufgerufen durch coroutine)
	public IEnumerator registerNewUser(){
		InputField nickname  = GameObject.Find ("NicknameLogin").GetComponent<InputField> ();
		// This registration keys the user by the device identifier, while reRegisterUser uses the
		// stored GMail.
		string uniqueID = SystemInfo.deviceUniqueIdentifier;
		yield return StartCoroutine (dbController.registerNewChemUser(nickname.text,uniqueID));
		yield return StartCoroutine (dbController.getIDOfChemUser(uniqueID));
		yield return StartCoroutine (dbController.createChemUserTables(PlayerPrefs.GetInt("ChemUserIDPK")));
		PlayerPrefs.Save ();//saving persistent player_uid aka registration complete
	}
	
	public void disableButtons(){
		GameObject groups = GameObject.Find ("Gruppen");
		groups.GetComponent<Button>().interactable=false;
	}
	
	public void enableButtons(){
		GameObject groups = GameObject.Find ("Gruppen");
		groups.GetComponent<Button>().interactable=true;
	}
	
	
	public static void showMessage(string message){
		modalPanel.Choice(message,doNothing);
	}
	
	public void startGame(string gameName){
		
		// gameName must be a scene included in the build settings.
		Application.LoadLevel(gameName);
	}

	

	public void Update(){
		if (Input.GetKeyDown (KeyCode.Escape)) {//Menüs: Switch to a different canvas 
			returnToPreviousScene ();
		}
		// These PlayerPrefs checks run every frame. While "ReEnlist" stays "true", a new enlist
		// coroutine starts each frame, so whatever sets that key has to reset it.
		if(PlayerPrefs.GetString("ReEnlist").Equals("true")){
			enlistPlayerInClass();
		}
		if (PlayerPrefs.GetString ("registrationcomplete").Equals ("true")) {
			enableButtons ();
		}
		if (PlayerPrefs.GetString ("registrationcomplete").Equals ("false")) {
			disableButtons ();
		}

	}

	//gets the previous scene name + back and triggers the back animation
	public static void returnToPreviousScene(){
		// Back navigation pops the last pushed canvas name and fires the trigger "back" plus that
		// name, e.g. "GroupMenu" fires "backGroupMenu". An empty stack throws on Pop, and the
		// empty catch turns Escape at the root menu into a no-op.
		string tempSceneName;
		try{
			tempSceneName=menuStack.Pop().ToString();
			
			menuAnim.SetTrigger ("back"+tempSceneName);
		}
		catch{
		}
	}
}
