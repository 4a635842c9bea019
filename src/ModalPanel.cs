using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// The dialog of the menu and the tasks: a question with Yes and No, or a message with one button.
/// A button closes the dialog, then runs its action, which may open the next one.
/// </summary>
public class ModalPanel : MonoBehaviour {
    public Text question;
    public Button yesButton;
    public Button noButton;
    public GameObject modalPanelObject;

    public static ModalPanel Instance() {
        return FindObjectOfType<ModalPanel>();
    }

    public void Choice(string question, UnityAction yesEvent, UnityAction noEvent) {
        Show(question, yesEvent);
        noButton.onClick.RemoveAllListeners();
        noButton.onClick.AddListener(ClosePanel);
        noButton.onClick.AddListener(noEvent);
        noButton.gameObject.SetActive(true);
    }

    public void Choice(string message, UnityAction okEvent) {
        Show(message, okEvent);
        noButton.gameObject.SetActive(false);
    }

    private void Show(string text, UnityAction yesEvent) {
        modalPanelObject.SetActive(true);
        question.text = text;
        yesButton.onClick.RemoveAllListeners();
        yesButton.onClick.AddListener(ClosePanel);
        yesButton.onClick.AddListener(yesEvent);
    }

    void ClosePanel() {
        modalPanelObject.SetActive(false);
    }
}
