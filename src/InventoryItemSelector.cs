/*
 * Fills a scroll list with the fixed InventoryNames, giving each name its 1-based position as its
 * value, and forwards a click to the static OnItemSelected as that value in string form; for
 * example, clicking "Pipe" sends "2".
 */
using System;
using System.Collections.Generic;
using Evlanix.StoryBuilder;
using UnityEngine;

public class InventoryItemSelector : MonoBehaviour
{
    public ScrollableItemList scrollList;
    public static string[] InventoryNames = new string[] { "Battery", "Pipe", "Processor", "Space Rock" };

    public static Action<string> OnItemSelected { get; set; }

    public void Start()
    {
        scrollList.BindableList.OnItemClicked = item =>
        {
            OnItemSelected(item.Value.ToString());
        };

        var items = new List<KeyVal>();
        for (int i = 0; i < InventoryNames.Length; i++)
        {
            items.Add(new KeyVal { Key = InventoryNames[i], Value = i + 1 });
        }

        scrollList.BindableList.BindList(items, x => x.Key, x => int.Parse(x.Value.ToString()));
    }

    public void Update()
    {
    }
}
