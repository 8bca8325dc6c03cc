/// <summary>
/// Places a card can be; CardUndo stores one so a card can be restored.
/// </summary>
public enum CardPosition
{
    Deck,
    Table,
    DeckActive,
    DeckPowerUps
}
