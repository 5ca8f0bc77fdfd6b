/// <summary>
/// The enums shared by the Tien Len table, Tai Xiu and the link to the server. Values that travel
/// to or from the server are sent as these numbers.
/// </summary>
public enum GameCode
{
    TIEN_LEN_MIEN_NAM,
    TLMN_NEW,
    TAI_XIU,
    TAI_XIU_NEW
}

public enum BetType
{
    NONE,
    TAI,
    XIU
}

public enum TypeMoney
{
    Zen,
    Gold
}

public enum PlayerStatus
{
    WAITING,
    PLAYING,
    VIEWING,
    FINISHED
}

public enum RemainCardType
{
    NONE,
    TWO,
    FOUR_OF_KIND,
    STRAIGHT_PAIR
}

public enum TlmnStatus
{
    DEAL_CARDS,
    NEW_ROUND,
    CONTINUE_ROUND,
    GAMBLE_CARD,
    NOT_GAMBLE_CARD,
    SKIP_TURN,
    EMPTY_CARD,
    SPECIAL_TURN,
    FINISHED
}

public enum TlmnCardType
{
    NONE,
    SINGLE,
    PAIR,
    THREE_OF_KIND,
    STRAIGHT,
    THREE_STRAIGHT_PAIR,
    FOUR_OF_KIND,
    FOUR_STRAIGHT_PAIR
}

/// <summary>
/// Keys of the board snapshot (BOARD_INFOS).
/// </summary>
public enum BoardKey : byte
{
    PLAYER_IDS = 1,
    SUB_STATUS,
    LIST_USER_IDS,
    NUM_CARDS_LEFT,
    TURN_USER_ID,
    TURN_TIME,
    MY_CARDS,
    GAMBLED_USER_ID,
    GAMBLED_CARD_VALUES,
    EMPTY_CARD_RANKS
}

/// <summary>
/// Keys of a TURN message besides the numbered ones (2 to 7) that each event reads.
/// </summary>
public enum MessageKey : byte
{
    VALUE_TYPE = 1
}

public enum OperationCode : byte
{
    BOARD_INFOS = 1,
    START_GAME,
    TURN,
    END_GAME,
    MINI_GAME
}
