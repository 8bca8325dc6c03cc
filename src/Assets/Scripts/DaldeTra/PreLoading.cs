/*
 * Fades in a loading panel, then loads the "mainmenu" scene additively with activation held back
 * while a fill bar animates. Once the bar is full it lets the scene activate, fades out and
 * disables itself. Start also applies the saved music and sound volumes and the stored language.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using I2.Loc;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PreLoading : MonoBehaviour
{
    public TextMeshProUGUI label;

    public string LoadingText;
    public CanvasGroup CanvasGroup;
    public RectTransform FillBar;
    private AsyncOperation async;
    public Logo Logo;

    void Start()
    {
        CanvasGroup.alpha = 0;
        LoadingText = LocalizationManager.GetTranslation("loading");
        label.text = "";
        CanvasGroup.DOFade(1, 1);
        StartCoroutine(StartLoading());
        
        // The saved volumes are written to PlayerPrefs first, so the reads below return them and
        // their 0.7 defaults are not used.
        PlayerPrefs.SetFloat("MusicVolume", Main.main.SaveData.MusicVolume);
        PlayerPrefs.SetFloat("SfxVolume", Main.main.SaveData.SfxVolume);

        float musicVolume = PlayerPrefs.GetFloat("MusicVolume", 0.7f);
        float soundVolume = PlayerPrefs.GetFloat("SfxVolume", 0.7f);
            
        Main.main.SetMusicVolume(musicVolume);
        Main.main.SetSFXVolume(soundVolume);

        MasterAudio.MasterVolumeLevel = soundVolume;
        MasterAudio.PlaylistMasterVolume = musicVolume;
        // If no language is stored, the system language name is used.
        LocalizationManager.CurrentLanguage = PlayerPrefs.GetString("Language", Application.systemLanguage.ToString());
    }

    IEnumerator StartLoading()
    {
        async = SceneManager.LoadSceneAsync("mainmenu", LoadSceneMode.Additive);
        async.allowSceneActivation = false;
        // Appends "..." only when the translated text does not already contain it.
        label.text = !LoadingText.Contains("...") ? LoadingText + "..." : LoadingText;
        float progress = 0f;
        // With activation held back, Unity reports load progress only up to 0.9, so this loop ends
        // there. The bar gains 0.01 per step only while it is behind the real progress, and its
        // width is 479 times progress but never under 20; at 0.02 that is 9.58, so 20 is used.
        while (progress < 0.9f)
        {
            if (progress < async.progress)
            {
                progress = Mathf.Clamp01(progress + 0.01f);
            }

            FillBar.sizeDelta = new Vector2(Mathf.Max(20, 479 * progress), 56);
            yield return new WaitForSeconds(0.01f);
        }

        // The last stretch from 0.9 to 1 fills in about ten steps whatever the load state.
        while (progress < 1)
        {
            progress = Mathf.Clamp01(progress + 0.01f);
            FillBar.sizeDelta = new Vector2(479 * progress, 56);
            yield return new WaitForSeconds(0.01f);
        }


        yield return new WaitForSeconds(0.5f);
        async.allowSceneActivation = true;
        CanvasGroup.DOFade(0, 0.5f);
        yield return new WaitForSeconds(0.5f);
        gameObject.SetActive(false);
    }
}
