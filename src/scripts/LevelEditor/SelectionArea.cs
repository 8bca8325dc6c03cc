/*
 * Holds the level editor's multi-card selection tools and a panel that fetches play logs for the
 * loaded level from a web service. GameLog and GameLogs are JsonUtility-serializable records that
 * GameLogs renders either as tab-separated rows for the clipboard or as fixed-width rich text for
 * a TextMeshPro label. formLogs reloads whenever CardBoard raises OnLevelLoaded or the panel is
 * enabled. It posts a form, wraps the returned JSON array so JsonUtility can parse it, and fades
 * the results in over a loading panel. SelectionArea is a singleton whose trigger collider keeps
 * CardsInSelection current; its public methods move, flip, rotate, restack, duplicate or tag every
 * card in that list, and it saves and lists numbered preset files under Main.main.SaveFolder.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System.Linq;
using System.IO;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// One row of the log service's response; JsonUtility fills fields by matching JSON keys to these
/// field names, so renaming a field stops that value from loading.
/// </summary>
[System.Serializable]
public class GameLog
{
    public string gameversion = "";
    public string datetime = "";
    public string username = "";
    public int code;
    public int game;
    public int level;
    public int time;
    public int cardsontable;
    public int cardsondeck;
    public int cardsondeckvirado;
    public int stars;
    public int usedboosters;
}

/// <summary>
/// Wrapper whose list field lets JsonUtility, which cannot read a bare top-level array, deserialize
/// the response; formLogs builds the wrapping object string itself.
/// </summary>
[System.Serializable]
public class GameLogs
{
    public List<GameLog> GameLogsList;

    /// <summary>
    /// Builds a header line and then one tab-separated line per log. Any " Bet" text is removed
    /// from the version, and the time is formatted and then trimmed back from its ten-character
    /// padding. An empty list yields only the header.
    /// </summary>
    public string ToCSV()
    {
        string text = "Date\tVersion\tUsername\tTime\tCardsOnTable\tCardsOnDeck\tCardsOnDeckVirado\tStars\tUsedBoosters\n";
        foreach (GameLog log in GameLogsList)
        {
            text += string.Format("{0}\t{1}\t{2}\t{3}\t{4}\t{5}\t{6}\t{7}\t{8}\n",
                    log.datetime, log.gameversion.Replace(" Bet",""), log.username, FormatTime(log.time).Trim(), log.cardsontable, log.cardsondeck, log.cardsondeckvirado, log.stars, log.usedboosters);
        }
        return text;
    }

    /// <summary>
    /// Same as ToCSV with an extra Level column after Username, for the all-levels export where
    /// rows from different levels are mixed.
    /// </summary>
    public string AllLevelsToCSV()
    {
        string text = "Date\tVersion\tUsername\tLevel\tTime\tCardsOnTable\tCardsOnDeck\tCardsOnDeckVirado\tStars\tUsedBoosters\n";
        foreach (GameLog log in GameLogsList)
        {
            text += string.Format("{0}\t{1}\t{2}\t{3}\t{4}\t{5}\t{6}\t{7}\t{8}\t{9}\n",
                    log.datetime, log.gameversion.Replace(" Bet", ""), log.username, log.level, FormatTime(log.time).Trim(), log.cardsontable, log.cardsondeck, log.cardsondeckvirado, log.stars, log.usedboosters);
        }


        return text;
    }

    /// <summary>
    /// Builds one rich-text line per log for labelLogs. Version and username are cut or padded to 8
    /// and 15 characters inside a smaller monospaced span, and the time is green. Each count is
    /// padded or cut to 10 characters so the columns line up under the monospace setting.
    /// </summary>
    public string ToText()
    {
        string text = "";
        foreach (GameLog log in GameLogsList)
        {
            text += string.Format("{0}{1}{2}{3}{4}{5}{6}{7}\n",
                    "<size=14><mspace=2.2em>" + FormatString(log.gameversion.Replace(" Bet", ""), 8) + "</size><mspace=2.5em>",
                    "<size=14><mspace=2.2em>" + FormatString(log.username, 15) + "</size><mspace=2.5em>",
                    "<color=green>" + FormatTime(log.time) + "</color>",
                    FormatString(log.cardsontable, 10),
                    FormatString(log.cardsondeck, 10),
                    FormatString(log.cardsondeckvirado, 10),
                    FormatString(log.stars, 10), FormatString( log.usedboosters,10));
        }

        return text;
    }

    /// <summary>
    /// Converts seconds with GameUtils and pads the result on the right to at least ten characters;
    /// longer strings are left as they are.
    /// </summary>
    string FormatTime(int time)
    {
        return GameUtils.SecondsToTimeTextWithOutLabels(time).PadRight(10);
    }

    /// <summary>
    /// Pads first and then cuts, so the result is exactly size characters: 42 with size 10 gives
    /// "42" plus eight spaces, and 12345678901 gives "1234567890".
    /// </summary>
    string FormatString(int value, int size = 10)
    {
        string text = value.ToString();
        text = text.PadRight(size);

        if (text.Length > size)
        {
            text = text.Substring(0, size);
        }
        return text;
    }

    /// <summary>
    /// Cuts and then pads to exactly size characters, except that the literal strings "True" and
    /// "False" become a seven-character column holding an X or blanks, whatever size is.
    /// </summary>
    string FormatString(string text, int size=10)
    {
        if (text == "True") return "   X   ";
        if (text == "False") return "       ";

        if (text.Length > size)
        {
            text = text.Substring(0, size);
        }
        return text.PadRight(size);
    }
}

/// <summary>
/// Log panel. Awake subscribes to CardBoard.instance.OnLevelLoaded and OnDestroy removes the
/// handler, so CardBoard.instance must already be set when this object awakes.
/// </summary>
public class formLogs : MonoBehaviour
{
    [Header("Editor")]
    public TextMeshProUGUI labelLogs;
    public TextMeshProUGUI labelLoading;
    public CanvasGroup LogValues;
    public RectTransform LogLoading;

    [Header("Runtime")]
    public GameLogs GameLogs;
    /// <summary>
    /// CSV of the last level fetched by LoadLog, copied by LogLevelToClipboard; CopyLogs leaves it
    /// unchanged.
    /// </summary>
    public string CurrentLogCSV;

    private void Awake()
    {
        CardBoard.instance.OnLevelLoaded += LoadLogs;
    }

    private void OnDestroy()
    {
        CardBoard.instance.OnLevelLoaded -= LoadLogs;
    }
    public void LoadLogs()
    {
        // Stopping earlier coroutines keeps a reply for a previous level from overwriting the
        // label after a newer level loads; this also stops a running CopyLogs.
        StopAllCoroutines();
        // The coroutine runs synchronously up to its first yield, the web request, so the panel
        // changes below are applied before any reply is handled.
        StartCoroutine(LoadLog(CardBoard.instance));
        LogLoading.gameObject.SetActive(true);
        LogValues.gameObject.SetActive(false);
        labelLoading.text = string.Format("Level <color=yellow>{0}<br>Loading Logs...", CardBoard.instance.Level);
    }

    /// <summary>
    /// Enabling the panel fetches again, so the logs follow any level change made while it was
    /// hidden.
    /// </summary>
    private void OnEnable()
    {
        LoadLogs();
    }

    string TagColor(int value)
    {
        if (value < 0)
        {
            return "<color=green>";
        }
        else
        {
            return "<color=#ffaaaa>+";
        }
    }

    public IEnumerator LoadLog(CardBoard board)
    {
        // Posts operation=select with the board's level; DecodeJson expects the reply to be a JSON
        // array of GameLog objects.
        WWWForm form = new WWWForm();
        form.AddField("operation", "select");
        form.AddField("game", "4");
        form.AddField("level", board.Level);

        string apiURI = "http://logs.example/solitaire/log.php";

        UnityEngine.Networking.UnityWebRequest www = UnityEngine.Networking.UnityWebRequest.Post(apiURI, form);

        yield return www.SendWebRequest();

        // On a network or HTTP failure, the error and the response body replace the log text, and
        // the panel is still faded in below.
        if (www.isNetworkError || www.isHttpError)
        {
            labelLogs.text = "Error loading Log : " + www.error + " - " + www.downloadHandler.text;
        }
        else
        {
            try
            {
                labelLogs.text = DecodeJson(www.downloadHandler.text);
            }
            catch (System.Exception)
            {
                // Puts the raw body in the label and then rethrows, which ends the coroutine
                // before the fade-in below.
                labelLogs.text = www.downloadHandler.text;
                throw;
            }
        }
        LogValues.gameObject.SetActive(true);

        // Starting from alpha 0 makes the 0.5 s fade visible. The loading panel is hidden only
        // once the fade completes, so the two overlap while it runs.
        LogValues.alpha = 0;
        LogValues.DOFade(1, 0.5f).OnComplete(() =>
        {
            LogLoading.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Assumes the reply is a JSON array: the first and last characters are dropped and the rest is
    /// wrapped, so [{..},{..}] becomes {"GameLogsList":[{..},{..}]}. An empty array "[]" gives an
    /// empty list, and a reply shorter than two characters makes Substring throw.
    /// </summary>
    string DecodeJson(string jsonText)
    {
        string toParse = "{\"GameLogsList\":[" + jsonText.Substring(1,jsonText.Length-2) + "]}";
        Debug.Log(toParse);
        JsonUtility.FromJsonOverwrite(toParse, GameLogs);
        // Cached so the clipboard copy matches what is shown without another request.
        CurrentLogCSV = GameLogs.ToCSV();
        return GameLogs.ToText();
    }

    /// <summary>
    /// Same wrapping as DecodeJson, but returns the CSV with the Level column and leaves
    /// CurrentLogCSV alone.
    /// </summary>
    string DecodeJsonAllLevels(string jsonText)
    {
        string toParse = "{\"GameLogsList\":[" + jsonText.Substring(1, jsonText.Length - 2) + "]}";
        Debug.Log(toParse);
        JsonUtility.FromJsonOverwrite(toParse, GameLogs);
        return GameLogs.AllLevelsToCSV();
    }

    public void LogLevelToClipboard()
    {
        GUIUtility.systemCopyBuffer = CurrentLogCSV;
    }

    public void LogAllLevelsToClipboard()
    {
        StartCoroutine(CopyLogs(CardBoard.instance));
    }

    /// <summary>
    /// Fetches the logs of every level with operation=selectall and no level field, then puts the
    /// CSV on the system clipboard. The panel is hidden while this runs and faded back in
    /// afterwards, as in LoadLog.
    /// </summary>
    public IEnumerator CopyLogs(CardBoard board)
    {
        LogLoading.gameObject.SetActive(true);
        LogValues.gameObject.SetActive(false);
        labelLoading.text = "Saving All Logs to Clipboard";

        WWWForm form = new WWWForm();
        form.AddField("operation", "selectall");
        form.AddField("game", "4");

        string apiURI = "http://logs.example/solitaire/log.php";

        UnityEngine.Networking.UnityWebRequest www = UnityEngine.Networking.UnityWebRequest.Post(apiURI, form);

        yield return www.SendWebRequest();

        if (www.isNetworkError || www.isHttpError)
        {
            labelLogs.text = "Error loading Log : " + www.error + " - " + www.downloadHandler.text;
        }
        else
        {
            try
            {
                GUIUtility.systemCopyBuffer = DecodeJsonAllLevels(www.downloadHandler.text);
            }
            catch (System.Exception)
            {
                labelLogs.text = www.downloadHandler.text;
                throw;
            }
        }
        LogValues.gameObject.SetActive(true);

        LogValues.alpha = 0;
        LogValues.DOFade(1, 0.5f).OnComplete(() =>
        {
            LogLoading.gameObject.SetActive(false);
        });
    }
}

/// <summary>
/// Singleton selection box; Awake sets instance, so other scripts reach it through
/// SelectionArea.instance once this object has awoken.
/// </summary>
public class SelectionArea : MonoBehaviour
{
    public static SelectionArea instance;
    /// <summary>
    /// Filled and emptied by trigger events as card colliders enter and leave the area; each enter
    /// event adds an entry and each exit removes one.
    /// </summary>
    public List<Card> CardsInSelection = new List<Card>();
    /// <summary>
    /// Highest preset number found on disk, recomputed by UpdatePresetButtons; SaveNewPreset writes
    /// to this number plus one.
    /// </summary>
    public int TotalPresets;
    public GameObject PresetButtons;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        UpdatePresetButtons();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Only colliders with a Card component are tracked; all others are ignored.
        if(other.GetComponent<Card>()!=null)
        {
            CardsInSelection.Add(other.GetComponent<Card>());
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.GetComponent<Card>() != null)
        {
            CardsInSelection.Remove(other.GetComponent<Card>());
        }
    }

    /// <summary>
    /// Each Move method shifts every selected card by one grid step in local space. Null entries
    /// are skipped, and Unity compares destroyed cards as null.
    /// </summary>
    public void MoveRight()
    {
        foreach (Card card in instance.CardsInSelection.Where(c => c != null))
        {            
            card.transform.Translate(LevelEditor.instance.GridSize.x, 0, 0);
        }
    }

    public void MoveLeft()
    {
        foreach (Card card in instance.CardsInSelection.Where(c => c != null))
        {
            card.transform.Translate(-LevelEditor.instance.GridSize.x, 0, 0);
        }
    }

    public void MoveUp()
    {
        foreach (Card card in instance.CardsInSelection.Where(c => c != null))
        {
            card.transform.Translate(0, LevelEditor.instance.GridSize.y, 0);
        }
    }

    public void MoveDown()
    {
        foreach (Card card in instance.CardsInSelection.Where(c => c != null))
        {
            card.transform.Translate(0, -LevelEditor.instance.GridSize.y, 0);
        }
    }

    /// <summary>
    /// Mirrors the selection horizontally about its rightmost card using x' = 2*maxX - x, so x
    /// values 0, 10 and 30 become 60, 50 and 30 and the group lands to the right of its old spot.
    /// Each card's local z rotation is mirrored as 360 - z. With fewer than two cards nothing
    /// happens.
    /// </summary>
    public void FlipX()
    {
        if (CardsInSelection.Count < 2) return;

        float minX = CardsInSelection[0].transform.localPosition.x;
        float maxX = CardsInSelection[0].transform.localPosition.x;
        for (int i = 1; i < CardsInSelection.Count; i++)
        {
            var card = CardsInSelection[i];
            if (card.transform.localPosition.x < minX)
            {
                minX = card.transform.localPosition.x;
            }
            if (card.transform.localPosition.x > maxX)
            {
                maxX = card.transform.localPosition.x;
            }
        }

        foreach (Card card in CardsInSelection)
        {
            card.transform.localPosition = new Vector3(maxX + (maxX - card.transform.localPosition.x), card.transform.localPosition.y, card.transform.localPosition.z);
            card.transform.localEulerAngles = new Vector3(card.transform.localEulerAngles.x, card.transform.localEulerAngles.y, 360 - card.transform.localEulerAngles.z);
        }
        LevelEditor.instance.ShowMessage("X Flipped");
    }

    /// <summary>
    /// Same mirroring vertically about the topmost card, so the group lands above its old spot; the
    /// new rotation is built from world euler angles rather than local ones.
    /// </summary>
    public void FlipY()
    {
        if (CardsInSelection.Count < 2) return;

        float minY = CardsInSelection[0].transform.localPosition.y;
        float maxY = CardsInSelection[0].transform.localPosition.y;
        for (int i = 1; i < CardsInSelection.Count; i++)
        {
            var card = CardsInSelection[i];
            if (card.transform.localPosition.y < minY)
            {
                minY = card.transform.localPosition.y;
            }
            if (card.transform.localPosition.y > maxY)
            {
                maxY = card.transform.localPosition.y;
            }
        }

        foreach (Card card in CardsInSelection)
        {
            card.transform.localPosition = new Vector3(card.transform.localPosition.x, maxY + (maxY - card.transform.localPosition.y), card.transform.localPosition.z);
            card.transform.localEulerAngles = new Vector3(card.transform.eulerAngles.x, card.transform.eulerAngles.y, 360 - card.transform.eulerAngles.z );
        }
        LevelEditor.instance.ShowMessage("Y Flipped");
    }

    /// <summary>
    /// For each selected card, the last card of the deck moves to the table and copies that card's
    /// position, flipped state and rotation. The original is then shifted 100 units along x so both
    /// stay visible. Once the deck is empty, originals are still shifted but get no copy.
    /// </summary>
    public void Duplicate()
    {
        foreach (Card card in CardsInSelection)
        {
            if(CardBoard.instance.Deck.Count>0)
            {
                Card c = CardBoard.instance.Deck[CardBoard.instance.Deck.Count-1];
                CardBoard.instance.Deck.Remove(c);
                CardBoard.instance.Mesa.Add(c);
                c.transform.position = card.transform.position;
                c.Info.Flipped = card.Info.Flipped;
                c.AdjustCardSprite(false);
                c.CardPosition = CardPosition.Table;
                c.transform.localEulerAngles = card.transform.localEulerAngles;
            }
            card.transform.localPosition = GameUtils.Translate(card.transform.localPosition, 100, 0, 0);
        }
        // The number shown is the selection size.
        LevelEditor.instance.ShowMessage("<color=#FFFFFF>" + CardsInSelection.Count.ToString() +"</color> cards duplicated");
    }

    /// <summary>
    /// Given a card, moves only that card one unit down in local z; otherwise moves every selected
    /// card. ChangeZUp, RotateLeft and RotateRight follow the same pattern, and the rotations turn
    /// in 5 degree steps about z.
    /// </summary>
    public void ChangeZDown(Card _card = null)
    {
        if (_card != null)
        {
            _card.transform.Translate(0, 0, -1);
            return;
        }
        foreach (Card card in CardsInSelection)
        {
            card.transform.Translate(0, 0, -1);
        }
    }

    public void ChangeZUp(Card _card = null)
    {
        if (_card != null)
        {
            _card.transform.Translate(0, 0, 1);
            return;
        }
        foreach (Card card in CardsInSelection)
        {
            card.transform.Translate(0, 0, 1);
        }
    }

    public void RotateLeft(Card _card = null)
    {
        if (_card != null)
        {
            _card.transform.Rotate(new Vector3(0, 0, 5));
            return;
        }
        foreach (Card card in CardsInSelection)
        {
            card.transform.Rotate(new Vector3(0, 0, 5));
        }
    }

    public void RotateRight(Card _card = null)
    {
        if (_card != null)
        {
            _card.transform.Rotate(new Vector3(0, 0, -5));
            return;
        }
        foreach (Card card in CardsInSelection)
        {
            card.transform.Rotate(new Vector3(0, 0, -5));
        }
    }

    /// <summary>
    /// Cards of type Card lose any obstacle and go back to the deck; every other type is removed
    /// from the table list and destroyed. Walking from the end keeps the remaining indices valid if
    /// the list shrinks during the loop.
    /// </summary>
    public void ModeBackToDeck()
    {
        for (int i = CardsInSelection.Count - 1; i >= 0; i--)
        {
            var card = CardsInSelection[i];

            if (card.Info.CardType == CardType.Card)
            {
                card.Obstacle = "";
                card.MoveBackToDeck();
            }
            else
            {
                CardBoard.instance.Mesa.Remove(card);
                Destroy(card.gameObject);
            }
        }
    }

    /// <summary>
    /// Needs at least two selected cards. The file name is the next number, zero-padded to two
    /// digits: TotalPresets 6 becomes 7 and writes 07.txt, while 12 writes 13.txt. The content is
    /// the JSON of a CardBoardSave filled by GetPresetData, written as UTF-8, and the button list
    /// is then rebuilt.
    /// </summary>
    public void SaveNewPreset()
    {
        if (CardsInSelection.Count <= 1) return;

        TotalPresets++;

        CardBoardSave cbs = new CardBoardSave();
        cbs.GetPresetData();

        string savePath = System.IO.Path.Combine(Main.main.SaveFolder, "presets/") + (TotalPresets < 10 ? "0" + TotalPresets.ToString() : TotalPresets.ToString()) + ".txt";

        string json = JsonUtility.ToJson(cbs);
        byte[] data = System.Text.Encoding.UTF8.GetBytes(json);
        System.IO.File.WriteAllBytes(savePath, data);

        UpdatePresetButtons();
    }

    /// <summary>
    /// Destroys every transform under PresetButtons except one named Buttons, creates the presets
    /// folder if it is missing, then adds a button for each .txt file. Every file name must parse
    /// as an integer or int.Parse throws. That name becomes the button name, which
    /// PresetSaveLoad.LoadPreset parses back, and numbers up to 21 show the atlas sprite of that
    /// name instead of the text label.
    /// </summary>
    void UpdatePresetButtons()
    {
        foreach (var trans in PresetButtons.GetComponentsInChildren<Transform>())
        {
            if (trans.name != "Buttons")
                Destroy(trans.gameObject);
        }

        string txtdir = System.IO.Path.Combine(Main.main.SaveFolder, "presets/");

        if (!System.IO.Directory.Exists(txtdir))
        {
            System.IO.Directory.CreateDirectory(txtdir);
        }

        DirectoryInfo dir = new DirectoryInfo(txtdir);
        FileInfo[] info = dir.GetFiles("*.txt");

        TotalPresets = 0;
        foreach (FileInfo f in info)
        {
            var button = Instantiate((GameObject)Resources.Load("Prefabs/Editor/PresetButton"), PresetButtons.transform);
            string name = Path.GetFileNameWithoutExtension(f.Name);
            button.name = name;
            button.GetComponentInChildren<TextMeshProUGUI>().text = name;
            button.GetComponentInChildren<TextMeshProUGUI>().gameObject.SetActive(int.Parse(name) > 21);
            button.GetComponentInChildren<Image>().gameObject.SetActive(int.Parse(name) <= 21);
            if (int.Parse(name) <= 21)
            {
                button.transform.GetChild(1).GetComponent<Image>().sprite = (LevelEditor.instance.SpriteAtlas.GetSprite(name));
            }
            // Keeps the largest number, so gaps are never refilled: files 01, 02 and 05 make the
            // next save 06.txt.
            TotalPresets = System.Math.Max(TotalPresets, int.Parse(name));
        }
    }

    /// <summary>
    /// Toggles water: any other obstacle, such as rock or fire, is replaced by water, and water
    /// itself is cleared.
    /// </summary>
    public void ChangeWater(Card _card = null)
    {
        if (_card != null)
        {
            _card.Obstacle = _card.Obstacle == "water" ? "" : "water";
            return;
        }

        foreach (Card card in CardsInSelection)
        {
            card.Obstacle = card.Obstacle == "water" ? "" : "water";
        }
    }

    /// <summary>
    /// Cycles the obstacle from none or any non-rock value to rock_2, then to rock_1, then to none.
    /// </summary>
    public void ChangeRock(Card _card = null)
    {
        if (_card != null)
        {
            switch (_card.Obstacle)
            {
                case "rock_2":
                    _card.Obstacle = "rock_1";
                    break;
                case "rock_1":
                    _card.Obstacle = "";
                    break;
                default:
                    _card.Obstacle = "rock_2";
                    break;
            }
            return;
        }

        foreach (Card card in CardsInSelection)
        {
            switch (card.Obstacle)
            {
                case "rock_2":
                    card.Obstacle = "rock_1";
                    break;
                case "rock_1":
                    card.Obstacle = "";
                    break;
                default:
                    card.Obstacle = "rock_2";
                    break;
            }
        }
    }

    /// <summary>
    /// Reverses the stacking order of the selection. Cards are insertion-sorted by world z, highest
    /// first, and then z values are swapped between the two ends moving inward. For example, z 3, 1
    /// and 2 sort to 3, 2, 1 and end as 1, 2, 3, and with an odd count the middle card keeps its z.
    /// </summary>
    public void InvertZ()
    {
        List<Card> sortedCardsInSelection = new List<Card>();
        foreach (Card card in CardsInSelection)
        {
            if (sortedCardsInSelection.Count == 0 || sortedCardsInSelection[sortedCardsInSelection.Count - 1].transform.position.z >= card.transform.position.z)
            {
                sortedCardsInSelection.Add(card);
            }
            else
            {
                // This branch runs only when the last sorted card has a lower z than this one, so
                // FindIndex always finds an index here.
                sortedCardsInSelection.Insert(sortedCardsInSelection.FindIndex(c => c.transform.position.z < card.transform.position.z), card);
            }
        }

        for (int i = 0; i < sortedCardsInSelection.Count / 2; i++)
        {
            var card = sortedCardsInSelection[i];
            var card2 = sortedCardsInSelection[sortedCardsInSelection.Count - 1 - i];
            float z1 = card.transform.position.z;
            card.transform.position = new Vector3(card.transform.position.x, card.transform.position.y, card2.transform.position.z);
            card2.transform.position = new Vector3(card2.transform.position.x, card2.transform.position.y, z1);
        }
    }

    /// <summary>
    /// Toggles fire on one card or on the selection, replacing any other obstacle.
    /// </summary>
    public void ChangeFire(Card _card = null)
    {
        if (_card != null)
        {
            if (_card.Obstacle == "fire")
            {
                _card.Obstacle = "";
            }
            else
            {
                _card.Obstacle = "fire";
            }
            return;
        }

        foreach (Card card in CardsInSelection)
        {
            if (card.Obstacle == "fire")
            {
                card.Obstacle = "";
            }
            else
            {
                card.Obstacle = "fire";
            }
        }
    }

    /// <summary>
    /// Snaps the target with CardDragGridEditor.SnapCalculate, moves the first selected card there
    /// in x and y, and shifts the rest by the same offset, keeping every z. If the first card is at
    /// (10, 10) and the snapped target is (40, 20), the offset is (30, 10), so a card at (0, 5)
    /// goes to (30, 15).
    /// </summary>
    public void MoveTo(Vector3 pos)
    {
        pos = CardDragGridEditor.SnapCalculate(pos);


        if (CardsInSelection.Count <= 0) return;

        Vector3 diff = pos - CardsInSelection[0].transform.position;

        CardsInSelection[0].transform.position = new Vector3(pos.x, pos.y, CardsInSelection[0].transform.position.z);

        for (int i = 1; i < CardsInSelection.Count; i++)
        {
            var card = CardsInSelection[i];
            card.transform.position = new Vector3(card.transform.position.x + diff.x, card.transform.position.y + diff.y, card.transform.position.z);
        }
    }

    /// <summary>
    /// Random.Range with int arguments excludes the upper bound, so each card moves by whole units
    /// from -30 to 29 on x and y.
    /// </summary>
    public void RandomPos()
    {
        for (int i = 0; i <= CardsInSelection.Count - 1; i++)
        {
            var card = CardsInSelection[i];
            float offsetX = UnityEngine.Random.Range(-30, 30);
            float offsetY = UnityEngine.Random.Range(-30, 30);
            card.transform.position = new Vector3(card.transform.position.x + offsetX, card.transform.position.y + offsetY, card.transform.position.z);
        }
    }


    /// <summary>
    /// Offsets run from -6 to 5 times 5, that is -30 to 25 degrees in 5 degree steps, and are added
    /// to the local z angle.
    /// </summary>
    public void RandomRotation()
    {
        for (int i = 0; i <= CardsInSelection.Count - 1; i++)
        {
            var card = CardsInSelection[i];
            int offset = UnityEngine.Random.Range(-6, 6);
            offset = offset * 5;
            card.transform.localEulerAngles = new Vector3(card.transform.localEulerAngles.x, card.transform.localEulerAngles.y, card.transform.localEulerAngles.z + offset);
        }
    }

    /// <summary>
    /// Flips FixedCard on each card separately, so a mixed selection stays mixed.
    /// </summary>
    public void ChangeFixedCard()
    {
        for (int i = 0; i <= CardsInSelection.Count - 1; i++)
        {
            var card = CardsInSelection[i];
            card.Info.FixedCard = !card.Info.FixedCard;
        }
    }

    /// <summary>
    /// Toggles lock on the whole selection only; unlike the other obstacle toggles, it takes no
    /// single-card argument.
    /// </summary>
    public void ChangeLocked()
    {
        for (int i = 0; i <= CardsInSelection.Count - 1; i++)
        {
            var card = CardsInSelection[i];
            card.Obstacle = card.Obstacle == "lock" ? "" : "lock";
        }
    }

    /// <summary>
    /// Toggles root on the given card if one is passed, otherwise on every selected card.
    /// </summary>
    public void ChangeRoot(Card _card = null)
    {
        if (_card)
        {
            _card.Obstacle = _card.Obstacle == "root" ? "" : "root";
            return;
        }

        for (int i = 0; i <= CardsInSelection.Count - 1; i++)
        {
            var card = CardsInSelection[i];
            card.Obstacle = card.Obstacle == "root" ? "" : "root";
        }

    }
}
