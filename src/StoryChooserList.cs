/*
 * Lists the stories available to the player from a web service and loads the one that is clicked.
 * Start wires the click handler and starts the request. Update polls the request each frame and
 * fills the list once it resolves.
 */
using BelveRio.Core;
using System.Collections.Generic;
using Evlanix.StoryBuilder;
using Evlanix.StoryBuilder.Data.StoryParts;
using UnityEngine;

public class StoryChooserList : MonoBehaviour {

    private ScrollableItemList scrollList;
    private UnityXmlService<List<StoryExport>> AllStoriesRequest = new UnityXmlService<List<StoryExport>>();
    private WWW www;
    private GameObject parentObject;

    // Use this for initialization
    void Start() {
        parentObject = this.transform.parent.gameObject;
        scrollList = GetComponent<ScrollableItemList>();
        // The item's Value is the StoryID bound in Update, which forms the per-story URL.
        scrollList.BindableList.OnItemClicked = new System.Action<BindableListItem>((item) => {
            var url = ServiceUrl.Get("/api/story/{0}", item.Value);
            LoadStoryFromUrl(url);
        });
        LoadStoriesForAuthor();
    }

    public void LoadStoriesForAuthor() {
        AllStoriesRequest.StartRequest(ServiceUrl.Get("/api/story/forplayer"));
    }

    public void LoadStoryFromUrl(string url) {
        // After the URL is handed to the story context, the in-game menu is closed.
        StoryContext.Current.LoadStoryFromUrl(url);
        var menu = FindObjectOfType<InGameMenuController>();
        menu.CloseMenu();
    }

    // Update is called once per frame
    void Update() {
        
        if (AllStoriesRequest.AttemptResolveReesponse()) {
            // Each story is shown by its Title and carries its StoryID as the value.
            scrollList.BindableList.BindList(AllStoriesRequest.Result, x => x.Title, x => x.StoryID);
        }
    }

    public void UiActivated() {

    }
}
