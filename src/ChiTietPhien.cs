/*
 * Shows the details of one round: its id, date, three dice faces and their total, money type, the
 * TAI and XIU totals, and a scrolling list of bets for each side. show or a tab click sends a
 * CHI_TIET_PHIEN request through MiniGameManager and sets isLoad; loadData takes the reply, fills
 * the labels, appends rows, then clears isLoad. Bet lists are paged: when a scroll bar reaches its
 * end, the view asks for more rows of that side and sends the number of rows it already holds as
 * the offset. Next and back move curentIndex through PhiensManager.listResultPhien and reload that
 * round from the start.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChiTietPhien : MonoBehaviour
{
    public UILabel phienid;

    public UILabel ngay;

    public UILabel tongxucxac;

    public UILabel tongHoanTai;

    public UILabel tongDatTai;

    public UILabel tongDatxui;

    public UILabel tongHoanXiu;

    public UISprite xucxac1;

    public UISprite xucxac2;

    public UISprite xucxac3;

    public UISprite type_money;

    public GameObject subViewTai;

    public GameObject subViewXiu;

    public UIButton btClose;

    public UIButton btNext;

    public UIButton btBack;

    public BetType bet_type = BetType.NONE;

    public TypeMoney type_money_phien = TypeMoney.Zen;

    public GameObject itemTai;

    public GameObject itemXiu;

    public UIScrollBar scrollBarTai;

    public UIScrollBar scrollBarXiu;

    /// <summary>
    /// Total bet counts reported by the server. loadAddTai and loadAddXiu ask for more rows only
    /// while these exceed the rows held.
    /// </summary>
    public int numBetTai;

    public int numBetXiu;

    /// <summary>
    /// True from a request until loadData handles the reply, so scrolling to the end cannot send a
    /// second page request in the meantime.
    /// </summary>
    public bool isLoad = false;

    public TaiXiuBoardController TaiXiuBoardController;

    public TaiXiuManager TaiXiuManager;

    public PhiensManager PhiensManager;
    
    /// <summary>
    /// Sprite names for die faces 1 to 6. loadData reads entry value - 1, so it expects every die
    /// value to be 1 to 6.
    /// </summary>
    private string[] listSprMatXucXac = new string[]
    {
        "m1-1",
        "m2-1",
        "m3-1",
        "m4-1",
        "m5-1",
        "m6-1"
    };

    /// <summary>
    /// Never assigned here, so it stays 0 and rows are spaced by hightItem alone.
    /// </summary>
    private int itemSpacingBottom;

    /// <summary>
    /// Pooled row objects. Entry i always displays row i of the matching data list, and a reset
    /// hides entries rather than destroying them.
    /// </summary>
    private List<GameObject> listItemTai = new List<GameObject>();

    private List<GameObject> listItemXiu = new List<GameObject>();

    public long valueTongHoanTai = 0;

    public long valueTongDatTai = 0;

    public long valueTongDatxui = 0;

    public long valueTongHoanXiu = 0;

    /// <summary>
    /// The range [start, end) of rows added by the latest loadData, so only those rows are built.
    /// </summary>
    private int indexStartLoadTai = 0;

    private int indexEndLoadTai = 0;

    private int indexStartLoadXiu = 0;

    private int indexEndLoadXiu = 0;

    /// <summary>
    /// Position of the shown round in PhiensManager.listResultPhien. Next and back move it.
    /// </summary>
    public int curentIndex = 0;

    public UIButton TabZen;

    public UIButton TabGold;

    private int numItemLoaded = 20;

    private int hightItem = 55;

    private int itemSpacingTopStart = 86;

    /// <summary>
    /// Raw bet rows received so far, each an object[] read by LoadDataToItem. Count also serves as
    /// the paging offset sent to the server.
    /// </summary>
    public List<object> listTai = new List<object>();

    public List<object> listXiu = new List<object>();

    public long valuePhienId { get; set; }

    public int valuexucxac1
    {
        get;
        set;
    }

    public int valuexucxac2 
    {
        get;
        set;
    }

    public int valuexucxac3 
    {
        get;
        set;
    }

    /// <summary>
    /// Key 3 is the paging offset: 0 for a fresh load, or the number of rows already held for the
    /// side being extended. For example, with 20 TAI rows loaded the request carries offset 20 and
    /// key 4 = TAI. loadData closes the loading indicator opened here.
    /// </summary>
    public void onHistoryButtonClick(TypeMoney type, BetType bet_type = BetType.NONE)
    {
        phienid.text = valuePhienId.ToString();
        Dictionary<byte, object> parameters = new Dictionary<byte, object>();
        parameters[102] = TaiXiuBoardController.Code;
        parameters[103] = TaiXiuBoardController.CHI_TIET_PHIEN;
        parameters[1] = type;
        parameters[2] = curentIndex;
        parameters[4] = bet_type;
        if (bet_type == BetType.NONE)
        {
            parameters[3] = 0L;
        }
        else if (bet_type == BetType.TAI)
        {
            parameters[3] = (long) listTai.Count;
        }
        else
        {
            parameters[3] = (long) listXiu.Count;
        }

        MiniGameManager.SendMessage(parameters);
        isLoad = true;
        GameController.onLoading(true);
    }

    /// <summary>
    /// Disables the chosen tab's button and enables the other one, then reloads the round for that
    /// money type from the start.
    /// </summary>
    private void onTabHeaderClick(int index)
    {
        if (index == 0)
        {
            TabZen.isEnabled = false;
            TabGold.isEnabled = true;
            onHistoryButtonClick(TypeMoney.Zen);
        }
        else
        {
            TabZen.isEnabled = true;
            TabGold.isEnabled = false;
            onHistoryButtonClick(TypeMoney.Gold);
        }
    }
    /// <summary>
    /// Opens on the tab that matches the board's current money type. For any other type no request
    /// is sent.
    /// </summary>
    public void show()
    {
        gameObject.SetActive(true);
        if (TaiXiuBoardController.curentTypeMoney == TypeMoney.Zen)
        {
            onTabHeaderClick(0);
        }
        else if (TaiXiuBoardController.curentTypeMoney == TypeMoney.Gold)
        {
            onTabHeaderClick(1);
        }
    }
    public void TabZenClick()
    {
        onTabHeaderClick(0);
    }

    public void TabGoldClick()
    {
        onTabHeaderClick(1);
    }

    /// <summary>
    /// Clears paging state and replaces the data lists but keeps the pooled rows. They are hidden
    /// so the next load can reuse them by index.
    /// </summary>
    public void ResetChiTietPhien()
    {

        indexStartLoadTai = 0;
        indexEndLoadTai = 0;
        indexStartLoadXiu = 0;
        indexEndLoadXiu = 0;
        bet_type = BetType.NONE;
        listTai = new List<object>();
        listXiu = new List<object>();
        scrollBarTai.Set(0f);
        scrollBarXiu.Set(0f);
        foreach (var item in listItemTai)
        {
            item.SetActive(false);
        }
        foreach (var item in listItemXiu)
        {
            item.SetActive(false);
        }
    }
    
    /// <summary>
    /// EventDelegate.Set replaces earlier handlers, so enabling the view again does not stack
    /// clicks. For TAI_XIU_NEW, btNext runs onClickBtBack and btBack runs onClickBtNext; for other
    /// codes each button runs its namesake.
    /// </summary>
    void OnEnable()
    {
        EventDelegate.Set(btClose.onClick, ()=>
        {
            onClickClose();
        });
        
        if (TaiXiuBoardController.GameCode == GameCode.TAI_XIU_NEW)
        {
            EventDelegate.Set(btNext.onClick, ()=>
            {
                onClickBtBack();
            });
            
            EventDelegate.Set(btBack.onClick, ()=>
            {
                onClickBtNext();
            });
        }
        else
        {
            EventDelegate.Set(btNext.onClick, ()=>
            {
                onClickBtNext();
            });
            
            EventDelegate.Set(btBack.onClick, ()=>
            {
                onClickBtBack();
            });
        }
    }
    
    /// <summary>
    /// A reply with bet type NONE starts a fresh round and resets everything first. A TAI or XIU
    /// reply is a further page and is appended to the matching list.
    /// </summary>
    public void loadData( object[] data, int curentIndex) {
        BetType bet_type = (BetType)(int) data [14];
        if (bet_type == BetType.NONE) {
            ResetChiTietPhien ();
        }
        if (data != null) {
            
            valuePhienId = (long) data [0];
            phienid.text = valuePhienId.ToString ();
            ngay.text = (string) data [4];

            valuexucxac1 = (int) data [1];
            valuexucxac2 = (int) data [2];
            valuexucxac3 = (int) data [3];

            xucxac1.spriteName = listSprMatXucXac [valuexucxac1 - 1];
            xucxac2.spriteName = listSprMatXucXac [valuexucxac2 - 1];
            xucxac3.spriteName = listSprMatXucXac [valuexucxac3 - 1];

            tongxucxac.text = (valuexucxac1 + valuexucxac2 + valuexucxac3).ToString ();

            valueTongHoanTai = (long) data [8];
            valueTongHoanXiu = (long) data [9];
            valueTongDatTai = (long) data [6];
            valueTongDatxui = (long) data [7];
            numBetTai = (int)data [12];
            numBetXiu = (int)data [13];
            // The bet label shows the dat amount plus the hoan amount, while the hoan label shows
            // the hoan amount alone. For example, 500 and 100 display as 600 and 100.
            tongDatTai.text = AppUtils.FormatMoney (valueTongDatTai + valueTongHoanTai, true);
            tongDatxui.text = AppUtils.FormatMoney (valueTongDatxui + valueTongHoanXiu, true);
            tongHoanTai.text = AppUtils.FormatMoney (valueTongHoanTai, true);
            tongHoanXiu.text = AppUtils.FormatMoney (valueTongHoanXiu, true);
            object[] itemTai = (object[])data [10];
            object[] itemXiu = (object[])data [11];
            // Counts taken before and after appending mark the new rows. With 20 held and 10
            // received, rows 20 to 29 are built.
            indexStartLoadTai = listTai.Count;
            indexStartLoadXiu = listXiu.Count;
            if (itemTai.Length > 0) {
                foreach (var item in itemTai) {
                    listTai.Add (item);
                }
            }
            if (itemXiu.Length > 0) {
                foreach (var item in itemXiu) {
                    listXiu.Add (item);
                }
            }
			
            indexEndLoadTai = listTai.Count;
            indexEndLoadXiu = listXiu.Count;

            // Kept in type_money_phien so that page requests and next/back use the same money
            // type.
            TypeMoney type = (TypeMoney)(int) data [5];
            type_money_phien = type;
            if (type == TypeMoney.Zen) {
                type_money.spriteName = "zen1";
            } else if (type == TypeMoney.Gold) {
                type_money.spriteName = "gold";
            } else {
                type_money.spriteName = string.Empty;
            }
			
            if (indexStartLoadTai < indexEndLoadTai) {
                CreateListItemToLoad (indexStartLoadTai, indexEndLoadTai, subViewTai, this.itemTai, listTai, listItemTai);
            }
            if (indexStartLoadXiu < indexEndLoadXiu) {
                CreateListItemToLoad (indexStartLoadXiu, indexEndLoadXiu, subViewXiu, this.itemXiu, listXiu, listItemXiu);
            }
            isLoad = false;
            GameController.onLoadComplete();
        }
    }

    /// <summary>
    /// Asks for the next TAI page only when the bar is at its end (value 1), no request is pending
    /// and the server total exceeds the rows held.
    /// </summary>
    public void loadAddTai() {
        if (scrollBarTai.value == 1 && !isLoad) {
            if (numBetTai > listTai.Count) {
                onHistoryButtonClick(type_money_phien, BetType.TAI);
            }
        }
    }

    /// <summary>
    /// Follows the same rule as loadAddTai, applied to the XIU list and scroll bar.
    /// </summary>
    public void loadAddXiu() {
        if (scrollBarXiu.value == 1 && !isLoad) {
            if (numBetXiu > listXiu.Count) {
                onHistoryButtonClick(type_money_phien, BetType.XIU);
            } 
        }
    }

    public void onClickClose() {
        TaiXiuManager.objCenter.transform.localPosition = Vector3.zero;
        ResetChiTietPhien ();
        gameObject.SetActive (false);
    }

    public void onClickBtNext() {
        // Wraps around at the end: with 5 rounds, index 4 goes to (4 + 1 + 5) % 5 = 0.
        curentIndex = (curentIndex + 1 + PhiensManager.listResultPhien.Count) % PhiensManager.listResultPhien.Count;
        if (curentIndex < PhiensManager.listResultPhien.Count) {
            ResetChiTietPhien ();
            bet_type = BetType.NONE;
            valuePhienId = PhiensManager.listResultPhien [curentIndex].idPhien;
            phienid.text = valuePhienId.ToString ();
            onHistoryButtonClick (type_money_phien, bet_type);
        }
    }
    public void onClickBtBack() {
        // Adding Count keeps the operand from going negative: with 5 rounds, index 0 goes to (0 -
        // 1 + 5) % 5 = 4.
        curentIndex = (curentIndex - 1 + PhiensManager.listResultPhien.Count) % PhiensManager.listResultPhien.Count;
        if (curentIndex < PhiensManager.listResultPhien.Count) {
            ResetChiTietPhien ();
            bet_type = BetType.NONE;
            valuePhienId = PhiensManager.listResultPhien [curentIndex].idPhien;
            phienid.text = valuePhienId.ToString ();
            onHistoryButtonClick (type_money_phien, bet_type);
        }
    }

    /// <summary>
    /// Data row i always uses pooled object i. Existing objects are reactivated and refilled and
    /// keep their position and background. Missing ones are created, placed, striped, added to the
    /// pool and filled.
    /// </summary>
    public void CreateListItemToLoad(int indexStart, int indexEnd, GameObject SubView, GameObject item, List<object> dataItems, List<GameObject> listItem) {
        for (int i = indexStart; i < indexEnd; i++)
        {
            if (i < listItem.Count)
            {
                GameObject GobjNew = listItem [i];
                GobjNew.SetActive (true);
                    
                LoadDataToItem ((object[])dataItems [i], GobjNew.GetComponent<ItemChiTietPhien> ());
            }
            else
            {
                GameObject GobjNew = (GameObject)Instantiate (item);
                GobjNew.name = "item" + i;
                GobjNew.GetComponent<Transform> ().parent = SubView.GetComponent<Transform> ();
                GobjNew.GetComponent<Transform> ().localScale = new Vector3 (1, 1, 1);
                // y = 86 - (55 + 0) * i, so row 0 sits at 86 and row 2 at -24. Odd rows then turn
                // on their background sprite.
                int spacingTop = itemSpacingTopStart - (hightItem + itemSpacingBottom) * i;
                GobjNew.transform.localPosition = new Vector3 (0, spacingTop, 0);
                GobjNew.SetActive (true);
                if (i % 2 != 0) {
                    GobjNew.GetComponent<UISprite> ().enabled = true;
                } else {
                    GobjNew.GetComponent<UISprite> ().enabled = false;
                }
                    
                listItem.Add (GobjNew);
                LoadDataToItem ((object[])dataItems [i], GobjNew.GetComponent<ItemChiTietPhien> ());
            }
		}
    }

    /// <summary>
    /// Row fields: 0 is the time, 1 the user name, and 2 and 3 are long amounts formatted into
    /// hoanTien and datTien.
    /// </summary>
    private void LoadDataToItem(object[] data, ItemChiTietPhien itemChiTietPhien) {
        itemChiTietPhien.time.text = (string)data [0];
        itemChiTietPhien.userName.text = (string)data [1];
        itemChiTietPhien.hoanTien.text = AppUtils.FormatMoney ((long)data [2], true);
        itemChiTietPhien.datTien.text = AppUtils.FormatMoney ((long)data [3], true);
    }
}
