/*
 * Keeps a single Main instance that reads and writes GameSaveData as indented JSON in
 * savedata.json under SaveFolder. Load then applies the unlock state, language and cursor
 * settings.
 */
using System.Collections.Generic;
using System.IO;
using I2.Loc;
using UnityEngine;
using UnityEngine.U2D;

public class Main : MainBase
{
    public static Main main;

    [Header("Config")]
    public SpriteAtlas SpriteAtlas;
    public List<SpecialCardConfig> SpecialCardConfigList = new List<SpecialCardConfig>();
    public bool CanRate;

    [Header("Editor")]
    public Dialog formOptions;
    public Dialog formQuitGame;
    public Dialog formExtras;
    public formCardsCollection formCardsCollection;

    [Header("Runtime")]
    public GameSaveData SaveData = new GameSaveData();

    private string SaveFile => Path.Combine(SaveFolder, "savedata.json");

    public override void Awake()
    {
        // main is set before base.Awake runs, so anything reached from that call can already use
        // Main.main.
        main = this;
        base.Awake();
    }

    public override void Load()
    {
        // With no save file, the field defaults of GameSaveData stay in place.
        if (File.Exists(SaveFile))
        {
            SaveData = JsonUtility.FromJson<GameSaveData>(File.ReadAllText(SaveFile));
        }

        StartUnlockedInfo();
        ConfiguraGameLanguage();
        CheckExternalTranslation();
        // This runs after the two language calls above, so it stores whatever language they left
        // current.
        PlayerPrefs.SetString("Language", LocalizationManager.CurrentLanguage);
        ChangeFirstCursor();
    }

    public override void Save()
    {
        File.WriteAllText(SaveFile, JsonUtility.ToJson(SaveData, true));
    }
}
