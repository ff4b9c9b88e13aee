/*
 * Runs a story choice as a game story part: activating it shows the object, fills the shared
 * choice menu from the Choice data and slows game time to almost nothing. Every menu option ends
 * the part the same way: it hides the object, clears the displays, raises OnStoryPartComplete and
 * restores normal time. The start-new-story option first queues that branch on the story loader.
 */
using System;
using Evlanix.StoryBuilder.StoryParts;
using UnityEngine;
using UnityEngine.UI;
using Evlanix.StoryBuilder.Data.StoryParts;

public class PlayerChoiceStoryPart : MonoBehaviour,IGameStoryPart
{
    public StoryLoader Story { get; set; }
    public Choice ChoiceData { get; private set; }
    private StoryDisplayController _instance;
    private StoryDisplayController StoryDisplay
    {
        get
        {
            if (_instance != null)
            {
                return _instance;
            }

            // Found in the scene on first use and cached; a null result is looked up again on the
            // next access.
            _instance = FindObjectOfType<StoryDisplayController>();

            return _instance;
        }
    }


    public void SetData(Choice choice, StoryLoader story)
    {
        ChoiceData = choice;
        Story = story;
    }

    void EndPart()
    {
        gameObject.SetActive(false);
        StoryDisplay.ClearDisplays();

        gameObject.SetActive(false);

        OnStoryPartComplete(this);
        // Time scale returns to 1 only after the completion callback has run.
        Time.timeScale = 1f;
    }

    void SetDataForCurrentIndex()
    {
        StoryDisplay.ChoiceMenu.SetMenu(ChoiceData);
        StoryDisplay.ChoiceMenu.OnContinueStorySelected = option =>
        {
            Debug.Log("OnContinueStorySelected");
            EndPart();
        };
        StoryDisplay.ChoiceMenu.OnEndStorySelected = option =>
        {
            Debug.Log("OnEndStorySelected");
            EndPart();
        };
        StoryDisplay.ChoiceMenu.OnStartNewStorySelected = option =>
        {
            Story.QueueStoryBranchStart(option.NewStoryId);
            EndPart();
        };
        Time.timeScale = .0000001f;
    }

    public void ActivateStoryPart(StoryExport story)
    {
        gameObject.SetActive(true);

        SetDataForCurrentIndex();
    }

    public Action<IGameStoryPart> OnStoryPartComplete { get; set; }

    public void Reset()
    {
    }
}
