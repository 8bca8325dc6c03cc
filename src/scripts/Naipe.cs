/// <summary>
/// Card suits; CardSave.CardSuit stores one.
/// </summary>
public enum Naipe
{
    Club,
    Diamond,
    Heart,
    Spade
}
