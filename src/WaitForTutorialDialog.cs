/*
 * Hides the tutorial dialog at start, then a coroutine shows it after one second of scaled game
 * time.
 */
using UnityEngine;
using System.Collections;

public class WaitForTutorialDialog : MonoBehaviour
{
	public GameObject tutorialDialog;

	void Start () 
	{
		tutorialDialog.gameObject.SetActive(false);
		ShowTutorialDialog();
	}

	void ShowTutorialDialog()
	{
		StartCoroutine ("ShowDialog");
	}

	IEnumerator ShowDialog()
	{
		yield return new WaitForSeconds(1);
		tutorialDialog.gameObject.SetActive(true);
	}
}
