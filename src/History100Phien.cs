/*
 * Draws a strip of past round results and counts them. Each value above 10 gets the ic-tai sprite
 * and counts toward TAI; any other value gets ic-xiu and counts toward XIU. An empty array leaves
 * the strip and the counts unchanged.
 */
using System.Collections.Generic;
using UnityEngine;

public class History100Phien : MonoBehaviour
{
    public UILabel lb_count_tai;

    public UILabel lb_count_xiu;

    public static History100Phien Instance;

    public List<GameObject> listHistory100Phien = new List<GameObject>();

    // Use this for initialization
    void Awake()
    {
        Instance = this;
    }

    public void showHistory100Phien(int[] list_history_100)
    {
        int numberTai = 0;
        int numberXiu = 0;
        if (list_history_100.Length > 0)
        {
            for (int i = listHistory100Phien.Count - 1; i >= 0; i--)
            {
                listHistory100Phien[i].SetActive(false);
            }
            // The order is reversed, so the last array entry goes in slot 0: with 3 values, value
            // 2 fills slot 0. The slot list must hold at least as many objects as there are
            // values.
            for (int i = list_history_100.Length - 1; i >= 0; i--)
            {
                listHistory100Phien[list_history_100.Length - 1 - i].SetActive(true);
                if (list_history_100[i] > 10)
                {
                    numberTai++;
                    listHistory100Phien [list_history_100.Length - 1 - i].gameObject.GetComponent<UISprite> ().spriteName = "ic-tai";
                }
                else
                {
                    listHistory100Phien [list_history_100.Length - 1 - i].gameObject.GetComponent<UISprite> ().spriteName = "ic-xiu";
                    numberXiu++;
                }
            }
            lb_count_tai.text = numberTai.ToString();
            lb_count_xiu.text = numberXiu.ToString();
        }
    }
}
