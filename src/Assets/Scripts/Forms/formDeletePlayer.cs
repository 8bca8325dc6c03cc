/*
 * Confirmation dialog for deleting a player: Ok removes the entry at MainMenu_Players'
 * SelectedIndex, makes the last remaining player active, refreshes the list and closes, and Cancel
 * only closes.
 */
using TMPro;
using UnityEngine;

public class formDeletePlayer : MonoBehaviour
{

    void Start()
    {
    }

    void Update()
    {
    }

    public void DeletePlayerOk()
    {
        Main.main.SaveData.playerList.RemoveAt(MainMenu_Players.instance.SelectedIndex);
        Main.main.SaveData.ActivePlayerIndex = Main.main.SaveData.playerList.Count - 1;

        MainMenu_Players.instance.UpdatePlayerList();

        Dialogs.CloseDialog(GetComponent<Dialog>());
    }

    public void DeletePlayerCancel()
    {
        Dialogs.CloseDialog(GetComponent<Dialog>());
    }
}
