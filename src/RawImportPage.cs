/*
 * Imports a story from pasted text. Saving reads "storyid" from view data and the "text" input,
 * parses the text into that story, rebuilds the user's characters and goes back. Any exception
 * shows its message and leaves the screen open. Start and each activation clear the input.
 */
using System;

using Evlanix.StoryBuilder;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Selnetor;
using Selnetor.OfflineData;

public class RawImportPage : MonoBehaviour
{
    private bool hasInitialized;

    private SelnetorUI View { get; set; }

    public RawImportPage()
    {
    }

    private void Start()
    {
        Init();

        BindData();
    }

    public void Init()
    {
        if (hasInitialized) { return; }
        hasInitialized = true;

        View = new SelnetorUI(this);

        View.SetClickHandler("save", SaveButtonClicked);
    }

    private void SaveButtonClicked()
    {
        try
        {
            long storyId = View.UI.GetViewData<long>("storyid");
            Debug.Log(storyId);

            string strData = View.GetInputText("text");

            StoryParser parser = new StoryParser();
            parser.ParseStoryDocument((int)storyId, strData);

            // Characters are rebuilt only after parsing succeeds, since a parse exception jumps
            // straight to the catch.
            var partOrganizer = UnityEngine.Object.FindObjectOfType<DynamicCharacterPartOrganizer>();
            partOrganizer.BuildAndRegisterCharactersForUser();
        }
        catch (Exception ex)
        {
            // A failure is shown and the screen stays open with the pasted text.
            Debug.Log("failed import " + ex.Message);
            StoryContext.Current.Displays.ShowMessage("failed import " + ex.Message);
            return;
        }

        View.UI.Back();
    }

    public void UiActivated()
    {
        Init();

        BindData();
    }

    private void BindData()
    {
        // Clearing on every activation means text from an earlier import is not shown again.
        View.SetInputText("text",string.Empty);
    }

    public void UiDeactivated()
    {
    }
}
