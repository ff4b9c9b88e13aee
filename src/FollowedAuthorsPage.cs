/*
 * Shows the authors the user follows as a scrollable list and routes taps onward. Activation sets
 * the page up once and starts a request to /api/user/follows. Update polls that request every
 * frame and binds the result when it arrives. Tapping an author stores its value as "authorid" and
 * opens AuthorStories, while the "add" button opens FollowAuthor.
 */
using System.Collections.Generic;
using Evlanix.StoryBuilder;
using Selnetor;
using UnityEngine;
using UnityEngine.SceneManagement;
using Evlanix.StoryBuilder.Data.StoryParts;
using Selnetor.StoryBuilder.Views;

public class FollowedAuthorsPage : MonoBehaviour
{
    public ScrollableItemList scrollList;
    private bool hasInitialized;

    private SelnetorUI View { get; set; }
    private UnityXmlService<List<StringKeyVal>> FollowedAuthorsRequest { get; set; }

    public FollowedAuthorsPage()
    {
        FollowedAuthorsRequest = new UnityXmlService<List<StringKeyVal>>();
    }

    private void Start()
    {
        Init();
    }

    private void Update()
    {
        // The request completes asynchronously, so it is polled every frame; binding happens only
        // on the frame the response resolves.
        if (FollowedAuthorsRequest.AttemptResolveReesponse())
        {
            BindWebData();
        }
    }
    private void BindWebData()
    {
        // Each pair's Key becomes the row label and its Value becomes the row value, which a tap
        // later passes on as "authorid".
        scrollList.BindableList.BindList<StringKeyVal>(FollowedAuthorsRequest.Result, x => x.Key, x=> x.Value);
    }

    public void Init()
    {
        if (hasInitialized) { return; }
        hasInitialized = true;

        View = new SelnetorUI(this);
        View.SetClickHandler("add", () =>
        {
            View.UI.SwitchToScreen("FollowAuthor");
        });
        // A tapped author hands its id to the author's story list, which reads "authorid".
        scrollList.BindableList.OnItemClicked = (x) =>
        {
            View.UI.SetViewData("authorid", x.Value);
            View.UI.SwitchToScreen("AuthorStories");
        };
    }

    public void LoadData()
    {
        FollowedAuthorsRequest.StartRequest(ServiceUrl.Get("/api/user/follows"));
    }

    public void UiActivated()
    {
        Init();
        LoadData();
    }

    public void UiDeactivated()
    {
    }
}
