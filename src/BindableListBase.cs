using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of pages that show one TUi row per data item, cloned from ItemTemplate under this object.
/// Subclasses fill each row in ApplyBinding.
/// </summary>
public abstract class BindableListBase<TUi, TData> : MonoBehaviour
    where TUi : MonoBehaviour
{
    public TUi ItemTemplate;

    private readonly List<TUi> rows = new List<TUi>();

    public abstract void ApplyBinding(TUi ui, TData data);

    protected void BindList(List<TData> items)
    {
        foreach (var old in rows)
        {
            Destroy(old.gameObject);
        }
        rows.Clear();

        foreach (var data in items)
        {
            var row = Instantiate(ItemTemplate);
            row.transform.SetParent(transform, false);
            row.gameObject.SetActive(true);
            ApplyBinding(row, data);
            rows.Add(row);
        }
    }
}
