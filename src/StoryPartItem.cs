using System;
using Evlanix.StoryBuilder.Data.StoryParts;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the story detail page: the part's text in the first Text below it, on a timeline whose
/// optional connector lines stop at the first and last part.
/// </summary>
public class StoryPartItem : MonoBehaviour
{
    public GameObject LineAbove;
    public GameObject LineBelow;

    public Action<StoryPartItem> Clicked { get; set; }
    public StoryExportPart Data { get; private set; }

    public string PartTypeSystemName
    {
        get { return Data.Type; }
    }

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
                if (Clicked != null)
                {
                    Clicked(this);
                }
            });
        }
    }

    public void SetItem(StoryExportPart data, bool isFirst, bool isLast)
    {
        Init();
        Data = data;
        GetComponentsInChildren<Text>(true)[0].text = data.DisplayText;
        if (LineAbove != null)
            LineAbove.SetActive(!isFirst);
        if (LineBelow != null)
            LineBelow.SetActive(!isLast);
    }
}
