/// <summary>
/// Ways a dialog can appear: fading or moving in.
/// </summary>
public enum ShowDialogEffect
{
    Fade,
    Move
}
