/*
 * Clicking this object's collider clears the level editor's current selection.
 */
using DG.Tweening;
using UnityEngine;

public class LevelEditorBaseReference : MonoBehaviour
{
    private void OnMouseDown()
    {
        LevelEditor.instance.UnSelect();
    }
}
