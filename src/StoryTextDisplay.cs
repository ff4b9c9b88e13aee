/*
 * Shows a block of story text page by page while the level is paused. Pages come from TextBlock
 * split on '#'; the Next button steps through them and, after the last one, unpauses the level and
 * closes the screen.
 */
using System;
using BelveRio.Core;
using UnityEngine;
using UnityEngine.UI;

public class StoryTextDisplay : PointAndClickPage
{
	public StoryTextDisplay() {}

    public SelectionList<string> TextDisplays { get; set; }

    [TextArea(5, 20)]
    public string TextBlock;
    public Text TextControl;
    public SimpleEventButton NextButton;

    public bool ShouldPlay = true;

    private SharedSoundManager sharedSounds;
    void Start()
    {
        Init();
        sharedSounds = SharedSoundManager.GetCurrent();
        LevelContext.Current.SetPaused(true);
        MakeScreenActive();

        // Assigned before TextDisplays exists; the handler only reads the list when clicked, by
        // which time Start has filled it.
        NextButton.ClickHandler = x =>
            {
                sharedSounds.Play("Button");
                if (TextDisplays.IsNextAvailable())
                {
                    TextDisplays.Next();
                    TextControl.text = TextDisplays.CurrentValue;
                }
                else
                {
                    LevelContext.Current.SetPaused(false);
                    CloseScreen(true);
                }
            };

        TextDisplays = new SelectionList<string>();

        // Example: "Hi#  #Bye#" yields "Hi", "  " and "Bye"; the blank one is dropped below,
        // leaving two pages, stored untrimmed.
        string[] split = TextBlock.Split(new char[] {'#'}, StringSplitOptions.RemoveEmptyEntries);

        foreach(string s in split)
        {
            if(s != null && s.Trim().Length > 0)
            {
                TextDisplays.Add(s);
            }
        }

        TextControl.text = TextDisplays.CurrentValue;
    }

    void Update()
    {
    }
}
