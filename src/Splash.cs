/*
 * Shows two splash panels in turn while the cara_a_cara scene loads additively, then destroys
 * itself.
 */
using UnityEngine;
using System.Collections;

public class Splash : MonoBehaviour {

    public UIPanel SplashBraviLia;
    public UIPanel SplashValmenia;
    public float SplashBraviLiaTime = 2f;
    public float SplashValmeniaTime = 3f;

    public void Start() {
        StartCoroutine(Splashs());
    }

    public IEnumerator Splashs() {
        SplashBraviLia.gameObject.SetActive(true);
        // Loading starts before the first wait, so it runs during both splashes.
        AsyncOperation async = Application.LoadLevelAdditiveAsync("cara_a_cara");
        yield return new WaitForSeconds(SplashBraviLiaTime);
        SplashBraviLia.gameObject.SetActive(false);
        SplashValmenia.gameObject.SetActive(true);
        yield return new WaitForSeconds(SplashValmeniaTime);
        // If loading takes longer than the splashes, this waits for it before destroying.
        yield return async;
        Destroy(gameObject);
    }
}
