/*
 * Button handlers for the level editor's load and save dialogs; each button's GameObject name
 * holds a level number.
 */
using UnityEngine;

public class ButtonSaveLoad : MonoBehaviour
{
    public void LoadLevel(GameObject sender)
    {
        // int.Parse reads a name like "007" as 7; a non-numeric name throws.
        CardBoard.instance.Load(int.Parse(sender.name), "", true);
        if (Dialogs.Modals.Count>0)
        Dialogs.CloseDialog(Dialogs.Modals[Dialogs.Modals.Count - 1]);
    }
    public void SaveOk(GameObject _button)
    {
        if (Dialogs.Modals.Count > 0)
            Dialogs.CloseDialog(Dialogs.Modals[Dialogs.Modals.Count - 1]);
        if (_button)
            CardBoard.instance.Level = int.Parse(_button.name);
        LevelEditor.instance.SaveOk();
    }
}
