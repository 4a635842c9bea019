/*
 * Fades a white-tinted background sprite in, holds it, fades it out, and then loads the
 * kapitelauswahl scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SplashSceneController : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer Background;

    private float alphaLevel;
    private bool isFadedIn;
    private bool startFadeOut;
    public float keepBackgroundForSeconds = 5;

    private void Awake()
    {
        this.Background.color = new Color(1f, 1f, 1f, 0f);
    }

    private void FixedUpdate()
    {
        if (!isFadedIn)
        {
            // Inside FixedUpdate, Time.deltaTime is the fixed step, so each fade lasts about one
            // second; with the default 5 second hold, the splash takes about 7 seconds.
            alphaLevel += Time.deltaTime;
            if (alphaLevel > 1f) {
                alphaLevel = 1;
                isFadedIn = true;
                StartCoroutine("DelayBackgroundFadeOut");
            }
            this.Background.color = new Color(1f, 1f, 1f, alphaLevel);
        }
        else if (startFadeOut)
        {
            alphaLevel -= Time.deltaTime;
            if (alphaLevel < 0f) {
                alphaLevel = 0;
                // Clearing the flag stops later steps from calling LoadScene again.
                this.startFadeOut = false;
                SceneManager.LoadScene("kapitelauswahl");
            }
            this.Background.color = new Color(1f, 1f, 1f, alphaLevel);
        }
    }

    IEnumerator DelayBackgroundFadeOut()
    {
      yield return new WaitForSeconds(keepBackgroundForSeconds);
      this.startFadeOut = true;
    }
}
