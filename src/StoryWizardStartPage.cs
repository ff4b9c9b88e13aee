/*
 * Creates a new story: each activation starts from a blank StoryExport and resets the inputs and
 * the privacy toggle. The next button copies the inputs into it and posts it to the new-story
 * endpoint. Once that request resolves, Update clears the navigation history, switches to the
 * story detail screen and stores the returned ID as "storyid".
 */
using Evlanix.StoryBuilder.Data.StoryParts;
using UnityEngine;
using UnityEngine.UI;
using Selnetor;

public class StoryWizardStartPage : MonoBehaviour
{
    public Image PrivacyIcon;
    public Text PrivacyText;
    StoryExport Story;
    private bool hasInitialized;
    private SelnetorUI View;

    public Color PublicColor = Color.green;
    public Color PrivateColor = Color.red;

    UnityXmlService<long> SaveRequest = new UnityXmlService<long>();

    void Start()
    {
        Init();
    }

    void Update()
    {
        if (SaveRequest.AttemptResolveReesponse())
        {
            View.UI.History.Clear();
            View.UI.SwitchToScreen("StoryDetail");

            // The response is read as the new story's ID.
            var storyID = SaveRequest.Result;
            View.UI.SetViewData("storyid", storyID);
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
        View.SetClickHandler("next", OnSave);
        View.SetClickHandler("isPublic", OnIsPublic);
    }

    void OnSave()
    {
        Story.Title = View.GetInputText("title");
        Story.Description = View.GetInputText("description");

        SaveRequest.SetForm(Story);
        SaveRequest.StartRequest(ServiceUrl.Get("/api/story/new"));
    }

    void OnIsPublic()
    {
        Story.IsPublic = !Story.IsPublic;
        BindPublicButton();
    }

    public void UiActivated()
    {
        Init();

        // A fresh object on every activation means a repeat visit never shows the previous
        // wizard's values.
        Story = new StoryExport();

        BindData();
    }

    void BindData()
    {
        if (Story == null)
        {
            return;
        }

        View.SetInputText("title", Story.Title);
        View.SetInputText("description", Story.Description);

        BindPublicButton();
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
            // Public stories darken the icon 60% toward black; with the default green (0, 1, 0),
            // the icon becomes (0, 0.4, 0) while the text stays full green.
            PrivacyIcon.color = Color.Lerp(color, Color.black, .6f);
        }
    }

    public void UiDeactivated()
    {
    }
}
