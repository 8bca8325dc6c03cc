/*
 * Level-select scroll view. On enable it restores the saved scroll offset, refreshes every child
 * level button, then tweens toward the active level. The offset is written back to save data on
 * disable.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class formLevels : MonoBehaviour
{
    public RectTransform Content;
    public LevelButton ActiveLevelButton;

    private void OnEnable()
    {
        Content.anchoredPosition = new Vector2(Content.anchoredPosition.x, Main.main.Player.SaveData.LevelScrollY);

        LevelButton[] levelButtons = GetComponentsInChildren<LevelButton>();
        foreach (LevelButton lb in levelButtons)
        {
            lb.UpdateButtonStatus();
        }

        StartCoroutine(FocusActiveLevel());
    }

    private IEnumerator FocusActiveLevel()
    {
        yield return new WaitForFixedUpdate();
        var y = Mathf.Abs(ActiveLevelButton.GetComponent<RectTransform>().anchoredPosition.y);
        // Keeps the target within 0..2056. For example, a button at y = -150 gives y = 150, which
        // is raised to 300, so the target min(300 - 300, 2056) is 0.
        if (y - 300 < 0) y = 300;
        if (y > 2056) y = 2056 + 300;

        if (Content.anchoredPosition.y < 2056)
        {
            Content.DOAnchorPos(new Vector2(Content.anchoredPosition.x, Mathf.Min(y - 300, 2056)), 2)
                .SetEase(Ease.InOutSine);
        }
    }

    private void OnDisable()
    {
        Main.main.Player.SaveData.LevelScrollY = Content.anchoredPosition.y;
    }
}
