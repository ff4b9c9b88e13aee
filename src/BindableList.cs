/*
 * Rebuilds one row per data entry on each BindList call: old rows are destroyed, each entry gets a
 * clone of ItemTemplate parented here, and every row's click comes back through ItemClicked, which
 * may toggle selection before calling OnItemClicked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Makes one row from ItemTemplate per bound item, under this object.
/// </summary>
public class BindableList : MonoBehaviour
{
    public BindableListItem ItemTemplate;

    /// <summary>
    /// When set, a click toggles the row's selection before OnItemClicked runs.
    /// </summary>
    public bool TrackSelection;

    public Action<BindableListItem> OnItemClicked { get; set; }

    private readonly List<BindableListItem> items = new List<BindableListItem>();

    public IEnumerable<BindableListItem> boundItems
    {
        get { return items; }
    }

    public void BindList<T>(IEnumerable<T> data, Func<T, string> getText, Func<T, object> getValue)
    {
        foreach (var old in items)
        {
            // Destroy takes effect at frame end, so old rows stay in the hierarchy until then;
            // clearing items right after means boundItems lists only the new rows.
            Destroy(old.gameObject);
        }
        items.Clear();

        foreach (var entry in data)
        {
            var item = Instantiate(ItemTemplate);
            item.transform.SetParent(transform, false);
            // The clone is activated here, so the template object itself can stay inactive.
            item.gameObject.SetActive(true);
            item.SetData(getText(entry), getValue(entry));
            item.OnClicked = ItemClicked;
            items.Add(item);
        }
    }

    private void ItemClicked(BindableListItem item)
    {
        if (TrackSelection)
        {
            // Toggled before the callback, so OnItemClicked sees the new Selected value.
            item.SetSelected(!item.Selected);
        }
        if (OnItemClicked != null)
        {
            OnItemClicked(item);
        }
    }
}
