/*
 * Drives a scripted session against a Scene. Each Step runs one action, either a server response
 * or a tap, then prints the operations the peer sent since the previous step and every screen
 * entry whose value changed. The screen is a flat dictionary built by walking the object tree
 * under Scene.Root, plus one summary line for the local hand and one for the board. The last
 * snapshot and the count of printed operations are kept in static fields between steps, so steps
 * must all go through Step in order for each printout to cover only its own step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ExitGames.Client.Photon;
using UnityEngine;

/// <summary>
/// The start: does Unity's part (builds the scene) and the game server's part (hands its messages
/// through the peer), plays one Tien Len game and one Tai Xiu visit, and prints after each step
/// what the screen shows that the step changed, and each operation sent.
/// </summary>
public static class Program
{
    /// <summary>
    /// Built once in Main; every step and every screen read goes through it.
    /// </summary>
    private static Scene scene;
    /// <summary>
    /// The snapshot taken after the previous step, which the next step's changes are measured
    /// against.
    /// </summary>
    private static Dictionary<string, string> screen;
    /// <summary>
    /// How many of scene.Sent have already been printed; Step prints only the requests past this
    /// count.
    /// </summary>
    private static int sent_count;

    public static void Main()
    {
        scene = new Scene();
        screen = Screen();

        // Tien Len: ids in server order; I am 7, so I sit at seat 0 and 3, 9, 12 follow.
        int[] ids = { 3, 7, 9, 12 };
        Step("Join the table", () => scene.Server(OperationCode.BOARD_INFOS, new Dictionary<byte, object>
        {
            { (byte)BoardKey.PLAYER_IDS, ids }, { (byte)BoardKey.SUB_STATUS, (int)TlmnStatus.FINISHED }
        }));
        Step("Game starts", () => scene.Server(OperationCode.START_GAME, new Dictionary<byte, object>()));
        // Values 0 and 3 sit at positions 1 and 3. By CCard, 0 is the 3 of spades (0 / 4 = 0, the
        // three; 0 % 4 = 0, spades) and 3 is the 3 of hearts (3 % 4 = 3).
        int[] my_cards = { 41, 0, 23, 3, 48, 9, 30, 14, 39, 16, 46, 25, 32 };
        Step("Cards dealt", () => scene.ServerTurn(TlmnStatus.DEAL_CARDS, 3, my_cards));
        Step("New round, my turn", () => scene.ServerTurn(TlmnStatus.NEW_ROUND, 2, 7, 3, 20));
        Step("Sort my hand", () => Scene.Click(scene.Board.btnSortCards.GetComponent<UIButton>()));
        Step("Tap the 3 of spades, then the 3 of hearts: the pair is chosen", () =>
        {
            Scene.Click(scene.Seats[0].ListCardItems[1]);
            Scene.Click(scene.Seats[0].ListCardItems[3]);
        });
        Step("Play the pair", () => Scene.Click(scene.Board.btnGambleCards));
        // Key 3 carries the played values { 0, 3 } and key 2 the combination type.
        Step("The server lays my pair on the board", () => scene.ServerTurn(TlmnStatus.GAMBLE_CARD, 3, new[] { 0, 3 }, 4, 11, 2, (int)TlmnCardType.PAIR));
        Step("Player 9's turn", () => scene.ServerTurn(TlmnStatus.CONTINUE_ROUND, 2, 9, 3, 20));
        // 11 is rank 2, the five, of hearts (11 % 4 = 3) and 8 is rank 2 of spades, so these are
        // the two fives.
        Step("Player 9 plays a pair of fives", () => scene.ServerTurn(TlmnStatus.GAMBLE_CARD, 3, new[] { 11, 8 }, 4, 11, 2, (int)TlmnCardType.PAIR));
        Step("My turn: no pair beats the fives", () => scene.ServerTurn(TlmnStatus.CONTINUE_ROUND, 2, 7, 3, 20));
        Step("I skip", () => Scene.Click(scene.Board.btnSkipTurn));
        Step("The server marks my skip", () => scene.ServerTurn(TlmnStatus.SKIP_TURN));
        int[] hand3 = { 1, 5, 6, 12, 13, 17, 21, 26, 29, 34, 37, 42, 45 };
        int[] hand12 = { 2, 7, 10, 15, 18, 19, 22, 24, 27, 31, 33, 35, 36 };
        // Key 2 holds every hand in server order 3, 7, 9, 12: mine is my_cards without the played
        // 0 and 3, eleven cards, and player 9 holds only 4. Key 4 is true at index 2, player 9,
        // and key 5 marks TWO at index 1, mine, since my hand still holds 48, the 2 of spades (48
        // / 4 = 12).
        Step("Game finished: player 9 wins", () => scene.ServerTurn(TlmnStatus.FINISHED,
            2, new[] { hand3, my_cards.Except(new[] { 0, 3 }).ToArray(), new[] { 4 }, hand12 },
            3, new int[0],
            4, new[] { false, false, true, false },
            5, new[] { RemainCardType.NONE, RemainCardType.TWO, RemainCardType.NONE, RemainCardType.NONE }));
        // Each array follows the same server order, so index 2 (player 9) has 0 under key 1,
        // 120000 under key 2 and +20000 under key 3.
        Step("Settlement", () => scene.Server(OperationCode.END_GAME, new Dictionary<byte, object>
        {
            { 1, new[] { 2, 1, 0, 3 } },
            { 2, new[] { 90000L, 110000L, 120000L, 80000L } },
            { 3, new[] { -10000L, 10000L, 20000L, -20000L } },
            { 4, new long[4] }
        }));

        // Tai Xiu
        object[][] rounds = Enumerable.Range(0, 5).Select(i => new object[] { 1001L + i, 1 + i, 2, 3 + i % 4 }).ToArray();
        // Round i is { 1001 + i, 1 + i, 2, 3 + i % 4 }, so rounds[2] is { 1003, 3, 2, 5 }. The int
        // array travels as the extra value under key 2.
        Step("Tai Xiu results pushed", () => scene.ServerMiniGame(450, rounds, new[] { 12, 9, 15, 7, 11, 10, 4, 17 }));
        Step("Open the third round", () => Scene.Click(scene.Phiens.listResultPhien[2]));
        // Page NONE carries two of the three Tai bets and the single Xiu bet.
        Step("The round's detail arrives", () => scene.ServerMiniGame(448, Detail(rounds[2], BetType.NONE, 2, 3)));
        // Scene ties this bar's onChange to ChiTietPhien.loadAddTai.
        Step("Scroll the Tai bets to the end", () => scene.ChiTietPhien.scrollBarTai.value = 1);
        // Page TAI carries one more Tai bet, so two plus one reaches the num_bet_tai of 3, and it
        // carries no Xiu rows.
        Step("The next page of Tai bets arrives", () => scene.ServerMiniGame(448, Detail(rounds[2], BetType.TAI, 1, 3)));
        Step("Next round", () => Scene.Click(scene.ChiTietPhien.btNext));
        // rounds[3] is { 1004, 4, 2, 6 }, shown with one Tai bet and the Xiu bet.
        Step("Its detail arrives", () => scene.ServerMiniGame(448, Detail(rounds[3], BetType.NONE, 1, 1)));
        Step("Close the detail", () => Scene.Click(scene.ChiTietPhien.btClose));
        Step("Open my history", () => Scene.Click(scene.BtnHistory));
        Step("My history arrives", () => scene.ServerMiniGame(451, new[]
        {
            new object[] { 1004L, "20:01", (int)BetType.TAI, 50000L, 0L, 98000L },
            new object[] { 1002L, "19:59", (int)BetType.XIU, 20000L, 5000L, 0L }
        }));
        Step("Gold tab", () => Scene.Click(scene.HistoryPlayerTX.TabGold));
        Step("Close my history", () => Scene.Click(scene.BtnCloseHistory));
        // Unity's SendMessage calls OnSelect on every component of the input's object, as a focus
        // would.
        Step("Focus the Tai bet", () => scene.InputTai.gameObject.SendMessage("OnSelect"));
        Step("Focus the Xiu bet", () => scene.InputXiu.gameObject.SendMessage("OnSelect"));
    }

    /// <summary>
    /// A round's detail as the server sends it: its id and dice, tai_rows Tai bets of num_bet_tai,
    /// one Xiu bet.
    /// </summary>
    private static object[] Detail(object[] round, BetType page, int tai_rows, int num_bet_tai)
    {
        // Row i is a time string, "player" + i, a refund of 0 and a bet of 100000 × (i + 1), so
        // two rows bet 100000 and 200000.
        object[] tai = Enumerable.Range(0, tai_rows).Select(i => (object)new object[] { "20:00:0" + i, "player" + i, 0L, 100000L * (i + 1) }).ToArray();
        // Only page NONE carries the Xiu bet; a later Tai page carries none.
        object[] xiu = page == BetType.NONE ? new object[] { new object[] { "20:00:05", "other", 234567L, 300000L } } : new object[0];
        // Slots 0 to 3 are the round's id and dice, 4 the date, 5 the money type, 6 to 9 four
        // amounts, 10 and 11 the Tai and Xiu rows, 12 the Tai count, 13 a 1 for the one Xiu bet,
        // and 14 the page.
        return new object[] { round[0], round[1], round[2], round[3], "13/12/2026", (int)TypeMoney.Zen, 1000000L, 300000L, 234567L, 234567L, tai, xiu, num_bet_tai, 1, (int)page };
    }

    private static void Step(string title, Action action)
    {
        // The action runs before the title prints, so any console output it makes comes above the
        // title.
        action();
        Console.WriteLine("== " + title);
        // Skip passes over the requests that earlier steps already printed.
        foreach (OperationRequest request in scene.Sent.Skip(sent_count))
        {
            // The byte code is cast back to OperationCode so its name prints; each parameter
            // prints as key=value.
            Console.WriteLine("   sent " + (OperationCode)request.OperationCode + " " + string.Join(", ",
                request.Parameters.Select(p => p.Key + "=" + Show(p.Value))));
        }
        sent_count = scene.Sent.Count;

        // Only keys present now are compared, so an entry that disappeared since the last step
        // prints nothing, and a key that is new prints "(new)" as its old value.
        Dictionary<string, string> now = Screen();
        // Changes that are the same on several like objects (card slots, history slots) are
        // shown once with their count.
        var changes = now.Where(p => !screen.TryGetValue(p.Key, out string old) || old != p.Value)
            .Select(p => Regex.Replace(p.Key, "#[0-9]+", "") + ": " + (screen.TryGetValue(p.Key, out string old) ? old : "(new)") + " -> " + p.Value)
            .GroupBy(line => line);
        // The regex strips each "#n" sibling index, so when Slot#3 and Slot#4 both go hidden ->
        // shown, their lines match and print once with (x2).
        foreach (var change in changes)
        {
            Console.WriteLine("   " + change.Key + (change.Count() > 1 ? "  (x" + change.Count() + ")" : ""));
        }
        screen = now;
    }

    private static string Show(object value)
    {
        // A string is an IEnumerable of char, so it is kept out of the list branch. Arrays
        // recurse, so { 0, 3 } prints as [0 3] and nested arrays print as nested brackets.
        if (value is IEnumerable list && !(value is string)) return "[" + string.Join(" ", list.Cast<object>().Select(Show)) + "]";
        return value.ToString();
    }

    /// <summary>
    /// What the screen shows: each object's shown or hidden state, label text, sprite and whether
    /// a button takes clicks.
    /// </summary>
    private static Dictionary<string, string> Screen()
    {
        var screen = new Dictionary<string, string>();
        Read(scene.Root.transform, "", screen);
        // My hand left to right, a raised (selected) card marked ^, and the cards on the board.
        BasePlayerController me = scene.Seats[0];
        // CardItemController lifts a selected card by 0.1 in y, which is what the comparison with
        // the hand area's y picks up.
        float hand_y = me.CardsArea.transform.position.y;
        // Cards marked Opened lie on the board, so they are left out of the hand.
        screen["my hand"] = string.Join(" ", me.ListCardItems.Where(card => card.gameObject.activeSelf && !card.Opened)
            .OrderBy(card => card.transform.position.x)
            .Select(card => card.Background.spriteName + (card.transform.position.y > hand_y ? "^" : "")));
        // A null BoardCardItems reads as an empty board.
        screen["board"] = string.Join(" ", (scene.Board.BoardCardItems ?? new List<CardItemController>())
            .Where(card => card.gameObject.activeSelf).Select(card => card.Background.spriteName));
        return screen;
    }

    private static void Read(Transform parent, string path, Dictionary<string, string> screen)
    {
        // The index counts siblings under this parent, so two children with the same name still
        // get different keys.
        int index = 0;
        foreach (Transform child in parent)
        {
            GameObject game_object = child.gameObject;
            string name = path + game_object.name + "#" + index++;
            screen[name] = game_object.activeSelf ? "shown" : "hidden";
            UILabel label = game_object.GetComponent<UILabel>();
            if (label != null) screen[name + " text"] = "\"" + label.text + "\"";
            UISprite sprite = game_object.GetComponent<UISprite>();
            // A disabled sprite still reports its name, marked (off).
            if (sprite != null) screen[name + " sprite"] = "\"" + sprite.spriteName + "\"" + (sprite.enabled ? "" : " (off)");
            UIInput input = game_object.GetComponent<UIInput>();
            if (input != null) screen[name + " value"] = "\"" + input.value + "\"";
            UIButton button = game_object.GetComponent<UIButton>();
            if (button != null) screen[name + " button"] = button.isEnabled ? "enabled" : "disabled";
            AudioSource sound = game_object.GetComponent<AudioSource>();
            if (sound != null && sound.lastClip != null) screen[name + " sound"] = sound.lastClip.name;
            // Transform enumerates children whether active or not, so hidden objects are read too
            // and show up as "hidden".
            Read(child, name + "/", screen);
        }
    }
}
