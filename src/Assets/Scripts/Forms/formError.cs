/*
 * Error dialog reached through the static instance: Show writes the given text into the message
 * label and opens the dialog.
 */
using TMPro;
using UnityEngine;
using I2.Loc;

public class formError : MonoBehaviour
{
    public static formError instance;
    public TextMeshProUGUI message;

    public void Awake()
    {
        instance = this;
    }

    void Update()
    {
    }

    public void Show(string text)
    {
        message.text = text;
        Dialogs.ShowDialog(gameObject);
    }
}
