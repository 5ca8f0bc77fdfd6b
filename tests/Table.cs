using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

// The game keeps its state in statics (Mine, GameController), as Unity scripts do: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds the example's scene and brings the Tien Len table to a given point through the server's
/// messages. Cards are named as their sprites are: "5s" is the five of spades.
/// </summary>
static class Table
{
    // Server order; I (7) come first, so seat i holds the player at index i.
    public static readonly int[] Ids = { 7, 9, 12, 3 };

    public static int[] Cards(string names)
    {
        string ranks = "3 4 5 6 7 8 9 10 J Q K A 2";
        return names.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(name => Array.IndexOf(ranks.Split(' '), name.Substring(0, name.Length - 1)) * 4 + "scdh".IndexOf(name[name.Length - 1])).ToArray();
    }

    public static List<CCard> Hand(string names)
    {
        return Cards(names).Select((value, index) => new CCard(GameCode.TIEN_LEN_MIEN_NAM, value, index)).ToList();
    }

    public static Scene Seated(bool tournament = false)
    {
        var scene = new Scene(tournament);
        scene.Server(OperationCode.BOARD_INFOS, new Dictionary<byte, object>
        {
            { (byte)BoardKey.PLAYER_IDS, Ids }, { (byte)BoardKey.SUB_STATUS, (int)TlmnStatus.FINISHED }
        });
        return scene;
    }

    public static Scene Dealt(string my_cards)
    {
        Scene scene = Seated();
        scene.Server(OperationCode.START_GAME, new Dictionary<byte, object>());
        scene.ServerTurn(TlmnStatus.DEAL_CARDS, 3, Cards(my_cards));
        return scene;
    }

    /// <summary>
    /// Player 9 leads with board, then the turn comes to me.
    /// </summary>
    public static Scene MyTurnOver(string board, string my_cards)
    {
        Scene scene = Dealt(my_cards);
        scene.ServerTurn(TlmnStatus.NEW_ROUND, 2, 9, 3, 20);
        Played(scene, board, 13 - board.Split(' ').Length);
        scene.ServerTurn(TlmnStatus.CONTINUE_ROUND, 2, Scene.MyId, 3, 20);
        return scene;
    }

    public static void Played(Scene scene, string cards, int remain)
    {
        int[] values = Cards(cards);
        scene.ServerTurn(TlmnStatus.GAMBLE_CARD, 3, values, 4, remain, 2, (int)TlmnRule.getCardsType(Hand(cards)));
    }

    public static void Tap(Scene scene, string card)
    {
        BasePlayerController me = scene.Seats[0];
        Scene.Click(me.ListCardItems[me.ListCards.First(c => c.SpriteName == card).Index]);
    }

    public static string Selected(Scene scene)
    {
        return string.Join(" ", scene.Seats[0].ListCards.Where(card => card.Selected).Select(card => card.SpriteName));
    }

    public static string Sprites(IEnumerable<CardItemController> cards)
    {
        return string.Join(" ", cards.Where(card => card.gameObject.activeSelf).Select(card => card.Background.spriteName));
    }
}
