/*
 * Button hooks: loading parses the clicked button's name as a preset number, and saving stores the
 * current selection as a preset.
 */
using UnityEngine;

public class PresetSaveLoad : MonoBehaviour
{
    public void LoadPreset(GameObject sender)
    {
        CardBoard.instance.LoadPreset(int.Parse(sender.name));
    }

    public void SavePreset()
    {
        SelectionArea.instance.SaveNewPreset();
    }
}
