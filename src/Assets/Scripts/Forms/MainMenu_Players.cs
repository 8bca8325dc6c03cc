/*
 * Player-selection menu built on a group of toggle slots. Each time it is enabled,
 * UpdatePlayerList fills the slots in order from Main.main.SaveData.playerList. The slot whose
 * name matches the current player is switched on and becomes SelectedIndex, and unused slots are
 * disabled. Down navigation runs through the used slots and then to Ok. SelectedIndex is what Ok
 * saves as ActivePlayerIndex, what Delete names in its prompt, and what formDeletePlayer removes
 * through the static instance.
 */
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class MainMenu_Players : MonoBehaviour
{
    public Button btDelete;
    public Button btNew;
    public Button btOk;
    public TMPro.TextMeshProUGUI deleteplayertext;
    public Dialog dialogDeletePlayer;
    public ToggleGroup ToggleGroup;
    /// <summary>
    /// The code indexes up to PlayersList[4] and one slot per saved player, so the list needs five
    /// entries and no more than five players may exist.
    /// </summary>
    public List<Toggle> PlayersList = new List<Toggle>();
    /// <summary>
    /// Stays -1 until a player list is loaded.
    /// </summary>
    public int SelectedIndex = -1;

    public static MainMenu_Players instance;

    void Start()
    {
        // Start runs after the first OnEnable, so the first UpdatePlayerList runs before instance
        // is set.
        instance = this;
    }

    private void OnEnable()
    {
        UpdatePlayerList();
    }

    public void UpdatePlayerList()
    {
        if (Main.main.SaveData.playerList.Count > 0)
        {
            // Begins from the saved active index. A name match in the loop below replaces it.
            SelectedIndex = Main.main.SaveData.ActivePlayerIndex;
        }

        // Switch-off is allowed while every toggle is cleared and refilled, then turned off again
        // at the end so one toggle stays on.
        ToggleGroup.allowSwitchOff = true;

        int index = 1;
        int j = 0;

        // Each slot is cleared and linked down to the next slot, and the last one to Ok. The link
        // from the last used slot is corrected after the fill loop.
        for (int i = 0; i < PlayersList.Count; i++)
        {
            PlayersList[i].isOn = false;

            Navigation navigation = PlayersList[i].navigation;
            if (i < PlayersList.Count - 1)
            {
                navigation.selectOnDown = PlayersList[i + 1];
            }
            else
            {
                navigation.selectOnDown = btOk;
            }
            PlayersList[i].navigation = navigation;
        }

        // j is the slot position and index is the number of used slots plus one. With three
        // players, j ends at 3 and index at 4.
        foreach (Player player in Main.main.SaveData.playerList)
        {
            Transform t = PlayersList[j].transform;
            if (t)
            {
                t.transform.Find("PlayerName").GetComponent<TMPro.TextMeshProUGUI>().text = " " + player.SaveData.Name + " ";

                if (Main.main.Player != null)
                {
                    // Players are matched by name. If a name repeats, the last match sets
                    // SelectedIndex.
                    if (player.SaveData.Name == Main.main.Player.SaveData.Name)
                    {
                        t.GetComponent<Toggle>().isOn = true;
                        SelectedIndex = j;
                    }
                    else
                    {
                        t.GetComponent<Toggle>().isOn = false;
                    }
                }

                t.gameObject.GetComponent<Toggle>().interactable = true;
                t.gameObject.GetComponentInChildren<TMPro.TextMeshProUGUI>().enabled = true;
                index++;
            }
            j++;
        }

        // index - 2 is the last used slot; with three players that is PlayersList[2], which now
        // leads down to Ok. This needs at least one saved player.
        Navigation lastEnabledNavigation = PlayersList[index - 2].navigation;
        lastEnabledNavigation.selectOnDown = btOk;
        PlayersList[index - 2].navigation = lastEnabledNavigation;

        // Turns off the slots after the used ones. With three players, slots 3 and 4 lose their
        // text and interactivity.
        for (; index <= 5; index++)
        {
            PlayersList[index - 1].transform.gameObject.GetComponentInChildren<TMPro.TextMeshProUGUI>().enabled = false;
            PlayersList[index - 1].transform.gameObject.GetComponent<Toggle>().interactable = false;
            PlayersList[index - 1].transform.gameObject.GetComponent<Toggle>().isOn = false;
        }

        UpdateButtonStates();

        ToggleGroup.allowSwitchOff = false;
    }

    void UpdateButtonStates()
    {
        // New works below five players, and Delete only while more than one remains, so this
        // button never empties the list.
        btNew.interactable = Main.main.SaveData.playerList.Count < 5;
        btDelete.interactable = Main.main.SaveData.playerList.Count > 1;
    }

    public void New()
    {
        Dialogs.ShowDialog(MainMenu.instance.formCreatePlayer, 0, ShowDialogEffect.Fade);
    }

    public void Ok()
    {
        Main.main.SaveData.ActivePlayerIndex = SelectedIndex;
        Dialogs.CloseDialog(gameObject.GetComponent<Dialog>());
    }

    public void Delete()
    {
        // Fills the localized "areyousuredeleteplayer" format with the selected player's name, so
        // SelectedIndex must be a valid list index.
        deleteplayertext.text = string.Format(LocalizationManager.GetTranslation("areyousuredeleteplayer"), Main.main.SaveData.playerList[SelectedIndex].SaveData.Name);
        Dialogs.ShowDialog(dialogDeletePlayer, 0, ShowDialogEffect.Fade);
    }

    public void SetSelectedIndex(int index)
    {
        SelectedIndex = index;
    }

}
