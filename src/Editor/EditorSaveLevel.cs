/*
 * Rebuilds the save dialog each time it is enabled, with 150 buttons for levels 1–150. Each button
 * is colored by whether its file already exists and by which level is open.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class EditorSaveLevel : MonoBehaviour
{
    public RectTransform Buttons;
    private void OnEnable()
    {
        foreach (Transform child in Buttons.GetComponentsInChildren<Transform>())//clears the current list to prevents duplicities
        {
            if (child.name != "Buttons")
                Destroy(child.gameObject);
        }
        string path = Path.Combine(Main.main.SaveFolder, "levels/");
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }

        for (int i = 1; i <= 150; i++)
        {
            GameObject sub = (GameObject)Instantiate(Resources.Load("Prefabs/Editor/prefab_SaveLevelButton"), Buttons.transform);
            // File names are zero-padded to three digits: 7 checks 007.txt, 42 checks 042.txt and
            // 150 checks 150.txt.
            if (File.Exists(path + ((i < 10) ? "00" + i : (i < 100) ? "0" + i : i.ToString()) + ".txt"))
                sub.GetComponent<Image>().sprite = Main.main.SpriteAtlas.GetSprite("base_blue");
            // This check runs after the file test, so the open level shows yellow even when its
            // file exists.
            if (CardBoard.instance.Level == i)
                sub.GetComponent<Image>().sprite = Main.main.SpriteAtlas.GetSprite("base_yellow");
            // The name holds the unpadded number, so ButtonSaveLoad.SaveOk parses it straight into
            // CardBoard.Level.
            sub.name = i.ToString();
            sub.GetComponentInChildren<TextMeshProUGUI>().text = i.ToString();
        }
    }
}
