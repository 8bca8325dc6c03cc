/*
 * Fades the logo in from 0.5 s to 1.5 s and out from 2 s to 3 s, while "mainmenu" loads with
 * activation held back. When the fade-out ends, PodeSair is set and Update releases the scene;
 * async is assigned 0.3 s after Start, well before that.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Splash : MonoBehaviour
{
    public Image Logo;
    private AsyncOperation async;
    public bool PodeSair;
    // Use this for initialization
    void Start()
    {
        PodeSair = false;
        Logo.color = new Color(1, 1, 1, 0);
        Logo.DOFade(1, 1).SetDelay(0.5f);
        Logo.DOFade(0, 1).SetDelay(2).OnComplete(() => PodeSair = true);
        StartCoroutine(LoadMainMenu());
    }

    // Update is called once per frame
    void Update()
    {
        if (PodeSair)
            async.allowSceneActivation = true;
    }

    private IEnumerator LoadMainMenu()
    {
        yield return new WaitForSeconds(0.3f);
        async = SceneManager.LoadSceneAsync("mainmenu");
        async.allowSceneActivation = false;
        yield return async;
    }
}
