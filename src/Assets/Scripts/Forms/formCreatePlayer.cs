/*
 * Adds a player from the typed name, cleaned of zero-width spaces and outer whitespace, makes it
 * active, saves, refreshes the players list when MainMenu_Players.instance exists and closes the
 * dialog.
 */
using I2.Loc;
using TMPro;
using UnityEngine;

public class formCreatePlayer : MonoBehaviour
{
    public TextMeshProUGUI edName;

    public void Ok()
    {
        string playerName = edName.text.Replace("\u200B", "").Trim();
        // Rejects an empty name or a sixth player with a translated error, keeping the dialog
        // open.
        if (playerName == "" || Main.main.SaveData.playerList.Count >= 5)
        {
            MainMenu.instance.formError.Show(LocalizationManager.GetTranslation(playerName == "" ? "emptyplayername" : "maxplayers"));
            return;
        }

        Main.main.SaveData.playerList.Add(new Player(playerName));
        Main.main.SaveData.ActivePlayerIndex = Main.main.SaveData.playerList.Count - 1;
        Main.main.Save();
        edName.text = "";
        if (MainMenu_Players.instance)
        {
            MainMenu_Players.instance.UpdatePlayerList();
        }

        Dialogs.CloseDialog(GetComponent<Dialog>());
    }
}
