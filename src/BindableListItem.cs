using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of a BindableList: shows its text in the first Text below it and reports clicks on the
/// Button of its object.
/// </summary>
public class BindableListItem : MonoBehaviour
{
    public object Value;
    public string ItemText;

    /// <summary>
    /// Optional mark shown while the row is selected.
    /// </summary>
    public GameObject SelectedMark;

    public Action<BindableListItem> OnClicked { get; set; }
    public bool Selected { get; private set; }

    private bool hasInitialized;

    void Start()
    {
        Init();
    }

    public void Init()
    {
        if (hasInitialized)
            return;

        hasInitialized = true;
        var button = GetComponent<Button>();
        if (button != null)
        {
            button.onClick.AddListener(() =>
            {
                if (OnClicked != null)
                {
                    OnClicked(this);
                }
            });
        }
    }

    public void SetData(string text, object value)
    {
        Init();
        ItemText = text;
        Value = value;
        GetComponentsInChildren<Text>(true)[0].text = text;
    }

    public void SetSelected(bool selected)
    {
        Selected = selected;
        if (SelectedMark != null)
        {
            SelectedMark.SetActive(selected);
        }
    }
}
