/*
 * Lets the level editor drag a card with the mouse. The offset taken on mouse down keeps the grab
 * point under the cursor, and positions can snap to the editor grid. The card moves only while
 * Dragging is set and the selection holds at most one card.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class CardDragGridEditor : MonoBehaviour
{
    public bool Dragging;
    public Vector3 OffSet;

    void Start()
    {
        // The component turns itself off outside editor mode, and each handler also checks
        // enabled.
        enabled = CardBoard.instance.EditorMode;
    }

    private void OnMouseDown()
    {
        if (!enabled) return;
        if (EventSystem.current.IsPointerOverGameObject()) return;
        OffSet = transform.position - Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // Zeroing z keeps the drag from changing the card's depth.
        OffSet = GameUtils.ChangeZ(OffSet, 0);
        Dragging = true;
    }

    private void OnMouseUp()
    {
        if (!enabled) return;
        Dragging = false;
    }

    /// <summary>
    /// Rounds each axis to the nearest grid multiple: grid 0.5 and x 1.3 give round(2.6)=3, so 1.5.
    /// Math.Round sends halves to even, so 1.25 gives 2.5, then 2, so 1.0.
    /// </summary>
    public static Vector3 SnapCalculate(Vector3 p)
    {
        var gx = (float)(Math.Round(p.x / LevelEditor.instance.GridSize.x) * LevelEditor.instance.GridSize.x);
        var gy = (float)(Math.Round(p.y / LevelEditor.instance.GridSize.y) * LevelEditor.instance.GridSize.y);
        return new Vector3(gx, gy, p.z);
    }
    public void OnMouseDrag()
    {
        if (!enabled) return;
        if (EventSystem.current.IsPointerOverGameObject()) return; //não arraste se passou acima da tela
        // With more than one card selected, this component leaves the card where it is.
        if (SelectionArea.instance.CardsInSelection.Count <= 1)
            transform.position = CalculateNewPos();
    }

    void Update()
    {
        // Clears Dragging if the button is released without OnMouseUp reaching this card.
        if (!Input.GetMouseButton(0))
            Dragging = false;
    }

    private Vector3 CalculateNewPos()
    {
        if (!Dragging)
        {
            return transform.position;
        }

        Vector2 mousePosition = Input.mousePosition;
        Camera camera = Camera.main;
        // Using the camera-to-card distance as depth puts the mouse point on the card's plane.
        Vector3 position = camera.ScreenToWorldPoint(new Vector3(mousePosition.x, mousePosition.y, transform.position.z - camera.transform.position.z));
        position += OffSet;
        if (LevelEditor.instance.GridSnap.isOn)
            position = SnapCalculate(position);

        return position;
    }
}
