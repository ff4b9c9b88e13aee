/*
 * Binds one choice option into a list row and passes clicks on that row to OnChoiceSelected with
 * the bound option. BindData has to run before any click, because it fetches the row component and
 * hooks up its click handler.
 */
using System;
using Evlanix.StoryBuilder.StoryParts;
using UnityEngine;

public class ChoiceItem : MonoBehaviour
{
    public Action<ChoiceOption> OnChoiceSelected { get; set; }

    BindableListItem ListItem;
    ChoiceOption Option;
    StoryLoader storyLoader;


    public void BindData(
        int index,
        ChoiceOption option,
        StoryLoader story
    )
    {
        ListItem = GetComponent<BindableListItem>();

        Option = option;
        storyLoader = story;

        // Numbering starts at one, so index 0 shows as "1.  " followed by the option's display
        // text.
        ListItem.SetData(string.Format("{0}.  {1}", index + 1, option.DisplayText), option);
        ListItem.OnClicked = Clicked;
    }

    // Use this for initialization
    public void Start()
    {

    }

    // Update is called once per frame
    public void Update()
    {

    }

    public void Clicked(BindableListItem item)
    {
        OnChoiceSelected(Option);
    }
}
