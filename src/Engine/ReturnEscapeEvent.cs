/*
 * Static flags for escape and confirm presses, shared by all code.
 */
using UnityEngine;

public class ReturnEscapeEvent : MonoBehaviour
{
    public static bool EscapePressed;
    public static bool OkPressed;
}
