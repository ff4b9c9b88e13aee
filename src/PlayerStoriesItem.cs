/*
 * Shows one story's title and author in a list row, with a lock icon for stories that are not
 * public. Clicks on the row's Button are reported through OnClick with the story. Init hooks up
 * the click listener and runs from Start or from an explicit call.
 */
using System;
using Evlanix.StoryBuilder;
using Evlanix.StoryBuilder.Data;
using Evlanix.StoryBuilder.Data.StoryParts;
using UnityEngine;
using UnityEngine.UI;

public class PlayerStoriesItem : MonoBehaviour
{

    public Evlanix.StoryBuilder.Data.StoryParts.StoryExport Data { get; set; }
    public Action<StoryExport> OnClick { get; set; }
    public Text Title;
    public Text Authors;
    public Image Lock;

    private bool hasInitialized;

    public void SetData(StoryExport story)
    {
        Data = story;
        Title.text = story.Title;
        Authors.text = story.Author;
        Lock.gameObject.SetActive(!story.IsPublic);
    }

    void Start()
    {
        Init();
    }

    MobileTouchManager tap = new MobileTouchManager();

    public void Init()
    {
        // The flag stops a second call from adding a second listener, which would make OnClick
        // fire twice per click.
        if (hasInitialized) return;

        hasInitialized = true;

        Button button = GetComponent<Button>();

        if (button != null)
        {
            button.onClick.AddListener(() =>
            {
                if (OnClick != null)
                {
                    // Data is read when the click happens, so a later SetData changes which story
                    // is reported.
                    OnClick(Data);
                }
            });
        }

    }
}
