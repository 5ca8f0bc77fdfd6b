/*
 * Turns server responses for one card game board into card, button, timer and sound updates on the
 * client. A board snapshot (onBoardInfosResponse), a game start, a stream of typed turn events
 * (onTurn) and an end-game coroutine all drive the view. They share SubStatus, TurnPlayer and the
 * table state in BoardCards, BoardCardItems and BoardCardDepth. init must run first: it builds
 * each player's pool of card items, and every later step shows, moves or hides items from that
 * pool. Button handlers only send MTurn messages. Cards move on screen only when the server's
 * matching onTurn event arrives.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;

/// <summary>
/// GameId is set in a virtual Awake, so a subclass can reuse all of this logic under another game
/// code.
/// </summary>
public class TlmnBoardController : BaseBoardController
{
    /// <summary>
    /// Size of a full hand. Dealing, the other players' remaining-card count after a deal and the
    /// end-of-round full-hand check all assume exactly this many cards.
    /// </summary>
    private const int DEFAULT_NUMBER_CARD = 13;
    // Public variables
    public GameObject btnSortCards;
    /// <summary>
    /// Shown only while the local player holds the turn. It is enabled when
    /// TlmnRule.getCardsCanGamble finds a play against BoardCards, and always enabled when a new
    /// round starts.
    /// </summary>
    public UIButton btnGambleCards;
    public UIButton btnSkipTurn;
    /// <summary>
    /// Indexed by seat, in the same order as ListPlayers; init binds entry i to player i.
    /// </summary>
    public List<GameObject> ListRemainCardsArea;
    public List<UILabel> ListLabelRemainCards;
    public UILabel lblCardType;
    /// <summary>
    /// Values of the cards last played on the table, kept sorted ascending by Value. The rule
    /// checks for the next play compare against this list, and it is empty at the start of a round.
    /// </summary>
    public List<CCard> BoardCards;

    // Public properties
    [HideInInspector]
    private TlmnStatus SubStatus { get; set; }
    /// <summary>
    /// Table cards are pooled items borrowed from the player who played them, not separate objects.
    /// They stay in this list, dimmed, until the next deal or game end.
    /// </summary>
    public List<CardItemController> BoardCardItems { get; set; }
    /// <summary>
    /// Post-incremented for each card placed on the table, so every later card draws above earlier
    /// ones. It is reset to 0 only in onStartGame.
    /// </summary>
    public int BoardCardDepth { get; set; }
    /// <summary>
    /// Set by the snapshot, NEW_ROUND, CONTINUE_ROUND and EMPTY_CARD. GAMBLE_CARD, SKIP_TURN and
    /// SPECIAL_TURN read no player id and act on whatever an earlier message stored here.
    /// </summary>
    private TlmnPlayerController TurnPlayer { get; set; }

    // Override methods
    protected virtual void Awake()
    {
        // GameId keys the GameConfigs lookups used below (cards per player, the local player's
        // position, card type names) and every CCard created here.
        GameId = GameCode.TIEN_LEN_MIEN_NAM;
    }

    /// <summary>
    /// Builds the card item pool and binds each seat's remaining-card widgets. The Inited guard
    /// keeps repeated calls from adding a second set of items.
    /// </summary>
    protected override void init()
    {
        base.init();

        // Inited
        for (int i = 0; i < Game.MaxPlayerInBoard; i++)
        {
            TlmnPlayerController player = (TlmnPlayerController)ListPlayers[i];
            if (!Inited)
            {
                // The pool size comes from GameConfigs for this GameId, while dealing and
                // onStartGame index items 0 to 12. Each player therefore needs at least
                // DEFAULT_NUMBER_CARD pooled items.
                for (int j = 0; j < GameConfigs.NumCardsPerPlayer[GameId]; j++)
                {
                    GameObject new_card = Utils.createGO(ResourceControllers.prefabCardItem, ListCardsArea);
                    new_card.SetActive(false);
                    CardItemController card_item = new_card.GetComponent<CardItemController>();
                    player.ListCardItems.Add(card_item);

                    // Seat i's remaining-card area and label move to player i. The area starts at
                    // the player's hand position and stays hidden until dealing finishes.
                    player.RemainCardsArea = this.ListRemainCardsArea[i];
                    player.lblRemainCards = this.ListLabelRemainCards[i];
                    player.RemainCardsArea.transform.position = player.CardsArea.gameObject.transform.position;
                    player.RemainCardsArea.SetActive(false);
                }
            }
        }

        Inited = true;
    }

    /// <summary>
    /// Rebuilds the board from a snapshot. It restores hands, counters, the current table cards,
    /// the turn timer and buttons, then lays cards out without animation.
    /// </summary>
    public override void onBoardInfosResponse(OperationResponse operation_response)
    {
        base.onBoardInfosResponse(operation_response);

        SubStatus = (TlmnStatus)(int)operation_response.Parameters[(byte)BoardKey.SUB_STATUS];

        // Every control and the table lists are reset first, so any status other than DEAL_CARDS
        // or GAMBLE_CARD leaves an empty board with no buttons.
        btnGambleCards.gameObject.SetActive(false);
        btnSkipTurn.gameObject.SetActive(false);
        this.btnSortCards.SetActive(false);
        this.lblCardType.gameObject.SetActive(false);
        this.BoardCards = new List<CCard>();
        this.BoardCardItems = new List<CardItemController>();
        if (SubStatus == TlmnStatus.DEAL_CARDS || SubStatus == TlmnStatus.GAMBLE_CARD)
        {
            ListCardsArea.SetActive(true);

            // numCardsLeft and emptyCardRanks are indexed by seat, matching getPlayerByIndex(a).
            int[] numCardsLeft = (int[])operation_response.Parameters[(byte)BoardKey.NUM_CARDS_LEFT];
            int[] emptyCardRanks = (int[])operation_response.Parameters[(byte)BoardKey.EMPTY_CARD_RANKS];
            int turn_user_id = (int)operation_response.Parameters[(byte)BoardKey.TURN_USER_ID];
            int remain_time = (int)operation_response.Parameters[(byte)BoardKey.TURN_TIME];

            // Player infos
            for (int a = 0; a < ListPlayerIds.Count; ++a)
            {
                TlmnPlayerController player = (TlmnPlayerController)getPlayerByIndex(a);
                int player_id = player.Id;
                player.CardsUsedCount = 0;
                player.RemainCard = numCardsLeft[a];
                player.iconOneCard.SetActive(true);
                player.GetComponentInChildren<UILabel>().text = numCardsLeft[a].ToString();

                player.setRemainCards(false);
                player.StraightSorted = false;
                // A seat with no cards left gets its final rank applied through onEmptyCard, the
                // same call the EMPTY_CARD turn event makes, and its counter is hidden.
                if (player.RemainCard == 0)
                {
                    player.onEmptyCard(emptyCardRanks[a], false);
                    player.RemainCardsArea.SetActive(false);
                }

                // Cards
                if (player.Id == Mine.Id)
                {
                    // MY_CARDS is read only for the local player's seat. Other hands are shown
                    // without sprites, because only their counts are known.
                    int[] myCards = (int[])operation_response.Parameters[(byte)BoardKey.MY_CARDS];
                    player.setCards(myCards);
                    player.gameObject.transform.localPosition = GameConfigs.MinePlayerPositionWhenPlaying[this.GameId];
                    foreach (CardItemController card_item in player.ListCardItems)
                    {
                        // IndexOf gives the item's slot, and card_index is declared inside the
                        // loop. Each click callback therefore captures its own slot number.
                        int card_index = player.ListCardItems.IndexOf(card_item);
                        // Only the first RemainCard items are shown. For example, with RemainCard
                        // 8, items 0 to 7 appear and items 8 to 12 are hidden.
                        if (card_index >= player.RemainCard)
                        {
                            card_item.gameObject.SetActive(false);
                            continue;
                        }

                        card_item.setDepth(card_index);
                        card_item.show(player.ListCards[card_index].SpriteName, true, () =>
                        {
                            // Clicks are routed through onPlayerClickCard, which ignores them
                            // during dealing and for anyone but the local player.
                            onPlayerClickCard(player_id, card_index);
                        }, player.CardsArea.transform.position);
                    }
                }
                else
                {
                    foreach (CardItemController card_item in player.ListCardItems)
                    {
                        int card_index = player.ListCardItems.IndexOf(card_item);
                        if (card_index >= player.RemainCard)
                        {
                            card_item.gameObject.SetActive(false);
                            continue;
                        }

                        card_item.setDepth(card_index);
                        // Other players' items get an empty sprite name and no click callback.
                        card_item.show(string.Empty, false);
                    }
                }
            }

            // Player gambled
            if (operation_response.Parameters.ContainsKey((byte)BoardKey.GAMBLED_USER_ID))
            {
                int gambled_player_id = (int)operation_response.Parameters[(byte)BoardKey.GAMBLED_USER_ID];
                int[] gambled_cards_value = (int[])operation_response.Parameters[(byte)BoardKey.GAMBLED_CARD_VALUES];
                for (int j = 0; j < gambled_cards_value.Length; ++j)
                {
                    CCard new_card = new CCard(this.GameId, gambled_cards_value[j], j);
                    this.BoardCards.Add(new_card);
                }
                Utils.Sort(ref this.BoardCards, (card => { return card.Value; }), Utils.Dir.ASCENDING);

                TlmnPlayerController gambled_player = (TlmnPlayerController)getPlayerById(gambled_player_id);

                // The table spot is jittered around the board position in steps of 0.02. For
                // example, rx 3 and ry -2 give an offset of (0.06, -0.04, 0).
                int rx = Utils.getRandom(-5, 5);
                int ry = Utils.getRandom(-5, 5);
                Vector3 p = this.transform.position + new Vector3(0.02f * rx, 0.02f * ry, 0);
                for (int j = 0; j < this.BoardCards.Count; ++j)
                {
					// Table cards use the playing player's pool items just past their remaining
					// cards. For example, RemainCard 8 with 3 cards played uses items 8, 9 and 10,
					// so RemainCard plus the play's size must fit in the pool.
					CardItemController c = gambled_player.ListCardItems[gambled_player.RemainCard + j];
					c.show(this.BoardCards[j].SpriteName);
                    c.transform.position = p;
                    p += GameConfigs.CardOnBoardOffset;
                    c.Opened = true;
                    c.setDepth(this.BoardCardDepth++);
                    this.BoardCardItems.Add(c);
                }
            }

            // Turn player
            this.TurnPlayer = (TlmnPlayerController)getPlayerById(turn_user_id);
            // The timer is first started with no player. It is restarted with the server's
            // remaining time only in GAMBLE_CARD, so no turn countdown runs during dealing.
            this.doStartTurnTimer(null, 0);
            if (SubStatus == TlmnStatus.GAMBLE_CARD)
            {
                this.doStartTurnTimer(this.TurnPlayer, remain_time);
            }

            if (TurnPlayer.Id == Mine.Id)
            {
                this.btnGambleCards.gameObject.SetActive(true);
                this.btnSkipTurn.gameObject.SetActive(true);

                // Skip stays enabled. Gamble is enabled only when the rule finds some set of hand
                // cards that can be played onto BoardCards.
                bool enable = TlmnRule.getCardsCanGamble(this.BoardCards, TurnPlayer.ListCards) != null;
                this.btnGambleCards.isEnabled = enable;
            }

            // Sort cards button with mine is player
            if (Mine.Status != PlayerStatus.VIEWING)
            {
                btnSortCards.SetActive(true);
            }

            // Passing false places the cards instantly instead of running the dealing animation.
            StartCoroutine(doDealCards(false));
        }
        else if (SubStatus == TlmnStatus.FINISHED)
        {
        }
    }

    /// <summary>
    /// Resets the table state and moves the local player, unless viewing, to the playing position.
    /// It then reinitialises the first 13 pooled items of every seat.
    /// </summary>
    public override void onStartGame(OperationResponse operation_response)
    {
        base.onStartGame(operation_response);

        this.BoardCards = new List<CCard>();
        this.BoardCardItems = new List<CardItemController>();
        this.BoardCardDepth = 0;

        // Player
        if (Mine.Status != PlayerStatus.VIEWING)
        {
            BasePlayerController myPlayer = getPlayerById(Mine.Id);
            myPlayer.gameObject.transform.localPosition = GameConfigs.MinePlayerPositionWhenPlaying[this.GameId];
            if (GameController.StraitScreen)
            {
                // On StraitScreen the local player is shifted a further 40 units left of the
                // configured position.
                myPlayer.gameObject.transform.localPosition -= new Vector3(40f, 0f, 0f);
            }
        }

        // Another
        this.lblCardType.gameObject.SetActive(false);
        for (int j = 0; j < DEFAULT_NUMBER_CARD; ++j)
        {
            for (int i = 0; i < ListPlayerIds.Count; ++i)
            {
                BasePlayerController player = getPlayerByIndex(i);
                CardItemController card_item = player.ListCardItems[j];
                card_item.init();
            }
        }
    }

    /// <summary>
    /// Dispatches on the VALUE_TYPE parameter. The meaning of numeric keys 2 to 7 depends on that
    /// type. Both action buttons are hidden at the start, and each branch shows again only what it
    /// needs.
    /// </summary>
    public override void onTurn(OperationResponse operation_response)
    {
        base.onTurn(operation_response);

        TlmnStatus type = (TlmnStatus)(int)operation_response.Parameters[(byte)MessageKey.VALUE_TYPE];

        this.btnGambleCards.gameObject.SetActive(false);
        this.btnGambleCards.isEnabled = true;
        this.btnSkipTurn.gameObject.SetActive(false);
        if (type == TlmnStatus.DEAL_CARDS)
        {
            SubStatus = type;
            this.ListCardsArea.SetActive(true);

            // Deal cards
            this.BoardCardItems.Clear();
            for (int i = 0; i < ListPlayerIds.Count; ++i)
            {
                TlmnPlayerController player = (TlmnPlayerController)getPlayerByIndex(i);
                int player_id = player.Id;

                // Cards
                if (player.Id == Mine.Id)
                {
                    // In a deal event, key 3 carries the local player's 13 card values.
                    int[] myCards = (int[])operation_response.Parameters[(byte)3];
                    player.setCards(myCards);
                    // A fresh deal shows every pooled item; there is no RemainCard cut-off as in
                    // the snapshot.
                    foreach (CardItemController card_item in player.ListCardItems)
                    {
                        int card_index = player.ListCardItems.IndexOf(card_item);
                        card_item.setDepth(card_index);
                        card_item.show(player.ListCards[card_index].SpriteName, false, () =>
                        {
                            onPlayerClickCard(player_id, card_index);
                        }, player.CardsArea.transform.position);
                    }
                }
                else
                {
                    foreach (CardItemController card_item in player.ListCardItems)
                    {
                        int card_index = player.ListCardItems.IndexOf(card_item);
                        card_item.setDepth(card_index);
                        card_item.show(string.Empty, false);
                    }
                }
                player.CardsUsedCount = 0;
                player.RemainCard = DEFAULT_NUMBER_CARD;
                player.setRemainCards(false);
                player.StraightSorted = false;
            }
            // The coroutine runs until its first yield and then continues over later frames. The
            // counter icons below are set while the deal is still animating.
            StartCoroutine(doDealCards(true));

            foreach (int player_id in ListPlayerIds)
            {
                TlmnPlayerController player = (TlmnPlayerController)getPlayerById(player_id);
                player.iconOneCard.SetActive(true);
                player.GetComponentInChildren<UILabel>().text = DEFAULT_NUMBER_CARD.ToString();
            }
        }
        else if (type == TlmnStatus.NEW_ROUND)
        {
            // A new round leaves the status at GAMBLE_CARD. Key 2 is the turn player's id and key
            // 3 the remaining time.
            SubStatus = TlmnStatus.GAMBLE_CARD;
            int turn_user_id = (int)operation_response.Parameters[(byte)2];
            int remain_time = (int)operation_response.Parameters[(byte)3];
            this.TurnPlayer = (TlmnPlayerController)getPlayerById(turn_user_id);
            this.doStartTurnTimer(this.TurnPlayer, remain_time);

            // Old table cards are dimmed and closed but stay in BoardCardItems. BoardCards is
            // emptied, so the leader's play is checked against an empty table.
            foreach (CardItemController card in BoardCardItems)
            {
                card.Background.color = new Color32(100, 100, 100, 255);
                card.onCloseCard(0.2f);
            }

            BoardCards.Clear();

            for (int i = 0; i < ListPlayerIds.Count; ++i)
            {
                BasePlayerController player = getPlayerByIndex(i);
                player.iconSkipTurn.SetActive(false);
            }

            if (this.TurnPlayer.Id == Mine.Id)
            {
                this.btnGambleCards.gameObject.SetActive(true);
                // The round leader gets gamble enabled without a rule check, and skip is hidden.
                this.btnSkipTurn.gameObject.SetActive(false);
                this.btnGambleCards.isEnabled = true;
            }
        }
        else if (type == TlmnStatus.GAMBLE_CARD)
        {
            SubStatus = type;
            // Key 3 is the values played, key 4 the turn player's remaining count and key 2 the
            // combination type. The cards are credited to the TurnPlayer stored earlier.
            int[] card_values = (int[])operation_response.Parameters[(byte)3];
            onPlayerGambleCards(card_values, TurnPlayer.Id == Mine.Id);
            int remain_card = (int)operation_response.Parameters[(byte)4];
            this.TurnPlayer.iconOneCard.SetActive(true);
            this.TurnPlayer.iconOneCard.GetComponentInChildren<UILabel>().text = remain_card.ToString();
			var card_type = (TlmnCardType)(int)operation_response.Parameters[(byte)2];
			this.doShowCardType(card_type);
        }
        else if (type == TlmnStatus.NOT_GAMBLE_CARD)
        {
            // Only re-shows the gamble button hidden at the top of onTurn. Turn, table and hand
            // are left as they were.
            this.btnGambleCards.gameObject.SetActive(true);
        }
        else if (type == TlmnStatus.CONTINUE_ROUND)
        {
            // Like NEW_ROUND, but the table cards are kept. The local turn player may skip, and
            // may gamble only if some play beats BoardCards.
            SubStatus = TlmnStatus.GAMBLE_CARD;
            int turn_user_id = (int)operation_response.Parameters[(byte)2];
            int remain_time = (int)operation_response.Parameters[(byte)3];
            this.TurnPlayer = (TlmnPlayerController)getPlayerById(turn_user_id);
            this.doStartTurnTimer(this.TurnPlayer, remain_time);

            if (TurnPlayer.Id == Mine.Id)
            {
                this.btnGambleCards.gameObject.SetActive(true);
                this.btnSkipTurn.gameObject.SetActive(true);

                bool enable = TlmnRule.getCardsCanGamble(this.BoardCards, TurnPlayer.ListCards) != null;
                this.btnGambleCards.isEnabled = enable;
            }
        }
        else if (type == TlmnStatus.SKIP_TURN)
        {
            this.TurnPlayer.onSkipTurn();
            // The combination label from the last play is hidden once a player skips.
            this.lblCardType.gameObject.SetActive(false);
        }
        else if (type == TlmnStatus.EMPTY_CARD)
        {
            // Key 2 is the player who ran out, key 3 their rank and key 4 a flag passed to
            // onEmptyCard. That player becomes TurnPlayer so their timer can be stopped.
            int player_id = (int)operation_response.Parameters[(byte)2];
            int empty_card_rank = (int)operation_response.Parameters[(byte)3];
            bool cant_gamble_any_card = (bool)operation_response.Parameters[(byte)4];
            TurnPlayer = (TlmnPlayerController)getPlayerById(player_id);
            TurnPlayer.stopTimer();
            TurnPlayer.onEmptyCard(empty_card_rank, cant_gamble_any_card);
            if (TurnPlayer.Id == Mine.Id)
            {
                // With no cards left, the local player loses the sort button.
                this.btnSortCards.SetActive(false);
            }
        }
        else if (type == TlmnStatus.SPECIAL_TURN)
        {
            // The current turn timer stops before the payload is read. Keys 2 and 3 are the
            // receiving and paying players, 4 and 5 their new balances, and 6 and 7 their ranks,
            // sent as long.
            TurnPlayer.stopTimer();
            int player_id = (int)operation_response.Parameters[(byte)2];
            int other_player_id = (int)operation_response.Parameters[(byte)3];
            long balance = (long)operation_response.Parameters[(byte)4];
            long other_player_balance = (long)operation_response.Parameters[(byte)5];
            long rank_in_board = (long)operation_response.Parameters[(byte)6];
            long other_player_rank_in_board = (long)operation_response.Parameters[(byte)7];

            BasePlayerController player = getPlayerById(player_id);
            BasePlayerController other_player = getPlayerById(other_player_id);
            player.setBalance(balance);
            other_player.setBalance(other_player_balance);
            StartCoroutine(player.setResultSpecialTurn(rank_in_board));
            // The money effect runs from the paying player toward the receiving player's position.
            other_player.MoneyEffect.onPay(player.gameObject.transform.position);
            StartCoroutine(other_player.setResultSpecialTurn(other_player_rank_in_board));
        }
        else if (type == TlmnStatus.FINISHED)
        {
            // The game has ended. Key 2 holds each seat's cards, key 4 win flags and key 5
            // remaining-card types, all by seat. Key 3 lists the ids that played out all their
            // cards.
            SubStatus = type;
            this.doStartTurnTimer(null, 0);

            int[][] player_cards = (int[][])operation_response.Parameters[(byte)2];
            int[] ids_gambled_all_cards = (int[])operation_response.Parameters[(byte)3];
            bool[] is_wons = (bool[])operation_response.Parameters[(byte)4];
            RemainCardType[] remain_card_types = (RemainCardType[])operation_response.Parameters[(byte)5];

            // The ids are copied to a list so IndexOf can test whether each player is in it.
            List<int> gambled_all_cards = new List<int>();
            for (int i = 0; i < ids_gambled_all_cards.Length; ++i)
            {
                gambled_all_cards.Add(ids_gambled_all_cards[i]);
            }

            for (int i = 0; i < ListPlayerIds.Count; ++i)
            {
                TlmnPlayerController player = (TlmnPlayerController)getPlayerByIndex(i);
                player.setRankInBoard(is_wons[i]);
                player.setResultRemainCard(remain_card_types[i]);
                if (gambled_all_cards.Count > 0)
                {
                    player.setResultGambleAllCards(gambled_all_cards.IndexOf(player.Id) >= 0);
                }

                // A seat still holding all 13 cards has its flag set again, overriding the one
                // above. It is true only if exactly one id was listed and it is theirs; for
                // example, ids [7, 9] give false even to player 7.
                if (player_cards[i].Length == DEFAULT_NUMBER_CARD)
                {
                    if (ids_gambled_all_cards.Length == 1)
                    {
                        player.setResultGambleAllCards(ids_gambled_all_cards[0] == player.Id);
                    }
                    else
                    {
                        player.setResultGambleAllCards(false);
                    }
                }

                player.RemainCardsArea.SetActive(false);

                if (player.Id == Mine.Id)
                {
                    if (is_wons[i])
                    {
                        SoundController.play(SoundController.Instance.Win);
                    }
                    else
                    {
                        SoundController.play(SoundController.Instance.Lose);
                    }
                }

                // Ruồng
                if (player.Id == Mine.Id || player.EmptyCards)
                {
                    continue;
                }

                int position = this.ListPlayers.IndexOf(player);
                player.onOpenAllCards(player_cards[i], position);
                player.Status = PlayerStatus.FINISHED;
            }

            // Table cards are hidden, not removed from BoardCardItems; the next deal clears that
            // list.
            foreach (CardItemController card in this.BoardCardItems)
            {
                card.gameObject.SetActive(false);
            }

            this.btnSortCards.SetActive(false);
            this.lblCardType.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Places each seat's cards, animated when effect is true and immediate otherwise. Both paths
    /// end by showing the remaining-card counters for everyone except the local player.
    /// </summary>
    IEnumerator doDealCards(bool effect)
    {
        if (effect)
        {
            // The deal is round-robin: card i goes to every seat before card i+1, with 0.07 s
            // between moves. With 4 players that is 52 moves, about 3.6 s.
            for (int i = 0; i < DEFAULT_NUMBER_CARD; ++i)
            {
                int card_index = i;
                for (int j = 0; j < ListPlayerIds.Count; ++j)
                {
                    BasePlayerController player = getPlayerByIndex(j);
                    CardItemController card_item = player.ListCardItems[i];
					card_item.init();
                    Vector3 position = player.CardsArea.transform.position;
                    card_item.setDepth(card_index);

                    if (player.Id == Mine.Id)
                    {
                        // The local hand fans out by CardOnHandOffset per card; for example, card
                        // 3 sits three offsets from the hand position. Other seats stack all their
                        // cards on the hand position.
                        position += GameConfigs.CardOnHandOffset * card_index;
                        card_item.onZoomIn(0.15f);
                        // Every dealt card starts its 0.25 s move at Vector3.zero.
                        card_item.onMoveCard(Vector3.zero, position, 0.25f);
                        card_item.onOpenCard(0.15f, 0.2f);
                        card_item.Opened = false;

                        SoundController.play(SoundController.Instance.DealCard);
                    }
                    else
                    {
                        card_item.onMoveCard(Vector3.zero, position, 0.25f);
                    }

                    yield return new WaitForSeconds(0.07f);
                }
            }

            for (int i = 0; i < ListPlayerIds.Count; ++i)
            {
                TlmnPlayerController player = (TlmnPlayerController)getPlayerByIndex(i);
                if (player.Id != Mine.Id)
                {
                    player.setRemainCards(true);
                }
            }

            // Sort cards button with mine is player
            if (Mine.Status != PlayerStatus.VIEWING)
            {
                btnSortCards.SetActive(true);
            }
        }
        else
        {
            for (int i = 0; i < ListPlayerIds.Count; ++i)
            {
                TlmnPlayerController player = (TlmnPlayerController)getPlayerByIndex(i);
                // Only the RemainCard cards still held are placed. Positions and the local
                // player's 1.2 scale are set directly, with no tweens or waits.
                for (int j = 0; j < player.RemainCard; ++j)
                {
                    CardItemController card_item = player.ListCardItems[j];
                    Vector3 position = player.CardsArea.transform.position;
					card_item.init();
                    card_item.setDepth(j);

                    if (player.Id == Mine.Id)
                    {
                        position += GameConfigs.CardOnHandOffset * j;
                        card_item.gameObject.transform.localScale = new Vector3(1.2f, 1.2f, 1);
                        card_item.gameObject.transform.position = position;
                        card_item.Opened = false;
                    }
                    else
                    {
                        card_item.gameObject.transform.position = position;
                    }
                }
            }

            for (int i = 0; i < ListPlayerIds.Count; ++i)
            {
                TlmnPlayerController player = (TlmnPlayerController)getPlayerByIndex(i);
                if (player.Id != Mine.Id)
                {
                    player.setRemainCards(true);
                }
            }
        }
    }

    /// <summary>
    /// Ignores clicks during dealing and from other seats. onSelectCards is also told whether the
    /// local player currently holds the turn.
    /// </summary>
    private void onPlayerClickCard(int player_id, int card_index)
    {
        if (SubStatus == TlmnStatus.DEAL_CARDS) return;

        TlmnPlayerController player = (TlmnPlayerController)getPlayerById(player_id);
        if (player.Id == Mine.Id)
        {
            player.onSelectCards(card_index, TurnPlayer.Id == Mine.Id);
        }
    }

    /// <summary>
    /// Only re-lays the local player's hand locally; no message is sent.
    /// </summary>
    public void onSortCardClick()
    {
        TlmnPlayerController my_player = (TlmnPlayerController)getPlayerById(Mine.Id);
        my_player.onSortCards(false);
        SoundController.play(SoundController.Instance.SortCard);
    }

    /// <summary>
    /// Sends the selected cards if the rule accepts them against BoardCards; otherwise it returns
    /// silently with the buttons left showing. The hand does not change here: the cards move when
    /// the server's GAMBLE_CARD event reaches onPlayerGambleCards.
    /// </summary>
    public void onGambleCardsClick()
    {
        if (this.TurnPlayer.Id != Mine.Id) return;

        List<CCard> cards = new List<CCard>();
        foreach (CCard card in this.TurnPlayer.ListCards)
        {
            if (card.Selected) cards.Add(card);
        }
        if (!TlmnRule.canGambleCards(this.BoardCards, cards)) return;

        TlmnCardType card_type = TlmnRule.getCardsType(cards);
        List<int> values = new List<int>();
        foreach (CCard card in cards)
        {
            values.Add(card.Value);
        }

        Dictionary<byte, object> data = new Dictionary<byte, object>();
        data[(byte)MessageKey.VALUE_TYPE] = card_type;
        // Key 2 carries the played values; the combination type goes under VALUE_TYPE.
        data[(byte)2] = values.ToArray();
        MessageSender.MTurn(data);

        this.btnGambleCards.gameObject.SetActive(false);
        this.btnSkipTurn.gameObject.SetActive(false);
    }

    /// <summary>
    /// Moves TurnPlayer's play onto the table and makes it the new BoardCards. Any exception is
    /// logged, so a bad payload leaves the board partly updated instead of stopping onTurn.
    /// </summary>
    private void onPlayerGambleCards(int[] card_values = null, bool is_mine=false)
    {
        try
        {
            // Reset old card
            foreach (CardItemController card in BoardCardItems)
            {
                card.Background.color = new Color32(100, 100, 100, 255);
            }
            this.BoardCards.Clear();

            List<CCard> cards_card_player = this.TurnPlayer.ListCards;
            List<CardItemController> card_items_of_player = this.TurnPlayer.ListCardItems;

            int rx = Utils.getRandom(-5, 5);
            int ry = Utils.getRandom(-5, 5);
            // The jitter here is applied around the world origin, in steps of 0.02 per unit of rx
            // and ry.
            Vector3 p = new Vector3(0.02f * rx, 0.02f * ry, 0);
            if (is_mine)
            {
                // For the local player, each played value is matched to the hand card with that
                // Value. Values not found in the hand are skipped, and BoardCards holds the hand's
                // own CCard objects.
                foreach(int value in card_values)
                {
                    CCard card_of_player = cards_card_player.FirstOrDefault(c => c.Value == value);
                    if (card_of_player != null) {
                        this.BoardCards.Add(card_of_player);
                    }
                }
                Utils.Sort(ref this.BoardCards, (card => { return card.Value; }), Utils.Dir.ASCENDING);

                foreach (CCard card in this.BoardCards)
                {
                    CCard card_of_player = cards_card_player.FirstOrDefault(c => c.Value == card.Value);
                    // The item is picked by the card's Index before the card is removed from
                    // ListCards. onSortCards then re-lays what is left.
                    CardItemController card_c = card_items_of_player[card_of_player.Index];
                    Vector3 position = card_c.gameObject.transform.position;
                    card_c.onMoveCard(position, p, 0.25f);
                    p += GameConfigs.CardOnBoardOffset;
                    card_c.onZoomOut(0.25f);
                    card_c.Opened = true;
                    card_c.setDepth(this.BoardCardDepth++);
                    this.BoardCardItems.Add(card_c);
                    cards_card_player.Remove(card_of_player);
                }

                this.TurnPlayer.onSortCards(false);
            }
            else
            {
                // For other players the cards are rebuilt from their values. Items are taken in
                // order from CardsUsedCount; for example, with CardsUsedCount 3, a 2-card play
                // uses items 3 and 4 and leaves the count at 5.
                for (int j = 0; j < card_values.Length; ++j)
                {
                    CCard new_card = new CCard(this.GameId, card_values[j], j);
                    this.BoardCards.Add(new_card);
                }
                Utils.Sort(ref this.BoardCards, (card => { return card.Value; }), Utils.Dir.ASCENDING);

                foreach (CCard card in this.BoardCards)
                {
                    CardItemController card_c = card_items_of_player[TurnPlayer.CardsUsedCount++];
                    card_c.show(card.SpriteName);
                    Vector3 position = card_c.gameObject.transform.position;
                    card_c.onMoveCard(position, p, 0.25f);
                    p += GameConfigs.CardOnBoardOffset;
                    card_c.setDepth(this.BoardCardDepth++);
                    this.BoardCardItems.Add(card_c);
                }

                // For example, 10 left less 2 played = 8 cards left on the counter.
                this.TurnPlayer.RemainCard -= card_values.Length;
                this.TurnPlayer.setRemainCards(true);
            }
            SoundController.play(SoundController.Instance.DealCard);
        }
        catch (Exception ex)
        {
            Debug.LogError("onPlayerGambleCards: " + ex.ToString());
        }
    }

    /// <summary>
    /// Sends a turn message whose VALUE_TYPE is NONE and that has no values. There is no turn check
    /// here, since the button is shown only on the local player's turn.
    /// </summary>
    public void onSkipTurnClick()
    {
        Dictionary<byte, object> data = new Dictionary<byte, object>();
        data[(byte)MessageKey.VALUE_TYPE] = TlmnCardType.NONE;
        MessageSender.MTurn(data);

        TlmnPlayerController my_player = (TlmnPlayerController)getPlayerById(Mine.Id);
        // The hand is re-laid after skipping, as it is after playing.
        my_player.onSortCards(false);

        this.btnGambleCards.gameObject.SetActive(false);
        this.btnSkipTurn.gameObject.SetActive(false);
    }

	private void doShowCardType(TlmnCardType card_type) {
		// The label appears only for these three combination types; any other play leaves it
		// unchanged.
		if (card_type != TlmnCardType.FOUR_OF_KIND 
		    && card_type != TlmnCardType.FOUR_STRAIGHT_PAIR 
		    && card_type != TlmnCardType.THREE_STRAIGHT_PAIR)
		{
			return;
		}

		this.lblCardType.text = GameConfigs.TlmnCardTypeNames[card_type];
		this.lblCardType.gameObject.SetActive(true);
		TweenAlpha tweenAlpha = this.lblCardType.gameObject.GetComponent<TweenAlpha>();
		// Both tweens are reset before playing, so a second special play restarts the fade and
		// move from the beginning. The label must carry TweenAlpha and TweenPosition components.
		tweenAlpha.ResetToBeginning();
		tweenAlpha.PlayForward();
		TweenPosition tweenPosition = this.lblCardType.gameObject.GetComponent<TweenPosition>();
		tweenPosition.ResetToBeginning();
		tweenPosition.PlayForward();
	}

    /// <summary>
    /// Keys 1 to 4 are per-seat arrays of ranks, final balances, result amounts and chips. It shows
    /// who pays whom, applies balances, then waits before returning a non-viewer to the waiting
    /// state.
    /// </summary>
    public IEnumerator onEndGame(OperationResponse operation_response)
    {
        int[] rank_in_boards = (int[])operation_response.Parameters[(byte)1];
        long[] balances = (long[])operation_response.Parameters[(byte)2];
        long[] result_balances = (long[])operation_response.Parameters[(byte)3];
        long[] chips = (long[])operation_response.Parameters[(byte)4];

        bool gamble_all_cards = false;
        for (int i = 0; i < rank_in_boards.Length; ++i)
        {
            // A rank of 100 marks a game won by playing out all cards. It switches payouts to the
            // everyone-pays-the-winner path.
            if (rank_in_boards[i] == 100)
            {
                gamble_all_cards = true;
                break;
            }
        }

        int wait_time = 0;
        // A 4-seat game pays in pairs, and ranks 0 to 1 must both be present. For example, ranks
        // [2, 0, 3, 1] make seat 0 pay seat 3 and seat 2 pay seat 1.
        if (rank_in_boards.Length == 4 && !gamble_all_cards)
        {
            BasePlayerController max_player0 = null;
            BasePlayerController max_player1 = null;
            for (int i = 0; i < rank_in_boards.Length; ++i)
            {
                BasePlayerController player = getPlayerByIndex(i);
                player.RankInBoard = rank_in_boards[i];
                if (rank_in_boards[i] == 0)
                {
                    max_player0 = player;
                }
                else if (rank_in_boards[i] == 1)
                {
                    max_player1 = player;
                }
            }

            wait_time = 5;
            for (int i = 0; i < rank_in_boards.Length; ++i)
            {
                TlmnPlayerController player = (TlmnPlayerController)getPlayerByIndex(i);
                player.setResult(rank_in_boards[i], result_balances[i]);

                if (player.RankInBoard == 2)
                {
                    player.MoneyEffect.onPay(max_player1.gameObject.transform.position);
                }
                else if (player.RankInBoard == 3)
                {
                    player.MoneyEffect.onPay(max_player0.gameObject.transform.position);
                }
            }
        }
        else
        {
            // Every other seat pays the rank-0 seat. If no seat has rank 0, no results are shown
            // and wait_time stays 0.
            BasePlayerController max_player = null;
            for (int i = 0; i < rank_in_boards.Length; ++i)
            {
                if (rank_in_boards[i] == 0)
                {
                    max_player = getPlayerByIndex(i);
                    max_player.setResult(rank_in_boards[i], result_balances[i]);
                    break;
                }
            }

            if (max_player != null)
            {
                wait_time = 5;
                for (int i = 0; i < rank_in_boards.Length; ++i)
                {
                    TlmnPlayerController player = (TlmnPlayerController)getPlayerByIndex(i);
                    if (player.Id == max_player.Id) continue;
                    player.MoneyEffect.onPay(max_player.gameObject.transform.position);
                    player.setResult(rank_in_boards[i], result_balances[i]);
                }
            }
        }

        ListCardsArea.SetActive(false);
        // Viewing is read before the wait. Balances are applied immediately, and onWait runs after
        // 5 s, or at once if no results were shown.
        bool viewing = Mine.Status == PlayerStatus.VIEWING;
        setPlayerBalances(balances, chips);
        yield return new WaitForSeconds(wait_time);
        if (!viewing)
        {
            onWait();
        }
    }
}
