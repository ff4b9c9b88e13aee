/*
 * Edits one line of dialogue in a talk part, taking the part and the line from the "part" and
 * "talkline" view data. Character and emotion are picked on modal screens whose static callbacks
 * write into the line and relabel their buttons. Saving posts the line to an add endpoint when it
 * is new and to an update endpoint otherwise. Update then waits for the response, records the
 * returned ID on the part and its talk data, and goes back a screen.
 */
using Evlanix.StoryBuilder.Data;
using Evlanix.StoryBuilder.StoryParts;
using UnityEngine;
using Selnetor;
using Evlanix.StoryBuilder.Data.StoryParts;

public class TalkEditPage : MonoBehaviour
{
    StoryExportPart PartData;

    public TalkLine TalkLine { get; set; }

    private bool hasInitialized;
    private SelnetorUI View;

    UnityXmlService<int> SaveRequest = new UnityXmlService<int>();

    void Start()
    {
        Init();
        // Before UiActivated has set the line, BindData returns early because TalkLine is still
        // null.
        BindData();
    }

    /// <summary>
    /// On success the returned ID is stored as the part ID and also as the talk's StoryPartID.
    /// </summary>
    void Update()
    {
        if (SaveRequest.AttemptResolveReesponse())
        {
            var talk = PartData.PartData as Talk;

            PartData.StoryPartID = SaveRequest.Result;
            talk.StoryPartID = SaveRequest.Result;

            View.UI.Back();
        }
    }

    public void Init()
    {
        if (hasInitialized)
        {
            return;
        }

        hasInitialized = true;
        View = new SelnetorUI(this);
        View.SetClickHandler("character", OnCharacters);
        View.SetClickHandler("emotion", EmotionButtonClicked);
        View.SetClickHandler("save", SaveButtonClicked);
    }

    void DeleteButtonClicked()
    {
        SaveRequest.SetForm(false);
        SaveRequest.StartRequest(ServiceUrl.Get("/api/story/part/{0}/{1}/{2}/delete", PartData.StoryPartID, "talk", TalkLine.TransportIndex));
    }

    void SaveButtonClicked()
    {
        // The input text is copied into the line before the line is set as the form, so the sent
        // data includes it.
        TalkLine.Text = View.GetInputText("talk");
        SaveRequest.SetForm(TalkLine);

        // A TransportIndex of -1 marks a line not yet on the server: it goes to the add URL built
        // from the story ID, part ID and part type ID, and any other line goes to the part's talk
        // update URL.
        var url = TalkLine.TransportIndex == -1 ? ServiceUrl.Get("/api/story/{0}/part/{1}/{2}/add", PartData.StoryID, PartData.StoryPartID, PartData.PartData.PartTypeID) : ServiceUrl.Get("/api/story/part/{0}/{1}", PartData.StoryPartID, "talk");

        SaveRequest.StartRequest(url);

        // A new line is appended to the local talk's Lines right after the request starts, without
        // waiting for the response.
        if (TalkLine.TransportIndex == -1)
        {
            var talk = PartData.PartData as Talk;
            talk.Lines.Add(TalkLine);
        }
    }

    void OnCharacters()
    {
        CharacterMultiselect.OnOK = OnCharactersSelected;
        View.UI.OpenModalScreen("CharacterSingle");
    }

    void OnCharactersSelected(System.Collections.Generic.List<int> characterIds)
    {
        var partOrganizer = FindObjectOfType<DynamicCharacterPartOrganizer>();

        // Only the first selected ID is used; an empty list makes this index throw
        // ArgumentOutOfRangeException.
        var first = characterIds[0];
        var character = partOrganizer.GetCharacterData(first);
        TalkLine.CharacterID = character.Id;
        TalkLine.CharacterName = character.Name;

        View.Button["character"].SetButtonText(TalkLine.CharacterName);

        View.UI.CloseModalScreen("CharacterSingle");
    }

    void EmotionButtonClicked()
    {
        TalkEmotionSelector.OnEmotionSelected = NewEmotionSelected;
        View.UI.OpenModalScreen("EmotionList");
    }

    void NewEmotionSelected(int emotion)
    {
        TalkLine.EmotionID = emotion;
        // The enum member's name labels the button; an int with no matching member prints as its
        // number.
        var emotionName = ((CharacterEmotions)TalkLine.EmotionID).ToString();

        View.Button["emotion"].SetButtonText(emotionName);

        View.UI.CloseModalScreen("EmotionList");
    }

    public void UiActivated()
    {
        Init();

        PartData = View.UI.GetViewData<StoryExportPart>("part");
        TalkLine = View.UI.GetViewData<TalkLine>("talkline");

        BindData();
    }

    public void UiDeactivated()
    {
    }

    void BindData()
    {
        if (TalkLine == null)
        {
            return;
        }

        var emotionName = ((CharacterEmotions)TalkLine.EmotionID).ToString();

        View.Button["character"].SetButtonText(TalkLine.CharacterName);
        View.Button["emotion"].SetButtonText(emotionName);
        View.SetInputText("talk", TalkLine.Text);
        
    }
}
