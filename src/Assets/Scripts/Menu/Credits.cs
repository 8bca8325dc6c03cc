/*
 * Credits scene that shows the localized version string. On the first mouse-button release while
 * no load is in progress, it leaves to the stored return scene or to the main menu.
 */
using I2.Loc;
using TMPro;
using UnityEngine;

public class Credits : MonoBehaviour
{
    [Header("Editor")]
    public TextMeshProUGUI LabelVersion;

    bool CreditsCompleted;

    void Start()
    {
        LabelVersion.text = string.Format(LocalizationManager.GetTranslation("version"), MainBase.Version);

        Main.main.FadeOutBlack();
        CreditsCompleted = false;
    }

    void Update()
    {
        if (Input.GetMouseButtonUp(0))
        {
            if (LoadingScreen.LoadingNow == false)
            {
                Completed();
            }
        }
    }

    void Completed()
    {
        // Stops a second click from starting another load before the scene changes.
        if (CreditsCompleted) return;
        CreditsCompleted = true;

        if (LoadingScreen.NeedBackTo != "")
        {
            // The return target is cleared after use, so later credits visits fall back to the
            // main menu.
            LoadingScreen.LoadLevel(LoadingScreen.NeedBackTo);
            LoadingScreen.NeedBackTo = "";
        }
        else
        {
            LoadingScreen.LoadLevel("mainmenu");
        }
    }
}
