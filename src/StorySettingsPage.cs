/*
 * Edits the title and description of the story that the details screen stored as "story" view
 * data. UiActivated loads that story and fills the inputs. The save button copies the inputs back
 * into it and posts a trimmed copy to the story's settings endpoint. Update polls the save request
 * and goes back a screen once it resolves, and the import button opens the raw import screen.
 */
using System.Linq;
using Evlanix.StoryBuilder.Data;
using Evlanix.StoryBuilder.Data.StoryParts;
using UnityEngine;
using UnityEngine.UI;
using Selnetor;

public class StorySettingsPage : MonoBehaviour
{
    StoryExport Story;

    private bool hasInitialized;
    private SelnetorUI View;

    public Image PrivacyIcon;
    public Text PrivacyText;
    public Color PublicColor = Color.green;
    public Color PrivateColor = Color.red;

    UnityXmlService<bool> SaveRequest = new UnityXmlService<bool>();

    void Start()
    {
        Init();
    }

    void Update()
    {
        // Back is called only once the save response has been resolved, so the screen stays open
        // while the request is pending.
        if (SaveRequest.AttemptResolveReesponse())
        {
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
        View.SetClickHandler("save",OnSave);
        View.SetClickHandler("import", true, OnImport);
    }

    void OnSave()
    {
        // The inputs are written into the story object read from view data itself, not only into
        // the copy that is sent.
        Story.Title = View.GetInputText("title");
        Story.Description = View.GetInputText("description");

        // Only the settings fields and the character list are copied; the parts list is replaced
        // by an empty one.
        var updatedStory = new StoryExport()
        {
            Description = Story.Description,
            IsPublic = Story.IsPublic,
            StoryID = Story.StoryID,
            Title = Story.Title,
            Characters = Story.Characters,

            // kinda lame, but..
            StoryParts = new System.Collections.Generic.List<StoryExportPart>(), // don't want this stuff
        };
        SaveRequest.SetForm(updatedStory);
        SaveRequest.StartRequest(ServiceUrl.Get("/api/story/{0}/settings", Story.StoryID));
    }

    void OnCharacters()
    {
        CharacterMultiselect.OnOK = OnCharactersSelected;
        View.UI.SetViewData("selected-characters", Story.Characters.Select(x=>x.Id).ToList());
        View.UI.OpenModalScreen("CharacterList");
    }

    void OnCharactersSelected(System.Collections.Generic.List<int> characterIds)
    {
        View.UI.CloseModalScreen("CharacterList");
        Story.Characters = characterIds.Select(i => new StoryCharacterExport { Id = i }).ToList();
    }

    void OnIsPublic()
    {
        Story.IsPublic = !Story.IsPublic;
        BindPublicButton();
    }

    void OnImport()
    {
        View.UI.SwitchToScreen("RawImport");
    }

    public void UiActivated()
    {
        Init();

        Story = View.UI.GetViewData<StoryExport>("story");

        BindData();
    }

    void BindData()
    {
        // Without a "story" entry, the inputs keep whatever they last showed.
        if (Story == null)
        {
            return;
        }

        View.SetInputText("title", Story.Title);
        View.SetInputText("description", Story.Description);
    }

    void BindPublicButton()
    {
        var isPublic = Story.IsPublic;

        var color = isPublic ? PublicColor : PrivateColor;
        var text = isPublic ? "this story is public" : "this story is private";

        PrivacyIcon.color = color;
        PrivacyText.color = color;
        PrivacyText.text = text;

        if (isPublic)
        {
            PrivacyIcon.color = Color.Lerp(color, Color.black, .6f);
        }
    }

    public void UiDeactivated()
    {
    }
}
