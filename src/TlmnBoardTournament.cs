/// <summary>
/// Runs the same board logic; Awake only sets a different GameId.
/// </summary>
public class TlmnBoardTournament: TlmnBoardController
{
    // Override methods
    protected override void Awake()
    {
        GameId = GameCode.TLMN_NEW;
    }
}
