/*
 * Shows a cross-promotion panel that fades in. One second after start, it refreshes a local cache
 * of the promoted games list and its images from UpdateUrl. The download coroutine runs on
 * Main.main, so disabling this object does not stop it, and the static instance is set only while
 * this component is enabled. Close fades the panel out from Update and loads the main menu, and
 * disabling the component restores the quality level captured in Awake.
 */
using System;
using System.Collections;
using System.IO;
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;

public class crosspromotion : MonoBehaviour
{
    #region Config
    [Header("Config")]
    public string UpdateUrl = "http://crosspromotion.studio-games.example/crosspromotion/";

    #endregion
    #region Runtime
    
    [Header("Runtime")]
    public bool Closing;

    #endregion
    #region Editor

    [Header("Editor")]
    public CanvasGroup CrossGroup;

    public string Email;

    public string FacebookURL;

    public string TwitterURL;

    #endregion

    private int CurrentQuality;
    public static crosspromotion instance;

    void Awake()
    {
        instance = this;
        // Captured so that OnDisable can put back the quality level that was active when the panel
        // opened.
        CurrentQuality = QualitySettings.GetQualityLevel();
        CrossGroup.alpha = 0f;
        CrossGroup.DOFade(1f, 1f).SetDelay(0.5f);
    }

    void OnDisable()
    {
        QualitySettings.SetQualityLevel(this.CurrentQuality);
        instance = null;
    }

    // Use this for initialization
    void Start()
    {
        Main.main.StartCoroutine(UpdateCrossPromotion());
    }

    // Update is called once per frame
    void Update()
    {
        if (Closing)
        {
            // Fades at 2 alpha per second, so a fully shown panel is gone in half a second, and
            // then its object is deactivated.
            CrossGroup.alpha -= Time.deltaTime * 2;
        }

        if (Closing && CrossGroup.alpha <= 0f)
        {
            CrossGroup.gameObject.SetActive(false);
        }
    }

    public void SendEmail()
    {
        // The subject is the product name and the body is empty.
        SendMailCrossPlatform.SendEmail(this.Email, Application.productName, "");
        MasterAudio.PlaySound("sfx-click");
    }

    public void Facebook()
    {
        Application.OpenURL(FacebookURL);
        MasterAudio.PlaySound("sfx-click");
    }
    public void Twitter()
    {
        Application.OpenURL(TwitterURL);
        MasterAudio.PlaySound("sfx-click");
    }

    public void Close()
    {
        Closing = true;
        MasterAudio.PlaySound("sfx-click");
        LoadingScreen.LoadLevel("mainmenu");

    }

    public IEnumerator UpdateCrossPromotion()
    {
        yield return new WaitForSeconds(1f);

        cross_games GamesUpdate = new cross_games();

        Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "crosspromotion/"));
        Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "crosspromotion/", "iconsbanners"));

        WWW www = new WWW(UpdateUrl + "games.txt");
        yield return www;


        string json = www.text;

        // A response counts as valid only if it has no error, has non-empty text and contains no
        // 404 page text; otherwise nothing is cached.
        if (string.IsNullOrEmpty(www.error) && json != "" && !json.Contains("404 Not Found"))
        {
            // CrossUpdated stays at 0 until every listed image has been handled, so an interrupted
            // update leaves it at 0.
            PlayerPrefs.SetInt("CrossUpdated", 0);

            Debug.Log("Load Data from Games.txt -" + json);

            // Fills the fresh cross_games object from the JSON, then caches the raw bytes as
            // games.txt.
            JsonUtility.FromJsonOverwrite(json, GamesUpdate);

            File.WriteAllBytes(Path.Combine(Application.persistentDataPath, "crosspromotion/", "games.txt"), www.bytes);

            string iconsFolder = Path.Combine(Application.persistentDataPath, "crosspromotion/iconsbanners/");

            foreach (var it in GamesUpdate.Games)
            {
                string imageName = Path.Combine(Application.persistentDataPath, "crosspromotion/iconsbanners/",
                    it.AvatarImageName + ".png");
                // Downloads only images that resolve inside the icons folder and are not cached
                // yet. A name like ../x that resolves elsewhere is skipped. A failed download
                // writes no file, so it is retried on a later run.
                if (IsInsideFolder(iconsFolder, imageName) && !File.Exists(imageName))
                {
                    Debug.Log("Downloading - " + UpdateUrl + "/iconsbanners/" + it.AvatarImageName + ".png");
                    WWW wwwDownload = new WWW(UpdateUrl + "/iconsbanners/" + it.AvatarImageName + ".png");
                    yield return wwwDownload;
                    try
                    {
                        // Errors are logged and the loop moves on to the next image.
                        if (string.IsNullOrEmpty(wwwDownload.error) && wwwDownload.bytes.Length > 0)
                            File.WriteAllBytes(imageName, wwwDownload.bytes);
                        else
                            Debug.LogError("Error updating CrossPromotion - " + wwwDownload.error);
                    }
                    catch (Exception e)
                    {
                        Debug.LogError("Error updating CrossPromotion - " + e.Message);
                    }

                    wwwDownload.Dispose();
                }

                imageName = Path.Combine(Application.persistentDataPath, "crosspromotion/iconsbanners/",
                    it.BannerImageName + ".png");
                // Banner images follow the same rules as avatars.
                if (IsInsideFolder(iconsFolder, imageName) && !File.Exists(imageName))
                {
                    Debug.Log("Downloading - " + UpdateUrl + "/iconsbanners/" + it.BannerImageName + ".png");
                    WWW wwwDownload = new WWW(UpdateUrl + "/iconsbanners/" + it.BannerImageName + ".png");
                    yield return wwwDownload;
                    try
                    {
                        if (string.IsNullOrEmpty(wwwDownload.error) && wwwDownload.bytes.Length > 0)
                            File.WriteAllBytes(imageName, wwwDownload.bytes);
                        else
                            Debug.LogError("Error updating CrossPromotion - " + wwwDownload.error);
                    }
                    catch (Exception e)
                    {
                        Debug.LogError("Error updating CrossPromotion - " + e.Message);
                    }

                    wwwDownload.Dispose();
                }
            }

            PlayerPrefs.SetInt("CrossUpdated", 1);

            Debug.Log("CrossPromotion - Update Completed");
        }
        else
        {
            Debug.Log("CrossPromotion - Update Failed");
        }

        www.Dispose();
    }

    /// <summary>
    /// Resolves both paths and requires path to start with folder plus exactly one separator, so a
    /// folder named icons does not match a sibling named iconsX. Any exception while resolving
    /// returns false.
    /// </summary>
    private static bool IsInsideFolder(string folder, string path)
    {
        try
        {
            string baseFull = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)
                              + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(baseFull, StringComparison.Ordinal);
        }
        catch (Exception e)
        {
            Debug.LogError("Error updating CrossPromotion - " + e.Message);
            return false;
        }
    }
}
