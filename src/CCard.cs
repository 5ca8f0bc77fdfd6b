/// <summary>
/// One card. Value 0..51: rank = Value / 4 (0 is the three, 11 the ace, 12 the two) and suit =
/// Value % 4 (spades, clubs, diamonds, hearts), so a higher Value is a stronger card. Index is the
/// card's slot in its owner's hand.
/// </summary>
public class CCard
{
    private static readonly string[] Ranks = { "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K", "A", "2" };
    private static readonly string[] Suits = { "s", "c", "d", "h" };

    public CCard(GameCode game_code, int value, int index)
    {
        Value = value;
        Index = index;
    }

    public int Value { get; private set; }

    public int Index { get; private set; }

    public bool Selected { get; set; }

    public string SpriteName
    {
        get { return Ranks[Value / 4] + Suits[Value % 4]; }
    }
}
