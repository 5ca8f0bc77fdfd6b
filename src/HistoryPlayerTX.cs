/*
 * Shows the local player's bet history for one money type. Choosing a tab sends a HISTORY_PLAYER
 * request with Mine.Id and hides the current rows. ShowHistory later takes the returned rows. It
 * reuses pooled itemHistoryPlayer objects by index and creates new ones past the end of the pool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HistoryPlayerTX : MonoBehaviour
{
    public UIButton TabZen;

    public UIButton TabGold;

    public GameObject itemHistory;

    public GameObject scrollviewHistory;

    public List<itemHistoryPlayer> listItemHistory;
    
    public TaiXiuBoardController TaiXiuBoardController;
    
    /// <summary>
    /// Rows are hidden as soon as the request is sent, before any reply arrives.
    /// </summary>
    public void onHistoryButtonClick(TypeMoney type)
    {
        
        MiniGameManager.SendMessage(new Dictionary<byte, object>() {
            {102, TaiXiuBoardController.Code},
            {103, TaiXiuBoardController.HISTORY_PLAYER},
            {1, type},
            {2, Mine.Id}
        });

        for (int i = 0; i < listItemHistory.Count; i++)
        {
            listItemHistory[i].gameObject.SetActive(false);
        }
    }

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
    /// Opens on the tab that matches the board's money type. Other types send nothing.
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

    public void onCloseHistory()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Each row i is drawn by ShowItemHistory from dataHistory[i]. An empty array just shows the
    /// view with every row hidden. Even rows show their background and odd rows hide it, both for
    /// reused rows and for new ones.
    /// </summary>
    public void ShowHistory(object[][] dataHistory)
    {
        gameObject.SetActive(true);
        float spacingTop = 0;
        float topStart = 195;
        float itemSpacingTop = 60;

        for (int i = 0; i < listItemHistory.Count; i++)
        {
            listItemHistory[i].gameObject.SetActive(false);
        }
        if (dataHistory.Length > 0)
        {
            for (int i = 0; i < dataHistory.Length; i++)
            {
                if (i < listItemHistory.Count)
                {
                    listItemHistory[i].ShowItemHistory(dataHistory[i]);
                    if (i % 2 != 0) {
                        listItemHistory[i].bg.enabled = false;
                    }
                    else {
                        listItemHistory[i].bg.enabled = true;
                    }
                }
                else
                {
                    GameObject GobjNew = (GameObject)Instantiate(itemHistory);
                    GobjNew.transform.parent = scrollviewHistory.transform;
                    GobjNew.transform.localScale = Vector3.one;
                    // New rows sit at y = 195 - i * 60, so row 3 is at 15. Reused rows keep the
                    // position they got when they were created.
                    GobjNew.transform.localPosition = new Vector3(0, topStart - i * (itemSpacingTop + spacingTop), 0);
                    itemHistoryPlayer item = GobjNew.GetComponent<itemHistoryPlayer>();
                    listItemHistory.Add(item);
                    if (i % 2 != 0) {
                        item.bg.enabled = false;
                    }
                    else {
                        item.bg.enabled = true;
                    }
                    item.ShowItemHistory(dataHistory[i]);
                }
            }
        }
    }
}
