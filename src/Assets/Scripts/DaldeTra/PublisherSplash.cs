/*
 * Shows up to three splash images in turn behind a black overlay that fades between them, while
 * the "splash" scene loads in the background with activation held back. The images are read at
 * runtime from image files, using WWW for URL-style paths and File otherwise. Update advances the
 * sequence on a timer or a key press, skips missing images, and finally fades to black and lets
 * the held scene activate.
 */
using DG.Tweening;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PublisherSplash : MonoBehaviour
{
    public int SplashNow = 1;
    public Image Black;
    public Image SplashSprites;
    public Sprite Splash1;
    private string Splash1File;

    public Sprite Splash2;
    private string Splash2File;

    public Sprite Splash3;
    private string Splash3File;
    private AsyncOperation async;
    bool Completed;
    private float Delay;
    public bool LoadingMain = true;
    // Use this for initialization
    void Start()
    {
        if (Application.isEditor)
        {
            Splash1File = "D:/Games/Unity/games/splash_pellara.jpg";
            Splash2File = "";
            Splash3File = "";
        }
        else
        {
            Splash1File = Application.streamingAssetsPath + "/splash1.jpg";
            Splash2File = Application.streamingAssetsPath + "/splash2.jpg";
            Splash3File = Application.streamingAssetsPath + "/splash3.jpg";
        }

        // Only the first image goes straight onto the displayed Image; the other two are kept for
        // later.
        StartCoroutine(LoadSplash(Splash1File, Splash1, true));
        StartCoroutine(LoadSplash(Splash2File, Splash2, false));
        StartCoroutine(LoadSplash(Splash3File, Splash3, false));

        Black.gameObject.SetActive(true);
        Black.DOFade(0, 0.5f);
        LoadingMain = false;
        StartCoroutine(LoadSplash());
    }
    /// <summary>
    /// An empty path ends the coroutine without touching any sprite.
    /// </summary>
    private IEnumerator LoadSplash(string splashFileName, Sprite spriteSplash, bool updateSplashSprites = false)
    {
        if (splashFileName == "") yield break;

        if (splashFileName.Contains("://"))
        {
            WWW www = new WWW(splashFileName);
            yield return www;
            Texture2D wwwTexture = www.texture;
            www.Dispose();
            if (wwwTexture)
                spriteSplash = Sprite.Create(wwwTexture, new Rect(0, 0, wwwTexture.width, wwwTexture.height), new Vector2(0.5f, 0.5f), 1);
        }
        else
        {
            // If the file does not exist, spriteSplash keeps the sprite passed in, and that same
            // sprite is written back below.
            Texture2D texture = new Texture2D(2, 2);
            if (File.Exists(splashFileName))
            {
                texture.LoadImage(File.ReadAllBytes(splashFileName));
                spriteSplash = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 1);
            }
        }

        // spriteSplash is a local copy, so the result is stored here, picking the target by
        // comparing the path with Splash2File; anything else goes to Splash3.
        if (updateSplashSprites)
            SplashSprites.sprite = spriteSplash;
        else if (splashFileName == Splash2File)
            Splash2 = spriteSplash;
        else
            Splash3 = spriteSplash;
    }
    // Update is called once per frame
    void Update()
    {
        // Delay keeps counting during fades, but a step is taken only once the overlay is fully
        // transparent.
        Delay += Time.deltaTime;
        if (Delay > 4 && !Completed && Mathf.Approximately(Black.color.a, 0))
        {
            // Delay restarts when the fade to black begins, so after the 0.5 s fade out and 0.5 s
            // fade in, each next splash stays fully visible for about 3 s.
            Delay = 0;
            SplashNow++;
            // With no second sprite, the counter moves straight on to 3.
            if (SplashNow == 2 && !Splash2) SplashNow++;

            if (SplashNow == 2 && Splash2)
            {
                Black.DOFade(1, 0.5f).OnComplete(ShowSplash2);
                return;
            }


            if (SplashNow == 3 && Splash3)
            {
                Black.DOFade(1, 0.5f).OnComplete(ShowSplash3);
                return;
            }

            if (!LoadingMain)
            {
                Completed = true;
                Black.DOFade(1, 0.5f).OnComplete(GoToMenu);
            }
            else
            {
                // While LoadingMain is true, setting Delay to 3.5 repeats this check about half a
                // second later.
                Delay = 3.5f;
            }
        }


        // A key press on a fully visible splash shown for over 1 s sets Delay to 4, so the next
        // frame pushes it past 4 and advances.
        if (Input.anyKeyDown && Mathf.Approximately(Black.color.a, 0) && Delay > 1) Delay = 4;
    }

    void ShowSplash3()
    {
        SplashSprites.sprite = Splash3;
        Black.DOFade(0, 0.5f);
    }
    void ShowSplash2()
    {
        SplashSprites.sprite = Splash2;
        Black.DOFade(0, 0.5f);
    }
    /// <summary>
    /// Uses the operation started by LoadSplash() in Start, which holds the scene until this call.
    /// </summary>
    public void GoToMenu()
    {
        async.allowSceneActivation = true;
    }
    private IEnumerator LoadSplash()
    {
        async = SceneManager.LoadSceneAsync("splash", LoadSceneMode.Single);
        async.allowSceneActivation = false;
        yield return async;
    }
}
