/*
 * Lists stories to play, either the player's general list or one author's stories. Activation
 * starts the request and Update binds the result when it resolves. Tapping a story loads its
 * detail into the story context and switches the UI to gameplay.
 */
using System.Collections.Generic;
using Evlanix.StoryBuilder;
using Evlanix.StoryBuilder.Data.StoryParts;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerStoriesPage : BindableListBase<PlayerStoriesItem, StoryExport>
{
    /// <summary>
    /// When set, activation reads "authorid" from view data, the value the followed-authors page
    /// stores on a tap.
    /// </summary>
    public bool IsAuthorStoryList;
    private bool hasInitialized;

    protected Selnetor.SelnetorUI View { get; set; }
    private UnityXmlService<List<StoryExport>> AllStories { get; set; }

    public PlayerStoriesPage()
    {
        this.AllStories = new UnityXmlService<List<StoryExport>>();
    }

    public virtual void Start()
    {
        Init();
    }

    public virtual void Init()
    {
        if (hasInitialized) { return; }
        hasInitialized = true;

        View = new Selnetor.SelnetorUI(this);
    }

    public void Update()
    {
        // Polled every frame; the list is bound again each time a response resolves.
        if (AllStories.AttemptResolveReesponse())
        {
            BindList(AllStories.Result);
        }
    }

    public override void ApplyBinding(PlayerStoriesItem ui, StoryExport data)
    {
        ui.SetData(data);
        ui.OnClick = StoryClicked;
    }

    public void StoryClicked(StoryExport story)
    {
        var url = ServiceUrl.Get("/api/story/storydetail/{0}", story.StoryID);
        StoryContext.Current.LoadStoryFromUrl(url);

        View.UI.ClosePageRequirements();
        View.UI.Mode = Selnetor.UIScreenManager.UiMode.GamePlay;
    }

    public virtual void UiActivated()
    {
        Init();

        var url = ServiceUrl.Get("/api/story/forplayer");
        if (IsAuthorStoryList)
        {
            // For an authorid of 7 this requests /api/author/7/stories.
            url = ServiceUrl.Get("/api/author/{0}/stories", View.UI.GetViewData<int>("authorid"));
        }

        AllStories.StartRequest(url);
    }

    public virtual void UiDeactivated()
    {
    }
}
