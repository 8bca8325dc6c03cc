/*
 * One sub-level button in the editor. It recolors itself whenever CardBoard loads or saves a
 * level. On click it saves the current board if it has cards, then opens this sub-level or starts
 * a blank one under the same level and config.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class EditorLoadSubLevel : MonoBehaviour
{
    public string SubLevel;
    public Image Button;
    /// <summary>
    /// Result of the file check in the last UpdateButtons, which runs only on load and save events;
    /// SubButtonClick relies on it.
    /// </summary>
    bool existe;

    private void Awake()
    {
        Button = gameObject.GetComponent<Image>();
    }
    private void OnEnable()
    {
        // Subscribing on enable and unsubscribing on disable keeps disabled buttons from receiving
        // these events.
        CardBoard.instance.OnLevelLoaded += UpdateButtons;
        CardBoard.instance.OnLevelSaved += UpdateButtons;
    }
    private void OnDisable()
    {
        CardBoard.instance.OnLevelLoaded -= UpdateButtons;
        CardBoard.instance.OnLevelSaved -= UpdateButtons;
    }
    private void UpdateButtons()
    {
        if (Button == null || CardBoard.instance == null)
            return;
        // The file name joins CardBoard's name for the current level with this button's SubLevel
        // text.
        string path = Path.Combine(Main.main.SaveFolder, "levels/") + CardBoard.instance.LevelName(CardBoard.instance.Level) + SubLevel + ".txt";
        existe = File.Exists(path);
        // The current sub-level shows blue, an existing file yellow, and anything else the plain
        // base sprite.
        if (CardBoard.instance.SubLevel == SubLevel)
        {
            Button.sprite = Main.main.SpriteAtlas.GetSprite("base_blue");
        }
        else
        {
            if (existe)
                Button.sprite = Main.main.SpriteAtlas.GetSprite("base_yellow");
            else
                Button.sprite = Main.main.SpriteAtlas.GetSprite("base");
        }
    }
    public void SubButtonClick()
    {
        // A board that has cards is saved before switching, so edits to the current sub-level are
        // kept.
        if (CardBoard.instance.Mesa.Count > 0)
            LevelEditor.instance.SaveOk();
        if (!existe)
        {
            // New resets the board, so the level number and config are captured before it and
            // restored after, which leaves a blank layout still tied to this level and sub-level.
            int level = CardBoard.instance.Level;
            var config = CardBoard.instance.Config;
            LevelEditor.instance.New();
            CardBoard.instance.Config = config;
            CardBoard.instance.Level = level;
            CardBoard.instance.SubLevel = SubLevel;
           
        }
        else
        {
            CardBoard.instance.Load(CardBoard.instance.Level, SubLevel, true);
        }
    }
}
