/*
 * Shows a choice's question and its options as a numbered list, then routes the option the player
 * clicks to one of three callbacks by option type. SetMenu stores the choice, sets the click
 * handler and binds the list with a text function and a value function. It then shows the menu and
 * raises the opened callback. OnChoiceSelected later reads the clicked row's value back as a
 * ChoiceOption.
 */
using System;
using UnityEngine;
using Evlanix.StoryBuilder.StoryParts;
using UnityEngine.UI;

public class ChoiceMenu : MonoBehaviour
{
    public Choice ChoiceData { get; private set; }

    public BindableList BindingList;

    public Text QuestionDisplay;

    public Action<ChoiceOption> OnContinueStorySelected { get; set; }

    public Action<ChoiceOption> OnEndStorySelected { get; set; }

    public Action<ChoiceOption> OnStartNewStorySelected { get; set; }

    public Action OnChoiceMenuOpened { get; set; }

    public void SetMenu(Choice choice)
    {
        ChoiceData = choice;

        BindingList.OnItemClicked = OnChoiceSelected;

        BindingList.BindList(
            choice.Options,
            GetOptionText,
            GetOptionValue
            );

       QuestionDisplay.text = choice.ChoiceQuestion;

        gameObject.SetActive(true);

        if(OnChoiceMenuOpened != null)
        {
            OnChoiceMenuOpened();
        }
    }

    public void OnChoiceSelected(BindableListItem item)
    {
        // Rows whose value is not a ChoiceOption are ignored.
        var option = item.Value as ChoiceOption;

        if (option == null) return;

        // An option type other than these three does nothing, and so does a type whose callback is
        // unset.
        switch (option.Type)
        {
            case ChoiceOptionType.ContinueStory:
                if(OnContinueStorySelected != null)
                {
                    OnContinueStorySelected(option);
                }
                break;
            case ChoiceOptionType.EndStory:
                if(OnEndStorySelected != null)
                {
                    OnEndStorySelected(option);
                }
                break;
            case ChoiceOptionType.StartNewStory:
                if(OnStartNewStorySelected != null)
                {
                    OnStartNewStorySelected(option);
                }
                break;
        }
    }

    string GetOptionText(ChoiceOption option)
    {
        // The position is looked up in ChoiceData on every call, so the second option shows as "2.
        // " plus its text. An option missing from the list gets index -1 and shows as "0.".
        var index = ChoiceData.Options.IndexOf(option);
        return string.Format("{0}.  {1}", index + 1, option.DisplayText);
    }

    object GetOptionValue(ChoiceOption option)
    {
        return option;
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }
}
