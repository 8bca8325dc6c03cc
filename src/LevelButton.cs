/*
 * A level-select button whose number is its sibling index plus one. On enable and every frame it
 * recomputes its lock state, feeds the animator and star icons, and registers itself with
 * formLevels when it matches ActiveLevel. PlayLevel sets ActiveLevel and loads the level scene
 * only when unlocked.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LevelButton : MonoBehaviour
{
    public TextMeshProUGUI labelLevel;
    public Animator Animator;

    public Image Star1;
    public Image Star2;
    public Image Star3;

    [Header("Config")]
    public int Level = 0;
    public bool Locked = false;
    private void Awake()
    {
        Animator = gameObject.GetComponent<Animator>();
    }

    private void OnEnable()
    {
        // The third child becomes level 3, so reordering buttons renumbers them.
        Level = gameObject.GetComponent<RectTransform>().GetSiblingIndex() + 1;
        labelLevel.text = Level.ToString();

        UpdateButtonStatus();
    }

    private void Update()
    {
        UpdateButtonStatus();
    }

    public void UpdateButtonStatus()
    {
        // Locked past the unlocked level, or past 15 in demo builds.
        Locked = Level > Main.main.Player.SaveData.UnlockedLevel ||
            ( Main.main.Config.Demo && Level > 15 );

        Animator.SetBool("Locked", Locked);
        Star1.gameObject.SetActive(Main.main.Player.SaveData.Level(Level).Stars >= 1);
        Star2.gameObject.SetActive(Main.main.Player.SaveData.Level(Level).Stars >= 2);
        Star3.gameObject.SetActive(Main.main.Player.SaveData.Level(Level).Stars >= 3);

        if (Main.main.Player.SaveData.ActiveLevel == Level)
        {
            Cemetery.Instance.formLevels.ActiveLevelButton = this;
        }

    }

    public void PlayLevel()
    {
        if (!Locked)
        {
            Main.main.Player.SaveData.ActiveLevel = Level;
            LoadingScreen.LoadLevel("level");
        }
    }
}
