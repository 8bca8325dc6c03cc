/*
 * Acts as a game controller that survives scene loads. Awake sets the frame rate, tween capacity
 * and save folder and reports the build. Start picks the resolution and then runs StartGame
 * followed by FinishLoading. Per-frame and fixed-step hooks handle keyboard shortcuts, UI blocking
 * and audio volumes. Settings methods write to Main.main.SaveData first and let later frames apply
 * them: NeedChangeResolution is consumed in Update, and volumes are pushed to MasterAudio in
 * FixedUpdate. Load, Save and LoadPrefabs are empty virtual hooks for a subclass, and Save also
 * runs when the application loses focus.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using DarkTonic.MasterAudio;
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MainBase : MonoBehaviour
{
    
    #region Config
    [Header("Config")]
    public GameConfig Config;

    #endregion

    #region Runtime

    /// <summary>
    /// SaveFolder holds the full save directory path, filled in Awake by GetSaveFolder, which also
    /// assigns this field itself.
    /// </summary>
    [Header("Runtime")]
    public string SaveFolder;
    public string BuildVersionText;
    /// <summary>
    /// Sets the overlay's visibility in Awake, is toggled with Ctrl+Alt+V or B, and gates the FPS
    /// text refresh in Update.
    /// </summary>
    public bool ShowBuildVersion;
    public bool GameStarted;
    public bool LoadingFinished;
    /// <summary>
    /// Set by SetFullScreen and consumed by the next Update, which clears it before reapplying the
    /// resolution.
    /// </summary>
    public bool NeedChangeResolution;
    /// <summary>
    /// Full screen uses this size as is, and windowed mode uses 80% of each side.
    /// </summary>
    public Vector2 RunningResolution;
    /// <summary>
    /// Seconds left for which BlockUI stays active. It is raised only through SetBlockedUITickCount
    /// and counted down every fixed step, so it drifts below zero while idle.
    /// </summary>
    public float BlockedUITickCount;
    public Player EditorPlayer;

    /// <summary>
    /// Exponentially smoothed frame time, used only for the FPS readout.
    /// </summary>
    private float _deltaTime;

    #endregion

    #region Editor

    [Header("Editor")]
    public Canvas Canvas;

    public Image BlackFront;
    public RectTransform BlockUI;
    
    [Header("Editor")]
    public TextMeshProUGUI BuildVersion;

    public TextMeshProUGUI BuildFPS;
    
    public GameCursor GameCursor;

    #endregion

    #region Función estática

    /// <summary>
    /// Reads Main.main's config rather than this instance's Config field; VersionDate and
    /// VersionDateNoYear do the same.
    /// </summary>
    public static string Version { get { return Main.main.Config.GameVersion.GameVersionAsTextWithBetaLabel; } }

    public static string VersionDate { get { return Main.main.Config.VersionDate.AsText; } }

    public static string VersionDateNoYear { get { return Main.main.Config.VersionDate.AsTextNoYear; } }

    #endregion
    
    #region Funciones

    public virtual void Awake()
    {
        Debug.Log("Starting Main...");

        Application.targetFrameRate = 60;
        // With this false, the player stops updating while the app is in the background.
        Application.runInBackground = false;
        // Development builds outside the editor turn on cheat mode; in the editor IsCheatEnabled
        // is already true.
        if (!Application.isEditor && Debug.isDebugBuild)
        {
            Main.main.Config.CheatMode = true;
        }

        DOTween.SetTweensCapacity(350, 50);

        // Keeps this object across scene loads, so its Update, fades and save hooks keep running
        // after LoadingScreen.LoadLevel switches scenes.
        DontDestroyOnLoad(gameObject);

        SaveFolder = GetSaveFolder();
        
        Debug.Log("Save Folder : <b>" + SaveFolder + "</b>");

        if (!Directory.Exists(SaveFolder))
        {
            Directory.CreateDirectory(SaveFolder);
        }

        // Backslashes are shown as forward slashes in the overlay text.
        BuildVersionText = "Save Folder : " + SaveFolder.Replace("\\", "/") + "\n";
        BuildVersionText +=
            $"Build {Version} {VersionDate} - Publisher: {Config.Publisher}";
        BuildVersion.text = BuildVersionText;
        // The overlay is the label's parent, so the toggles and fades act on that parent rather
        // than on the text itself.
        BuildVersion.transform.parent.gameObject.SetActive(ShowBuildVersion);

        Debug.Log(BuildVersionText);

        string eventName = "Game Started";
        Dictionary<string, object> eventParameters = new Dictionary<string, object>();
        eventParameters.Add("Publisher", Main.main.Config.Publisher.ToString());
        UnityEngine.Analytics.Analytics.CustomEvent(eventName, eventParameters);

        Debug.Log("Starting MasterAudio (Awake)...");
    }

    public virtual void Update()
    {
        // Applies a full-screen request on the frame after it was made, and only once.
        if (NeedChangeResolution)
        {
            NeedChangeResolution = false;
            ChangeGameRosolution();
        }

        // Player is null when no valid active player exists, and then nothing is ticked.
        Player?.Update();

        // Escape goes to the top modal (the last one in Dialogs.Modals) only if its escape button
        // exists, is interactable and has inspector-assigned listeners. GetPersistentEventCount
        // ignores listeners added from code, so such buttons fall through to the ReturnEscapeEvent
        // flag.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (Dialogs.Modals.Count > 0 && Dialogs.Modals[Dialogs.Modals.Count - 1].EscapeButton != null &&
                Dialogs.Modals[Dialogs.Modals.Count - 1].EscapeButton.interactable &&
                Dialogs.Modals[Dialogs.Modals.Count - 1].EscapeButton.onClick.GetPersistentEventCount() > 0)
            {
                Dialogs.Modals[Dialogs.Modals.Count - 1].EscapeButton.onClick.Invoke();
            }
            else
            {
                ReturnEscapeEvent.EscapePressed = true;
            }
        }

        // Return follows the same rule, using the modal's OK button and the OkPressed flag.
        if (Input.GetKeyDown(KeyCode.Return))
        {
            if (Dialogs.Modals.Count > 0 && Dialogs.Modals[Dialogs.Modals.Count - 1].OkButton != null &&
                Dialogs.Modals[Dialogs.Modals.Count - 1].OkButton.interactable &&
                Dialogs.Modals[Dialogs.Modals.Count - 1].OkButton.onClick.GetPersistentEventCount() > 0)
            {
                Dialogs.Modals[Dialogs.Modals.Count - 1].OkButton.onClick.Invoke();
            }
            else
            {
                ReturnEscapeEvent.OkPressed = true;
            }
        }

        // Moves the smoothed value 10% toward this frame's time: from 0.016 with a 0.026 s frame,
        // it becomes 0.017.
        _deltaTime += (Time.deltaTime - _deltaTime) * 0.1f;
        if (IsCheatEnabled())
        {
            // F5 switches between 1x and 5x speed, and F4 between 1x and 0.1x. Pressing either key
            // while at any speed other than 1 resets to 1.
            if (Input.GetKeyDown(KeyCode.F5))
            {
                Time.timeScale = Mathf.Approximately(Time.timeScale, 1) ? 5 : 1;
            }

            if (Input.GetKeyDown(KeyCode.F4))
            {
                Time.timeScale = Mathf.Approximately(Time.timeScale, 1) ? 0.1f : 1;
            }

            // Sets the unlocked level to 100 and adds ids char_01 through char_100, zero-padding
            // single digits (7 gives char_07) and skipping ids already present.
            if (Input.GetKeyDown(KeyCode.F1))
            {
                Main.main.Player.SaveData.UnlockedLevel = 100;
                for (int i = 1; i <= 100; i++)
                {
                    string characterName = i < 10 ? $"char_0{i}" : $"char_{i}";
                    if (!Main.main.Player.SaveData.CharacterFoundList.Contains(characterName))
                    {
                        Main.main.Player.SaveData.CharacterFoundList.Add(characterName);
                    }
                }
            }
        }

        if (ShowBuildVersion)
        {
            // A smoothed 0.0167 s frame shows as " 16.7 ms (60 fps)".
            float msec = _deltaTime * 1000f;
            float fps = 1.0f / _deltaTime;
            BuildFPS.text = string.Format(" {0:0.0} ms ({1:0.} fps)", msec, fps);
        }

        // Flips both the overlay's active state and ShowBuildVersion, so they stay in step only if
        // they started in step.
        if (Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftAlt))
        {
            if (Input.GetKeyDown(KeyCode.V) || Input.GetKeyDown(KeyCode.B))
            {
                BuildVersion.transform.parent.gameObject.SetActive(!BuildVersion.transform.parent.gameObject.activeSelf);
                ShowBuildVersion = !ShowBuildVersion;
            }
        }

        if (Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftAlt) && Input.GetKeyDown(KeyCode.S))
        {
            Application.OpenURL(this.SaveFolder);
        }
    }

    /// <summary>
    /// Only stores the value; FixedUpdate pushes it to MasterAudio on its next step. SetMusicVolume
    /// works the same way.
    /// </summary>
    public void SetSFXVolume(float value)
    {
        Main.main.SaveData.SfxVolume = value;
    }

    public void SetMusicVolume(float value)
    {
        Main.main.SaveData.MusicVolume = value;
    }

    public void ChangeFirstCursor()
    {
        SetCustomCursor(Main.main.SaveData.CustomCursor);
    }

    void Start()
    {
        // The last entry reported in Screen.resolutions becomes the base size for every later
        // windowed or full-screen switch.
        RunningResolution = new Vector2(Screen.resolutions[Screen.resolutions.Length - 1].width, Screen.resolutions[Screen.resolutions.Length - 1].height);
        Debug.Log("Start Game... Resolution " + RunningResolution.ToString());
        // Load runs before LoadingFinished is set and LoadPrefabs is called, so subclasses build
        // prefabs with data already loaded.
        StartGame();
        FinishLoading();
    }

    public void StartGame()
    {
        // The GameStarted guard makes Load run at most once, even if StartGame is called again.
        if (!GameStarted)
        {
            GameStarted = true;
            Load();
        }
    }

    /// <summary>
    /// Shows either the in-game cursor object or the system cursor, never both, and saves the
    /// choice.
    /// </summary>
    public void SetCustomCursor(bool customCursor)
    {
        if (customCursor)
        {
            GameCursor.gameObject.SetActive(true);
            Cursor.visible = false;
        }
        else
        {
            GameCursor.gameObject.SetActive(false);
            Cursor.visible = true;
        }

        Main.main.SaveData.CustomCursor = customCursor;
    }
    
    public void FinishLoading()
    {
        Debug.Log("Finishing Loading...");
        LoadingFinished = true;
        LoadPrefabs();
    }

    public virtual void LoadPrefabs()
    {
    }

    void FixedUpdate()
    {
        // Counts down by the fixed step; SetBlockedUITickCount(0.5f) with a 0.02 s step keeps
        // BlockUI shown for 25 steps.
        BlockedUITickCount -= Time.fixedDeltaTime;
        BlockUI.gameObject.SetActive(BlockedUITickCount > 0);
        // Syncs volumes only once MasterAudio has an instance and has finished warming; the
        // Approximately checks skip rewriting an unchanged level.
        if (!MasterAudio.IsWarming && MasterAudio.SafeInstance != null)
        {
            if (!Mathf.Approximately(Main.main.SaveData.SfxVolume, MasterAudio.MasterVolumeLevel))
            {
                MasterAudio.MasterVolumeLevel = Main.main.SaveData.SfxVolume;
            }

            if (!Mathf.Approximately(Main.main.SaveData.MusicVolume, MasterAudio.PlaylistMasterVolume))
            {
                MasterAudio.PlaylistMasterVolume = Main.main.SaveData.MusicVolume;
            }
        }
    }

    /// <summary>
    /// Only extends the block: a request shorter than the time left is ignored, so overlapping
    /// callers get the longest remaining duration.
    /// </summary>
    public void SetBlockedUITickCount(float f)
    {
        if (f > BlockedUITickCount)
        {
            this.BlockedUITickCount = f;
        }
    }

    public virtual void Load()
    {
    }

    public virtual void Save()
    {
    }

    void OnApplicationFocus(bool focusStatus)
    {
        // Losing focus saves through the subclass's Save override.
        if (!focusStatus)
        {
            Save();
        }
    }

    public bool IsCheatEnabled()
    {
        return Application.isEditor || Config.CheatMode;
    }

    /// <summary>
    /// Saves the choice, switches Screen.fullScreen and flags Update to reapply the resolution. On
    /// macOS after loading, it also starts the staged reapply below.
    /// </summary>
    public void SetFullScreen(bool fullScreen)
    {
        Main.main.SaveData.FullScreen = fullScreen;
        Screen.fullScreen = fullScreen;
        NeedChangeResolution = true;

        if (Application.platform == RuntimePlatform.OSXPlayer && LoadingFinished)
        {
            StartCoroutine(ChangeResolutionMac(fullScreen));
        }
    }

    /// <summary>
    /// Reapplies the resolution 0.2, 0.7 and 1.7 s after the switch, then forces windowed mode
    /// again if the saved setting is not full screen.
    /// </summary>
    IEnumerator ChangeResolutionMac(bool _fullscreen)
    {
        yield return new WaitForSeconds(0.2f);
        ChangeGameRosolution();
        yield return new WaitForSeconds(0.5f);
        ChangeGameRosolution();
        yield return new WaitForSeconds(1f);
        ChangeGameRosolution();

        if (!Main.main.SaveData.FullScreen)
        {
            Screen.fullScreen = false;
        }
    }

    /// <summary>
    /// Windowed mode uses 80% of RunningResolution, so 1920x1080 becomes 1536x864. Full screen
    /// calls SetResolution only when the current resolution differs.
    /// </summary>
    void ChangeGameRosolution()
    {
        if (!Main.main.SaveData.FullScreen)
        {
            Screen.SetResolution((int)(RunningResolution.x * 0.8f), (int)(RunningResolution.y * 0.8f), false);
            Debug.Log("Windowed Mode - " + (int)(RunningResolution.x * 0.8f) + "x" + (int)(RunningResolution.y * 0.8f));
        }
        else
        {
            if (!Mathf.Approximately(Screen.currentResolution.width, RunningResolution.x) || !Mathf.Approximately(Screen.currentResolution.height, RunningResolution.y))
            {
                Screen.SetResolution((int)RunningResolution.x, (int)RunningResolution.y, true);
            }
            Debug.Log("Full Screen - " + (int)RunningResolution.x + "x" + (int)RunningResolution.y);
        }
    }

    public Player Player
    {
        get
        {
            // Returns EditorPlayer when the config forces it; otherwise returns the save data's
            // active player, or null when its index is not valid.
            if (Config.UseOnlyEditorPlayer)
            {
                return EditorPlayer;
            }

            if (!Main.main.SaveData.ValidActivePlayerIndex)
                return null;

            return Main.main.SaveData.playerList[Main.main.SaveData.ActivePlayerIndex];
        }
    }
    
    public bool IsUiBlocked => BlockedUITickCount > 0;

    /// <summary>
    /// Picks a per-publisher folder under the user's application data, creates its parent and the
    /// folder itself if missing, then both stores and returns the path.
    /// </summary>
    public string GetSaveFolder()
    {
        var appDataPath =
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
        SaveFolder = Main.main.Config.Publisher == Publisher.Steam
            ? Path.Combine(appDataPath, @"GarriTix\Day of the Dead - Solitaire Collection (Steam)\") 
            : Path.Combine(appDataPath, @"GarriTix\Day of the Dead - Solitaire Collection\");

        if (!Directory.Exists(Path.Combine(appDataPath, "GarriTix")))
        {
            Directory.CreateDirectory(Path.Combine(appDataPath, "GarriTix"));
        }

        if (!Directory.Exists(SaveFolder))
        {
            Directory.CreateDirectory(SaveFolder);
        }

        Debug.Log("Save Folder : " + SaveFolder);

        return SaveFolder;
    }

    public void BuyNow()
    {
        LoadingScreen.LoadLevel("paywall");
    }

    internal void StartUnlockedInfo()
    {
        Main.main.SaveData.UnlockedGame = Config.FullGame;
    }

    /// <summary>
    /// With Config.ExternalTranslation set, reads a tab-separated file from StreamingAssets chosen
    /// by Config.GameLanguage and replaces the first localization source's data with it. It then
    /// switches to the language named Translate, relocalizes everything and returns true. Otherwise
    /// it returns false and leaves localization untouched.
    /// </summary>
    public bool CheckExternalTranslation()
    {
        Debug.Log(LocalizationManager.CurrentLanguage);

        if (Config.ExternalTranslation)
        {
            string externalTranslation = "";
            switch (Config.GameLanguage)
            {
                case GameLanguage.AutoDetect:
                    externalTranslation =
                        LocalizationReader.ReadCSVfile(Application.streamingAssetsPath + "/lang.txt",
                            Encoding.UTF8);
                    break;
                case GameLanguage.English:
                    externalTranslation =
                        LocalizationReader.ReadCSVfile(Application.streamingAssetsPath + "/lang_en.txt",
                            Encoding.UTF8);
                    break;
                case GameLanguage.French:
                    externalTranslation =
                        LocalizationReader.ReadCSVfile(Application.streamingAssetsPath + "/lang_fr.txt",
                            Encoding.UTF8);
                    break;
                case GameLanguage.German:
                    externalTranslation =
                        LocalizationReader.ReadCSVfile(Application.streamingAssetsPath + "/lang_de.txt",
                            Encoding.UTF8);
                    break;
                case GameLanguage.Portuguese:
                    externalTranslation =
                        LocalizationReader.ReadCSVfile(Application.streamingAssetsPath + "/lang_br.txt",
                            Encoding.UTF8);
                    break;
                case GameLanguage.Spanish:
                    externalTranslation =
                        LocalizationReader.ReadCSVfile(Application.streamingAssetsPath + "/lang_es.txt",
                            Encoding.UTF8);
                    break;
                case GameLanguage.Italian:
                    externalTranslation =
                        LocalizationReader.ReadCSVfile(Application.streamingAssetsPath + "/lang_it.txt",
                            Encoding.UTF8);
                    break;
                case GameLanguage.Dutch:
                    externalTranslation =
                        LocalizationReader.ReadCSVfile(Application.streamingAssetsPath + "/lang_nl.txt",
                            Encoding.UTF8);
                    break;
                case GameLanguage.Polish:
                    externalTranslation =
                        LocalizationReader.ReadCSVfile(Application.streamingAssetsPath + "/lang_pl.csv",
                            Encoding.UTF8);
                    break;
                case GameLanguage.Czech:
                    externalTranslation =
                        LocalizationReader.ReadCSVfile(Application.streamingAssetsPath + "/lang_cz.csv",
                            Encoding.UTF8);
                    break;
                case GameLanguage.Russian:
                    externalTranslation =
                        LocalizationReader.ReadCSVfile(Application.streamingAssetsPath + "/lang_ru.csv",
                            Encoding.UTF8);
                    break;
                case GameLanguage.Japanese:
                    externalTranslation =
                        LocalizationReader.ReadCSVfile(Application.streamingAssetsPath + "/lang_ja.txt",
                            Encoding.UTF8);
                    // Only the Japanese case also records the language in save data here.
                    Main.main.SaveData.GameLanguage = "Japanese";
                    break;
                default:
                    // Enum values not listed above throw.
                    throw new ArgumentOutOfRangeException();
            }

            LocalizationManager.Sources[0].Import_CSV(string.Empty, externalTranslation, eSpreadsheetUpdateMode.Replace,
                '\t');
            LocalizationManager.CurrentLanguage = "Translate";
            LocalizationManager.LocalizeAll();
            return true;
        }

        return false;
    }

    public void ConfiguraGameLanguage()
    {
        // An empty saved language is filled from the system language. A fixed config language then
        // overrides it, while AutoDetect keeps whatever is saved.
        if (Main.main.SaveData.GameLanguage == "")
        {
            Main.main.SaveData.GameLanguage = Application.systemLanguage.ToString();
        }

        switch (this.Config.GameLanguage)
        {
            case GameLanguage.English:
                Main.main.SaveData.GameLanguage = "English";
                break;
            case GameLanguage.French:
                Main.main.SaveData.GameLanguage = "French";
                break;
            case GameLanguage.German:
                Main.main.SaveData.GameLanguage = "German";
                break;
            case GameLanguage.Portuguese:
                Main.main.SaveData.GameLanguage = "Portuguese";
                break;
            case GameLanguage.Spanish:
                Main.main.SaveData.GameLanguage = "Spanish";
                break;
            case GameLanguage.Italian:
                Main.main.SaveData.GameLanguage = "Italian";
                break;
            case GameLanguage.Dutch:
                Main.main.SaveData.GameLanguage = "Dutch";
                break;
            case GameLanguage.Polish:
                Main.main.SaveData.GameLanguage = "Polish";
                break;
            case GameLanguage.Czech:
                Main.main.SaveData.GameLanguage = "Czech";
                break;
            case GameLanguage.Russian:
                Main.main.SaveData.GameLanguage = "Russian";
                break;
            case GameLanguage.Japanese:
                Main.main.SaveData.GameLanguage = "Japanese";
                break;
            case GameLanguage.AutoDetect:
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        LocalizationManager.CurrentLanguage = Main.main.SaveData.GameLanguage;
        // Reading CurrentLanguage back stores the name LocalizationManager actually reports, which
        // may differ from the one requested.
        Main.main.SaveData.GameLanguage = LocalizationManager.CurrentLanguage;
    }

    public void FadeInBlack(Action onComplete = null, float _Alpha = 1)
    {
        // Brings BlackFront to the front at alpha 0, fades it to _Alpha over 0.5 s and then calls
        // onComplete. The version overlay is raised above it so it stays visible.
        BlackFront.rectTransform.SetAsLastSibling();
        BlackFront.color = new Color(1, 1, 1, 0);
        BlackFront.gameObject.SetActive(true);

        BlackFront.DOFade(_Alpha, 0.5f).SetEase(Ease.OutSine)
            .OnComplete(() => { onComplete?.Invoke(); });
        BuildVersion.transform.parent.SetAsLastSibling();
    }

    public void FadeOutBlack(Action onComplete = null)
    {
        // Starts fully opaque, fades out over 0.3 s, and hides the image before calling
        // onComplete.
        BlackFront.rectTransform.SetAsLastSibling();
        BlackFront.color = new Color(1, 1, 1, 1);

        BlackFront.DOFade(0, 0.3f).SetEase(Ease.InSine).OnComplete(() =>
        {
            BlackFront.gameObject.SetActive(false);

            onComplete?.Invoke();
        });
        BuildVersion.transform.parent.SetAsLastSibling();
    }

    private void OnApplicationQuit()
    {
        // Application ending after X seconds
        Debug.Log("Application ending after " + Time.time + " seconds");
        // Outside the editor, the process is killed right after the log line, ending the
        // application at this point.
        if (!Application.isEditor)
        {
            System.Diagnostics.Process.GetCurrentProcess().Kill();
        }
    }

    #endregion
}
