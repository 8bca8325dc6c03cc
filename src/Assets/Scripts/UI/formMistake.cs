/*
 * Opens its own game object as a dialog through Dialogs.
 */
using UnityEngine;

public class formMistake : MonoBehaviour
{
    public void Show()
    {
        Dialogs.ShowDialog(gameObject);
    }
}
