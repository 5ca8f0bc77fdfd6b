/*
 * Builds the object tree the game code expects and acts as the game server's side of the
 * connection. Server hands an OperationResponse straight to the listener on GameController.Peer,
 * with no network between them. ServerTurn and ServerMiniGame pack the TURN and MINI_GAME
 * parameter layouts, and Sent exposes the requests the peer recorded. Click reaches a button or
 * card the way a tap does, by sending OnClick to its object. Templates for cards and rows are made
 * outside Root, so Program's walk of the screen never reads them.
 */
using System.Collections.Generic;
using ExitGames.Client.Photon;
using UnityEngine;

/// <summary>
/// The scene that Unity would load, built as the scene would hold it: every object inactive while
/// its fields are set, then activated, so Awake and OnEnable run as they would in Unity. The
/// example and the tests build the same scene. Sign-in is not part of this code: the scene sets
/// Mine.Id as it would.
/// </summary>
public class Scene
{
    /// <summary>
    /// Seating compares each player id with Mine.Id, which the constructor sets to this value.
    /// </summary>
    public const int MyId = 7;
    /// <summary>
    /// Stored in TaiXiu.Code and sent under key 102 by ServerMiniGame, so each answer names this
    /// board.
    /// </summary>
    public const int TaiXiuCode = 5;

    /// <summary>
    /// Everything Program reads as the screen hangs under this object.
    /// </summary>
    public readonly GameObject Root = new GameObject("Scene");
    public readonly GameObject Loading;
    public readonly TlmnBoardController Board;
    public readonly List<TlmnPlayerController> Seats = new List<TlmnPlayerController>();
    public readonly TaiXiuBoardController TaiXiu;
    public readonly TaiXiuManager TaiXiuManager;
    public readonly UIInput InputTai;
    public readonly UIInput InputXiu;
    public readonly PhiensManager Phiens;
    public readonly History100Phien History100;
    public readonly ChiTietPhien ChiTietPhien;
    public readonly HistoryPlayerTX HistoryPlayerTX;
    public readonly UIButton BtnHistory;
    public readonly UIButton BtnCloseHistory;

    public Scene(bool tournament = false)
    {
        // Set before any board message arrives, because seating places the id equal to Mine.Id at
        // seat 0.
        Mine.Id = MyId;
        // Components added beneath an inactive Root do not run Awake until Root is activated at
        // the end.
        Root.SetActive(false);

        GameController game_controller = Add<GameController>("GameController", Root);
        Loading = Make("Loading", game_controller.gameObject, active: false);
        game_controller.Loading = Loading;

        SoundController sound = Add<SoundController>("Sound", Root);
        // Program reads lastClip from this AudioSource to print which sound played.
        sound.gameObject.AddComponent<AudioSource>();
        // Blank placeholder clips: no sound ships.
        sound.ClickCard = new AudioClip { name = "ClickCard" };
        sound.Win = new AudioClip { name = "Win" };
        sound.Lose = new AudioClip { name = "Lose" };
        sound.DealCard = new AudioClip { name = "DealCard" };
        sound.SortCard = new AudioClip { name = "SortCard" };

        // Tien Len table
        GameObject table = Make("Tlmn", Root);
        // With tournament set, the table gets a TlmnBoardTournament in place of the plain board;
        // Board holds either one.
        Board = tournament ? table.AddComponent<TlmnBoardTournament>() : table.AddComponent<TlmnBoardController>();
        Board.ListCardsArea = Make("Cards", table);
        // These lists are filled per seat in the loop below, and index i in each of them belongs
        // to seat i.
        Board.ListPlayers = new List<BasePlayerController>();
        Board.ListRemainCardsArea = new List<GameObject>();
        Board.ListLabelRemainCards = new List<UILabel>();
        Board.BoardCards = new List<CCard>();
        // Seat 0, the local player, sits below the centre, then come right, top and left.
        Vector3[] seat_positions = { new Vector3(0, -2, 0), new Vector3(3, 0, 0), new Vector3(0, 2, 0), new Vector3(-3, 0, 0) };
        // seat_positions has four entries, so this loop needs Game.MaxPlayerInBoard to be at most
        // four.
        for (int i = 0; i < Game.MaxPlayerInBoard; i++)
        {
            Seats.Add(MakeSeat("Seat" + i, table, seat_positions[i]));
            Board.ListPlayers.Add(Seats[i]);
            // Each seat's remaining-cards area starts hidden, at the seat's own position.
            GameObject remain = Make("Remain" + i, table, seat_positions[i], active: false);
            Board.ListRemainCardsArea.Add(remain);
            Board.ListLabelRemainCards.Add(Add<UILabel>("Count", remain));
        }
        // btnSortCards is a GameObject field, so Program fetches its UIButton in order to click
        // it.
        Board.btnSortCards = MakeButton("BtnSort", table, Board.onSortCardClick).gameObject;
        Board.btnGambleCards = MakeButton("BtnPlay", table, Board.onGambleCardsClick);
        Board.btnSkipTurn = MakeButton("BtnSkip", table, Board.onSkipTurnClick);
        Board.lblCardType = Add<UILabel>("CardType", table);
        // The card-type label fades in from alpha 0 and moves toward (0, 1, 0).
        TweenAlpha fade_in = Board.lblCardType.gameObject.AddComponent<TweenAlpha>();
        fade_in.from = 0;
        Board.lblCardType.gameObject.AddComponent<TweenPosition>().to = new Vector3(0, 1, 0);

        // A card template outside Root: CardItemController draws through the UISprite on the same
        // object, and the template is stored in ResourceControllers.prefabCardItem.
        GameObject card = new GameObject("Card");
        card.AddComponent<CardItemController>().Background = card.AddComponent<UISprite>();
        ResourceControllers.prefabCardItem = card;

        // Tai Xiu panel
        GameObject tai_xiu = Make("TaiXiu", Root);
        TaiXiu = tai_xiu.AddComponent<TaiXiuBoardController>();
        TaiXiu.Code = TaiXiuCode;
        TaiXiuManager = tai_xiu.AddComponent<TaiXiuManager>();
        TaiXiuManager.TaiXiuBoardController = TaiXiu;
        // The bet inputs, highlights, the 100-round history and the result strip all sit under
        // Center.
        TaiXiuManager.objCenter = Make("Center", tai_xiu);
        TaiXiuManager.highlightTai = Make("HighlightTai", TaiXiuManager.objCenter, active: false);
        TaiXiuManager.highlightXiu = Make("HighlightXiu", TaiXiuManager.objCenter, active: false);
        InputTai = Add<UIInput>("ValueBetTai", TaiXiuManager.objCenter);
        InputXiu = Add<UIInput>("ValueBetXiu", TaiXiuManager.objCenter);
        // Each input gets its own InputController, wired to both inputs and to the same board and
        // manager.
        foreach (UIInput input in new[] { InputTai, InputXiu })
        {
            input.value = "0";
            InputController input_controller = input.gameObject.AddComponent<InputController>();
            input_controller.inputBetTai = InputTai;
            input_controller.inputBetXiu = InputXiu;
            input_controller.TaiXiuBoardController = TaiXiu;
            input_controller.TaiXiuManager = TaiXiuManager;
        }

        History100 = Add<History100Phien>("History100", TaiXiuManager.objCenter);
        History100.lb_count_tai = Add<UILabel>("CountTai", History100.gameObject);
        History100.lb_count_xiu = Add<UILabel>("CountXiu", History100.gameObject);
        // One hundred inactive slots, each with a sprite, fill listHistory100Phien in order;
        // Program groups their matching changes into one line.
        for (int i = 0; i < 100; i++)
        {
            GameObject slot = Make("Slot" + i, History100.gameObject, active: false);
            slot.AddComponent<UISprite>();
            History100.listHistory100Phien.Add(slot);
        }

        Phiens = Add<PhiensManager>("Phiens", TaiXiuManager.objCenter);
        Phiens.Grid = Add<UIGrid>("Grid", Phiens.gameObject);
        // Result items in the grid are laid out 41 units apart.
        Phiens.Grid.cellWidth = 41;
        Phiens.TaiXiuBoardController = TaiXiu;
        Phiens.TaiXiuManager = TaiXiuManager;
        // ResultItem is a template outside Root; its TweenScale targets 1.2 by 1.2.
        Phiens.Item = new GameObject("ResultItem");
        Phiens.Item.AddComponent<UISprite>();
        Phiens.Item.AddComponent<TweenScale>().to = new Vector3(1.2f, 1.2f, 1);
        Phiens.Item.AddComponent<itemResultPhien>();
        TaiXiu.PhiensManager = Phiens;

        ChiTietPhien = Add<ChiTietPhien>("ChiTietPhien", tai_xiu);
        // The detail panel starts hidden and shows only once code activates it.
        ChiTietPhien.gameObject.SetActive(false);
        GameObject detail = ChiTietPhien.gameObject;
        ChiTietPhien.phienid = Add<UILabel>("PhienId", detail);
        ChiTietPhien.ngay = Add<UILabel>("Ngay", detail);
        ChiTietPhien.tongxucxac = Add<UILabel>("TongXucXac", detail);
        ChiTietPhien.tongDatTai = Add<UILabel>("TongDatTai", detail);
        ChiTietPhien.tongHoanTai = Add<UILabel>("TongHoanTai", detail);
        ChiTietPhien.tongDatxui = Add<UILabel>("TongDatXiu", detail);
        ChiTietPhien.tongHoanXiu = Add<UILabel>("TongHoanXiu", detail);
        ChiTietPhien.xucxac1 = Add<UISprite>("XucXac1", detail);
        ChiTietPhien.xucxac2 = Add<UISprite>("XucXac2", detail);
        ChiTietPhien.xucxac3 = Add<UISprite>("XucXac3", detail);
        ChiTietPhien.type_money = Add<UISprite>("TypeMoney", detail);
        ChiTietPhien.subViewTai = Make("ViewTai", detail);
        ChiTietPhien.subViewXiu = Make("ViewXiu", detail);
        ChiTietPhien.scrollBarTai = Add<UIScrollBar>("ScrollTai", detail);
        ChiTietPhien.scrollBarXiu = Add<UIScrollBar>("ScrollXiu", detail);
        // Moving either scroll bar runs loadAddTai or loadAddXiu; Program uses the Tai bar to page
        // through Tai bets.
        EventDelegate.Set(ChiTietPhien.scrollBarTai.onChange, ChiTietPhien.loadAddTai);
        EventDelegate.Set(ChiTietPhien.scrollBarXiu.onChange, ChiTietPhien.loadAddXiu);
        // These three buttons get a null callback, so MakeButton sets no onClick for them here.
        ChiTietPhien.btClose = MakeButton("BtClose", detail, null);
        ChiTietPhien.btNext = MakeButton("BtNext", detail, null);
        ChiTietPhien.btBack = MakeButton("BtBack", detail, null);
        ChiTietPhien.TabZen = MakeButton("TabZen", detail, ChiTietPhien.TabZenClick);
        ChiTietPhien.TabGold = MakeButton("TabGold", detail, ChiTietPhien.TabGoldClick);
        // Row templates outside Root, one for each side, each with the four labels a bet row
        // fills.
        ChiTietPhien.itemTai = MakeDetailRow("RowTai");
        ChiTietPhien.itemXiu = MakeDetailRow("RowXiu");
        ChiTietPhien.TaiXiuBoardController = TaiXiu;
        ChiTietPhien.TaiXiuManager = TaiXiuManager;
        ChiTietPhien.PhiensManager = Phiens;
        TaiXiu.ChiTietPhien = ChiTietPhien;

        HistoryPlayerTX = Add<HistoryPlayerTX>("HistoryPlayer", tai_xiu);
        // The player's history panel also starts hidden; BtnHistory below calls its show.
        HistoryPlayerTX.gameObject.SetActive(false);
        HistoryPlayerTX.TabZen = MakeButton("TabZen", HistoryPlayerTX.gameObject, HistoryPlayerTX.TabZenClick);
        HistoryPlayerTX.TabGold = MakeButton("TabGold", HistoryPlayerTX.gameObject, HistoryPlayerTX.TabGoldClick);
        BtnCloseHistory = MakeButton("BtClose", HistoryPlayerTX.gameObject, HistoryPlayerTX.onCloseHistory);
        HistoryPlayerTX.scrollviewHistory = Make("Rows", HistoryPlayerTX.gameObject);
        HistoryPlayerTX.listItemHistory = new List<itemHistoryPlayer>();
        HistoryPlayerTX.itemHistory = MakeHistoryRow();
        HistoryPlayerTX.TaiXiuBoardController = TaiXiu;
        TaiXiu.HistoryPlayerTX = HistoryPlayerTX;
        BtnHistory = MakeButton("BtnHistory", tai_xiu, HistoryPlayerTX.show);

        // Activating Root runs Awake and OnEnable across the tree. The board's OnEnable makes it
        // GameController.CurrentBoard, the board that the server's responses reach.
        Root.SetActive(true);
    }

    public List<OperationRequest> Sent
    {
        get { return GameController.Peer.SentOperations; }
    }

    /// <summary>
    /// Plays the game server's part: hands a response to the listener through the peer.
    /// </summary>
    public void Server(OperationCode code, Dictionary<byte, object> parameters)
    {
        // The response goes to the listener within this call, so its handlers have run by the time
        // Server returns.
        GameController.Peer.Listener.OnOperationResponse(new OperationResponse { OperationCode = (byte)code, Parameters = parameters });
    }

    /// <summary>
    /// A TURN message of the given type, with each event's numbered keys and their values.
    /// </summary>
    public void ServerTurn(TlmnStatus type, params object[] keys_and_values)
    {
        // VALUE_TYPE carries the message type, and each following pair is a key and then its
        // value; ServerTurn(SKIP_TURN) sends the type alone.
        var parameters = new Dictionary<byte, object> { { (byte)MessageKey.VALUE_TYPE, (int)type } };
        for (int i = 0; i < keys_and_values.Length; i += 2)
        {
            // The key arrives boxed as an int, which must be unboxed as int before narrowing,
            // since unboxing it straight to byte throws InvalidCastException. An odd count leaves
            // the last key without a value, and i + 1 runs past the end.
            parameters[(byte)(int)keys_and_values[i]] = keys_and_values[i + 1];
        }
        Server(OperationCode.TURN, parameters);
    }

    /// <summary>
    /// A Tai Xiu answer of the given kind (key 103) for this scene's board.
    /// </summary>
    public void ServerMiniGame(int kind, object data, object extra = null)
    {
        // Key 102 names the board, 103 the kind of answer and 1 the data; key 2 is added only when
        // extra is given.
        var parameters = new Dictionary<byte, object> { { 102, TaiXiuCode }, { 103, kind }, { 1, data } };
        if (extra != null) parameters[2] = extra;
        Server(OperationCode.MINI_GAME, parameters);
    }

    public static void Click(Component target)
    {
        // SendMessage reaches every OnClick on the object's components, such as
        // CardItemController's.
        target.gameObject.SendMessage("OnClick");
    }

    private static TlmnPlayerController MakeSeat(string name, GameObject table, Vector3 position)
    {
        // Builds one seat with every child its player controller uses; the one-card icon, skip
        // icon, timer, end-game effect, coin and result all start hidden.
        GameObject seat_object = Make(name, table, position);
        TlmnPlayerController seat = seat_object.AddComponent<TlmnPlayerController>();
        // The one-card icon's label comes first among the seat's labels.
        seat.iconOneCard = Make("OneCard", seat_object, active: false);
        Add<UILabel>("Count", seat.iconOneCard);
        seat.CardsArea = Make("CardsArea", seat_object);
        // The second card area sits 0.5 above the first.
        seat.CardsArea2 = Make("CardsArea2", seat_object, new Vector3(0, 0.5f, 0));
        seat.iconSkipTurn = Make("SkipIcon", seat_object, active: false);
        seat.lblTimer = Add<UILabel>("Timer", seat_object);
        // The timer stays hidden until startTimer sets its seconds and shows it.
        seat.lblTimer.gameObject.SetActive(false);
        seat.EndGameEffect = Make("EndGame", seat_object, active: false);
        Add<UILabel>("Text", seat.EndGameEffect);
        // The end-game text scales up from zero.
        seat.EndGameEffect.AddComponent<TweenScale>().from = Vector3.zero;
        seat.MoneyEffect = Add<MoneyEffect>("Money", seat_object);
        seat.MoneyEffect.Coin = Make("Coin", seat.MoneyEffect.gameObject, active: false);
        seat.lblBalance = Add<UILabel>("Balance", seat_object);
        seat.lblResult = Add<UILabel>("Result", seat_object);
        seat.lblResult.gameObject.SetActive(false);
        return seat;
    }

    private static GameObject MakeDetailRow(string name)
    {
        // A bet row template with time, user name, refund and bet labels.
        GameObject row = new GameObject(name);
        row.AddComponent<UISprite>();
        ItemChiTietPhien item = row.AddComponent<ItemChiTietPhien>();
        item.time = Add<UILabel>("Time", row);
        item.userName = Add<UILabel>("UserName", row);
        item.hoanTien = Add<UILabel>("HoanTien", row);
        item.datTien = Add<UILabel>("DatTien", row);
        return row;
    }

    private static GameObject MakeHistoryRow()
    {
        // A player-history row template with a background, then labels for round, time, side, bet,
        // refund and win.
        GameObject row = new GameObject("HistoryRow");
        itemHistoryPlayer item = row.AddComponent<itemHistoryPlayer>();
        item.bg = Add<UISprite>("Bg", row);
        item.phien = Add<UILabel>("Phien", row);
        item.time = Add<UILabel>("Time", row);
        item.cua = Add<UILabel>("Cua", row);
        item.datCuoc = Add<UILabel>("DatCuoc", row);
        item.hoanTien = Add<UILabel>("HoanTien", row);
        item.thang = Add<UILabel>("Thang", row);
        return row;
    }

    private static GameObject Make(string name, GameObject parent, Vector3 position = default(Vector3), bool active = true)
    {
        // The active flag is set before parenting, but under an inactive parent the object stays
        // inactive in the hierarchy. The position is local to the parent and defaults to zero.
        GameObject game_object = new GameObject(name);
        game_object.SetActive(active);
        game_object.transform.parent = parent.transform;
        game_object.transform.localPosition = position;
        return game_object;
    }

    private static T Add<T>(string name, GameObject parent) where T : Component
    {
        // Each component gets its own child object named after it, active, at the parent's origin.
        return Make(name, parent).AddComponent<T>();
    }

    private static UIButton MakeButton(string name, GameObject parent, EventDelegate.Callback on_click)
    {
        UIButton button = Add<UIButton>(name, parent);
        // A null callback leaves onClick untouched.
        if (on_click != null) EventDelegate.Set(button.onClick, on_click);
        return button;
    }
}
