/*
 * Draws a software cursor image that follows the mouse on the main UI canvas. It is deactivated on
 * phone platforms, hides on every scene change, and reappears only when the mouse moves
 * horizontally.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameCursor : MonoBehaviour
{
    public Image Image;
    public static Vector2 pos;
    public int LastScene = -1;

    void Start()
    {

        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WP8Player)
        {
            gameObject.SetActive(false);
        }

        Image.enabled = false;

    }

    void Update()
    {
        if (Application.loadedLevel != LastScene)
        {
            Image.enabled = false;
            LastScene = Application.loadedLevel;
        }

        // Only the Mouse X axis is tested, so purely vertical motion leaves a hidden cursor
        // hidden.
        if (Input.GetAxis("Mouse X") != 0)
        {
            if (!Image.enabled)
            {
                // Moving it to the last sibling draws it above the other children of its parent.
                Image.GetComponent<RectTransform>().SetAsLastSibling();
            }

            Image.enabled = true;

        }

        transform.position = RealMousePosition();
    }

    public static Vector3 RealMousePosition()
    {
        // Converts the screen point to a canvas-local point stored in the static pos, then back to
        // world space through TransformPoint.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(Main.main.Canvas.transform as RectTransform, Input.mousePosition, Main.main.Canvas.worldCamera, out pos);
        return GameUtils.Translate(Main.main.Canvas.transform.TransformPoint(pos), 0, 0, -200);
    }
}
