/// <summary>
/// Holds the largest number of players one Tien Len board seats.
/// </summary>
public static class Game
{
    public const int MaxPlayerInBoard = 4;
}
