/// <summary>
/// The signed-in player: Id is set at sign-in, Status by the board the player sits at.
/// </summary>
public static class Mine
{
    public static int Id { get; set; }

    public static PlayerStatus Status { get; set; }
}
