// What the missing "editor" scene file held: the level editor over a CardBoard in editor mode, the selection box, the
// load, save, logs and details panels, the sub-level, preset, special-card and character buttons; and the editor's
// prefabs. Labels, toggles and bars that nothing names here are filled by the engine stand-in after their fields.
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Builds a CardBoard in editor mode, a SelectionArea, and a LevelEditor that holds references
    /// to both.
    /// </summary>
    static void EditorScene()
    {
        var cardBoard = Root<CardBoard>("CardBoard");
        cardBoard.SpriteAtlas = new SpriteAtlas();
        cardBoard.EditorMode = true;
        cardBoard.DeckGameObject = Child<Transform>(cardBoard.gameObject, "DeckGameObject").gameObject;
        cardBoard.DeckGameObject.transform.position = new Vector3(500, -300, 0);
        var table = Child<BoxCollider2D>(cardBoard.gameObject, "Table");
        table.gameObject.AddComponent<LevelEditorBaseReference>();
        table.size = new Vector2(2000, 1400);
        // The table's collider is 2000 by 1400, centred at the origin and set at z 10. It carries
        // LevelEditorBaseReference.
        table.transform.position = new Vector3(0, 0, 10);

        var selection = Root<SelectionArea>("SelectionArea");
        selection.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0, 0);

        var editor = Root<LevelEditor>("LevelEditor");
        editor.SpriteAtlas = new SpriteAtlas();
        editor.CardBoard = cardBoard;
        editor.Selection = selection.GetComponent<RectTransform>();
        // Escape on the load, save and logs dialogs calls editor.Close. The discard parameter
        // means the form instance itself is not used.
        editor.formLoad = Form<EditorLoadLevel>(editor, "formLoad", _ => editor.Close).GetComponent<Dialog>();
        editor.formSave = Form<EditorSaveLevel>(editor, "formSave", _ => editor.Close).GetComponent<Dialog>();
        var logs = Form<formLogs>(editor, "formLogs", _ => editor.Close);
        editor.formLogs = logs.GetComponent<Dialog>();
        logs.LogLoading = Child<RectTransform>(logs.gameObject, "LogLoading");
        logs.labelLoading = Child<TextMeshProUGUI>(logs.LogLoading.gameObject, "labelLoading");
        // A plain Dialog whose Escape calls editor.HideDetails. It is not deactivated here, unlike
        // the forms.
        var details = Keys(Child<Dialog>(editor.gameObject, "PanelDetails"), editor.HideDetails);
        editor.PanelDetails = details.gameObject;
        // Each listed row number gets two buttons, for example "12p" and "12m". The list skips 11
        // and 18.
        foreach (var row in new[] { 2, 3, 4, 5, 6, 7, 8, 9, 10, 12, 13, 14, 15, 16, 17, 19 })
        {
            Child<Button>(details.gameObject, row + "p");
            Child<Button>(details.gameObject, row + "m");
        }

        editor.LeftBar = Child<RectTransform>(editor.gameObject, "LeftBar");
        // The three sub-level buttons are "SubLevel", "SubLevelb" and "SubLevelc", with SubLevel
        // set to "", "b" and "c".
        foreach (var sub in new[] { "", "b", "c" })
        {
            var button = Child<Image>(editor.LeftBar.gameObject, "SubLevel" + sub);
            button.gameObject.AddComponent<EditorLoadSubLevel>().SubLevel = sub;
        }

        editor.MoreSpecials = Child<RectTransform>(editor.LeftBar.gameObject, "MoreSpecials");
        // One button for every CardType whose underlying value lies from CoinCard to Hammer
        // inclusive, named by ToString.
        for (var type = CardType.CoinCard; type <= CardType.Hammer; type++)
        {
            Child<Button>(editor.MoreSpecials.gameObject, type.ToString());
        }

        editor.CardChars = Child<RectTransform>(editor.LeftBar.gameObject, "CardChars");
        editor.CardChars.gameObject.SetActive(false);
        // Every file starting "char_" gives a character object named "Char". Its child image takes
        // the file's name and the sprite of that name from the editor's atlas.
        foreach (var file in Directory.GetFiles(Path.Combine(System.AppContext.BaseDirectory, "Resources", "SpecialCards"), "char_*"))
        {
            var character = Child<CardCharEditor>(editor.CardChars.gameObject, "Char");
            Child<Image>(character.gameObject, Path.GetFileNameWithoutExtension(file)).sprite = editor.SpriteAtlas.GetSprite(Path.GetFileNameWithoutExtension(file));
        }

        editor.RightBar = Child<RectTransform>(editor.gameObject, "RightBar");
        Child<PresetSaveLoad>(editor.RightBar.gameObject, "btSavePreset");
        // SelectionArea's PresetButtons is the RightBar's "Buttons" object.
        selection.PresetButtons = Child<RectTransform>(editor.RightBar.gameObject, "Buttons").gameObject;
    }

    static void EditorPrefabs()
    {
        Engine.DefinePrefab("Prefabs/Editor/prefab_LoadLevelButton", () => Button<ButtonSaveLoad>("prefab_LoadLevelButton"));
        Engine.DefinePrefab("Prefabs/Editor/prefab_SaveLevelButton", () => Button<ButtonSaveLoad>("prefab_SaveLevelButton"));
        Engine.DefinePrefab("Prefabs/Editor/PresetButton", () =>
        {
            // The label, then the icon: SelectionArea shows one of them after the preset's number.
            var button = Root<PresetSaveLoad>("PresetButton");
            Child<TextMeshProUGUI>(button.gameObject, "Label");
            Child<Image>(button.gameObject, "Icon");
            return button.gameObject;
        });
        for (int i = 1; i <= 10; i++)
        {
            // A for loop shares one i across all iterations. Copying it into name gives each
            // lambda its own value, so the prefabs are bk1 to bk10 rather than all using the
            // loop's final value.
            string name = "bk" + i;
            Engine.DefinePrefab("Prefabs/Backgrounds/" + name, () => Root<SpriteRenderer>(name).gameObject);
        }
    }
}
