/*
 * Rebuilds the level editor's load list each time it is enabled. It adds one button per numeric
 * .txt file in the levels save folder and highlights the level that is open.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class EditorLoadLevel : MonoBehaviour
{
    public RectTransform Buttons;

    private void OnEnable()
    {
        // GetComponentsInChildren includes the container itself, which is why the object named
        // "Buttons" is kept.
        foreach (Transform child in Buttons.GetComponentsInChildren<Transform>()) //clears the current list to prevents duplicities
        {
            if (child.name != "Buttons")
                Destroy(child.gameObject);
        }
        string path = Path.Combine(Main.main.SaveFolder, "levels/");
        if (!Directory.Exists(path))
        {
            // The folder is created on first use, so GetFiles below gets an empty list instead of
            // failing on a missing directory.
            Directory.CreateDirectory(path);
        }
        Debug.Log(path);
        FileInfo[] info = new DirectoryInfo(path).GetFiles("*.txt");
        int X = -300;
        int Y = 235;
        foreach (var f in info)
        {
            string fileName = Path.GetFileNameWithoutExtension(f.Name);
            int number = -1;
            // Files whose names are not whole numbers get no button and take no grid slot.
            if (int.TryParse(fileName, out number))
            {
                GameObject sub = (GameObject)Instantiate(Resources.Load("Prefabs/Editor/prefab_LoadLevelButton"), Buttons.transform);
                sub.transform.localPosition = new Vector3(X, Y, 0);
                sub.GetComponent<Image>().sprite = Main.main.SpriteAtlas.GetSprite("base_blue");
                if (CardBoard.instance.Level == int.Parse(fileName))
                    sub.GetComponent<Image>().sprite = Main.main.SpriteAtlas.GetSprite("base_yellow");
                // The button keeps the file name, such as "007", which ButtonSaveLoad.LoadLevel
                // parses back to 7.
                sub.name = fileName;
                sub.GetComponentInChildren<TextMeshProUGUI>().text = fileName;
                // Buttons step 38 units from x = -300 and wrap to a row 35 units lower once x
                // passes 300, which gives 16 per row (the 16th sits at 270).
                X += 38;
                if (X > 300)
                {
                    X = -300;
                    Y -= 35;
                }
            }
            Debug.Log(f.FullName);
            
        }
    }
}
