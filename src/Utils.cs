using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Utils
{
    public enum Dir
    {
        ASCENDING
    }

    /// <summary>
    /// A stable sort: cards with the same key keep their order.
    /// </summary>
    public static void Sort<TKey, T>(ref List<T> list, Func<T, TKey> key, Dir dir)
    {
        list = list.OrderBy(key).ToList();
    }

    /// <summary>
    /// A whole number from min to max, both included.
    /// </summary>
    public static int getRandom(int min, int max)
    {
        return new System.Random().Next(min, max + 1);
    }

    /// <summary>
    /// A copy of prefab under parent, at scale one.
    /// </summary>
    public static GameObject createGO(GameObject prefab, GameObject parent)
    {
        GameObject new_go = (GameObject)GameObject.Instantiate(prefab);
        new_go.transform.parent = parent.transform;
        new_go.transform.localScale = Vector3.one;
        return new_go;
    }
}
