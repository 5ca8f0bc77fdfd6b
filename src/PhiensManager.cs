/*
 * Lays out a row of recent round results from listObj, each an object[] holding an id and three
 * dice. The itemResultPhien pool only grows. Every entry is hidden, the pool is extended with new
 * instances to match the data, and the first listObj.Length entries are shown and refilled.
 * Without a UIGrid each entry is anchored by hand; with one, the grid repositions them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PhiensManager : MonoBehaviour
{

    public GameObject Item;

    public int countItem;

    private int totalItemInfo = 20;

    private int InfoSpacingRight = 5;

    private int withItem = 36;

    private int SpacingLeftStart = 5;

    [SerializeField]
    public List<itemResultPhien> listResultPhien = new List<itemResultPhien>();


    public UIGrid Grid;

    public TaiXiuBoardController TaiXiuBoardController;
    
    public TaiXiuManager TaiXiuManager;
    
    void Awake()
    {
    }

    void Start()
    {

    }

    public void CreateList(GameObject SubView, GameObject item, object[][] listObj)
    {
        foreach (var i in listResultPhien)
        {
            i.gameObject.SetActive(false);
        }
        List<GameObject> listObjNew = new List<GameObject>();
        // New instances get the board and manager references before they join the pool.
        if (listObj.Length > listResultPhien.Count)
        {
            for (int i = 0; i < listObj.Length - listResultPhien.Count; i++)
            {
                GameObject GobjNew = (GameObject)Instantiate(item);
                GobjNew.name = "GobjNew" + i;
                GobjNew.GetComponent<Transform>().parent = SubView.GetComponent<Transform>();
                GobjNew.GetComponent<Transform>().localScale = new Vector3(1, 1, 1);
                listObjNew.Add(GobjNew);
            }
            for (int i = 0; i < listObjNew.Count; i ++)
            {
                itemResultPhien script = listObjNew[i].GetComponent<itemResultPhien>();
                script.TaiXiuBoardController = TaiXiuBoardController;
                script.TaiXiuManager = TaiXiuManager;
                listResultPhien.Add(script);
            }
        }
        
        for (int i = 0; i < listObj.Length; i ++)
        {
            if (i >= listResultPhien.Count)
            {
                return;
            }
            listResultPhien[i].gameObject.SetActive(true);
            listResultPhien[i].gameObject.name = "ObjOld" + i;

            if (Grid == null)
            {
                // The left edge is 5 + (36 + 5) * i and the right edge is 36 further, so item 2
                // spans 87 to 123.
                int spacingLeft = SpacingLeftStart + (withItem + InfoSpacingRight) * i;
                int spacingRight = spacingLeft + withItem;
                listResultPhien[i].gameObject.GetComponent<UISprite>().leftAnchor.absolute = spacingLeft;
                listResultPhien[i].gameObject.GetComponent<UISprite>().rightAnchor.absolute = spacingRight;
                listResultPhien[i].gameObject.GetComponent<UISprite>().bottomAnchor.absolute = 0;
                listResultPhien[i].gameObject.GetComponent<UISprite>().topAnchor.absolute = 0;
            }
            listResultPhien[i].idPhien = (long)listObj[i][0];
            listResultPhien[i].xucXac1 = (int)listObj[i][1];
            listResultPhien[i].xucXac2 = (int)listObj[i][2];
            listResultPhien[i].xucXac3 = (int)listObj[i][3];
            // For TAI_XIU the index follows list order. For other codes it counts from the end, so
            // with 20 results item 0 gets 19.
            listResultPhien[i].index = TaiXiuBoardController.GameCode == GameCode.TAI_XIU ? i : listObj.Length - i - 1;
            if (listResultPhien [i].xucXac1 + listResultPhien [i].xucXac2 + listResultPhien [i].xucXac3 > 10) {
                listResultPhien [i].gameObject.GetComponent<UISprite> ().spriteName = "ic-tai";
            } else {
                listResultPhien [i].gameObject.GetComponent<UISprite> ().spriteName = "ic-xiu";
            }
            // Every item's tween is stopped and its scale reset, then only the last item's tween
            // is turned on.
            listResultPhien[i].gameObject.GetComponent<TweenScale>().enabled = false;
            listResultPhien[i].gameObject.transform.localScale = Vector3.one;
            if (i == listObj.Length - 1) {
                listResultPhien [i].gameObject.GetComponent<TweenScale> ().enabled = true;
            }
        }
        // Reposition runs after the loop so the grid places all shown items at once. With no data
        // it is skipped.
        if (Grid != null && listObj.Length > 0)
        {
            Grid.Reposition();
        }
    }
}
