using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Table layout and card settings for both Tien Len codes.
/// </summary>
public static class GameConfigs
{
    public static readonly Dictionary<GameCode, int> NumCardsPerPlayer = new Dictionary<GameCode, int>
    {
        { GameCode.TIEN_LEN_MIEN_NAM, 13 },
        { GameCode.TLMN_NEW, 13 }
    };

    // World-space steps between cards: in the hand, on the board, and in a revealed hand.
    public static readonly Vector3 CardOnHandOffset = new Vector3(0.2f, 0, 0);
    public static readonly Vector3 CardOnBoardOffset = new Vector3(0.15f, 0, 0);
    public static readonly Vector3 CardOnBoardOffset2 = new Vector3(0.1f, 0, 0);

    public static readonly Dictionary<GameCode, Vector3> MinePlayerPositionWhenPlaying = new Dictionary<GameCode, Vector3>
    {
        { GameCode.TIEN_LEN_MIEN_NAM, new Vector3(-250, -230, 0) },
        { GameCode.TLMN_NEW, new Vector3(-250, -230, 0) }
    };

    public static readonly Dictionary<TlmnCardType, string> TlmnCardTypeNames = new Dictionary<TlmnCardType, string>
    {
        { TlmnCardType.THREE_STRAIGHT_PAIR, "Ba đôi thông" },
        { TlmnCardType.FOUR_OF_KIND, "Tứ quý" },
        { TlmnCardType.FOUR_STRAIGHT_PAIR, "Bốn đôi thông" }
    };
}
