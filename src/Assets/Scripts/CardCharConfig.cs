/*
 * Holds the character number assigned to each of thirteen card slots, with defaults set by the
 * field initializers; these defaults are the same thirteen ids that Player's constructor adds to
 * the found list. IsUsing tests whether any slot already holds a number, and SetCardChar writes a
 * number into one slot chosen by its 1-based index.
 */
using System;

[Serializable]
public class CardCharConfig : System.Object
{
    public int Card1 = 11;
    public int Card2 = 1;
    public int Card3 = 4;
    public int Card4 = 36;
    public int Card5 = 48;
    public int Card6 = 7;
    public int Card7 = 25;
    public int Card8 = 46;
    public int Card9 = 20;
    public int Card10 = 16;
    public int Card11 = 10;
    public int Card12 = 35;
    public int Card13 = 21;

    /// <summary>
    /// Compares the number with all thirteen slots and returns true on the first match; with the
    /// defaults, IsUsing(11) is true and IsUsing(2) is false.
    /// </summary>
    public bool IsUsing(int charNumber)
    {
        return Card1 == charNumber
               || Card2 == charNumber
               || Card3 == charNumber
               || Card4 == charNumber
               || Card5 == charNumber
               || Card6 == charNumber
               || Card7 == charNumber
               || Card8 == charNumber
               || Card9 == charNumber
               || Card10 == charNumber
               || Card11 == charNumber
               || Card12 == charNumber
               || Card13 == charNumber;

    }

    /// <summary>
    /// Only card values 1 to 13 match a case; any other value falls through the switch and nothing
    /// changes. The new number is written even if another slot already holds it.
    /// </summary>
    public void SetCardChar(int card, int cardchar)
    {
        switch (card)
        {
            case 1:
                Card1 = cardchar;
                break;
            case 2:
                Card2 = cardchar;
                break;
            case 3:
                Card3 = cardchar;
                break;
            case 4:
                Card4 = cardchar;
                break;
            case 5:
                Card5 = cardchar;
                break;
            case 6:
                Card6 = cardchar;
                break;
            case 7:
                Card7 = cardchar;
                break;
            case 8:
                Card8 = cardchar;
                break;
            case 9:
                Card9 = cardchar;
                break;
            case 10:
                Card10 = cardchar;
                break;
            case 11:
                Card11 = cardchar;
                break;
            case 12:
                Card12 = cardchar;
                break;
            case 13:
                Card13 = cardchar;
                break;
        }
    }
}
