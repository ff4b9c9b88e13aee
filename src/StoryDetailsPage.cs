/*
 * Shows one story's details and lists its parts, routing each part to its editor screen.
 * UiActivated reads the "storyid" view data and starts a request; Update polls it and binds the
 * first story returned, storing it as "story" view data for other screens. Clicking a part stores
 * it as "part" view data and switches to the page mapped to its type. The add button opens a part
 * selector, and the chosen type is built from the creator table and opened the same way. The two
 * static tables are filled on first use and shared by all instances.
 */
using System;
using System.Collections.Generic;
using Evlanix.StoryBuilder.Data;
using Evlanix.StoryBuilder.Data.StoryParts;
using Evlanix.StoryBuilder.StoryParts;
using UnityEngine;
using UnityEngine.UI;
using Selnetor;

public class StoryDetailsPage : BindableListBase<StoryPartItem, StoryExportPart>
{
    public Text TitleText;
    public Transform ChildStoryContainer;

    private bool hasInitialized;
    private SelnetorUI View;

    UnityXmlService<List<StoryExport>> StoryRequest = new UnityXmlService<List<StoryExport>>();

    public static Dictionary<string, Func<StoryPartType, long, StoryExportPart>> PartTypeCreators = new Dictionary<string, Func<StoryPartType, long, StoryExportPart>>(StringComparer.OrdinalIgnoreCase);
    public static Dictionary<string, string> PartTypePages = null;

    public long StoryID { get; set; }

    public StoryExport CurrentStory { get; private set; }

    public override void ApplyBinding(StoryPartItem ui, StoryExportPart data)
    {
        // The position comes from searching the list, so the flags describe where this data sits;
        // with 3 parts, index 0 gets isFirst and index 2 gets isLast.
        var index = CurrentStory.StoryParts.IndexOf(data);
        var isFirst = index == 0;
        var isLast = index >= CurrentStory.StoryParts.Count - 1;
        ui.SetItem(data, isFirst, isLast);
        ui.Clicked = OnStoryPartClicked;
    }

    void OnStoryPartClicked(StoryPartItem item)
    {
        // PartTypePages starts as null, so it is filled here in case no instance has run Init yet.
        EnsurePartTypePages();
        View.UI.SetViewData("part", item.Data);

        var pageKey = item.PartTypeSystemName;
        // Only the exact, case-sensitive name "Custom" is redirected, and only when its ActionName
        // has its own page; a custom part with ActionName "ShootStuff" opens "Shoot" instead of
        // "pCustom".
        if (pageKey == "Custom")
        {
            var custom = item.Data.PartData as CustomAction;
            if (custom != null && custom.ActionName != null && PartTypePages.ContainsKey(custom.ActionName))
            {
                pageKey = custom.ActionName;
            }
        }

        // A type name missing from the table makes the dictionary indexer throw
        // KeyNotFoundException.
        View.UI.SwitchToScreen(PartTypePages[pageKey]);
    }

    void Start()
    {
        Init();
    }

    public void LoadStory(long storyID)
    {
        Debug.Log("load story detail");
        // The response is not read here; Update picks it up once it arrives.
        StoryRequest.StartRequest(ServiceUrl.Get("/api/story/storydetail/{0}", storyID));
    }

    public void Update()
    {
        if (StoryRequest.AttemptResolveReesponse())
        {
            // Only the first story in the returned list is bound.
            var story = StoryRequest.Result[0];
            BindStory(story);
        }
    }

    public void BindStory(StoryExport story)
    {
        // Stored as "story" so the settings screen can read and edit this story.
        View.UI.SetViewData("story", story);
        CurrentStory = story;
        StoryID = story.StoryID;
        TitleText.text = string.Format("\"{0}\"", story.Title);
        BindList(story.StoryParts);
        ChildStoryContainer.gameObject.SetActive(story.IsChildStory);
    }

    public void Init()
    {
        if (hasInitialized)
        {
            return;
        }

        // This fills the page table that AddNewStoryPart relies on, since that method does not
        // fill it itself.
        EnsurePartTypePages();
        hasInitialized = true;
        TitleText.text = string.Empty;
        View = new SelnetorUI(this);
        View.SetClickHandler("Settings", () =>
        {
            View.UI.SwitchToScreen("StorySettings");
        });
        View.SetClickHandler("PlayButton", () =>
        {
            var url = ServiceUrl.Get("/api/story/storydetail/{0}", CurrentStory.StoryID);
            StoryContext.Current.LoadStoryFromUrl(url);
            View.UI.ClosePageRequirements();
            View.UI.Mode = UIScreenManager.UiMode.GamePlay;
        });
        View.SetClickHandler("add", () =>
        {
            // The selector's static callback is set before the modal opens so the chosen type
            // reaches AddNewStoryPart.
            StoryPartSelector.OnSelected = AddNewStoryPart;
            View.UI.OpenModalScreen("PartSelector");
        });
        View.SetClickHandler("mainstory", () =>
        {
            // Pointing "storyid" at the parent and rerunning UiActivated reloads this page with
            // the parent story.
            View.UI.SetViewData("storyid", CurrentStory.ParentID);
            UiActivated();
        });
    }

    void AddNewStoryPart(StoryPartType info)
    {
        View.UI.CloseModalScreen("PartSelector");
        EnsurePartTypeCreators();

        // The new part gets default data but is not added to CurrentStory; it reaches the editor
        // screen only through the "part" view data.
        var part = PartTypeCreators[info.SystemName](info, StoryID);
        Write.Format("made {0} - {1}", info.SystemName, part, part.PartData);

        View.UI.SetViewData("part", part);
        View.UI.SwitchToScreen(PartTypePages[info.SystemName]);
    }

    public static void EnsurePartTypeCreators()
    {
        // The field initializer leaves this table empty rather than null, so an empty table counts
        // as unfilled and is rebuilt.
        if (PartTypeCreators != null && PartTypeCreators.Count > 0)
        {
            return;
        }

        // The keys match PartTypePages one for one and are compared ignoring case; "Dialogue" and
        // "Narration" both start from an empty Talk.
        PartTypeCreators = new Dictionary<string, Func<StoryPartType, long, StoryExportPart>>(StringComparer.OrdinalIgnoreCase);
        PartTypeCreators.Add("Dialogue", (info, storyId) => MakePart(info, storyId, new Talk()));
        PartTypeCreators.Add("Player.Meets", (info, storyId) => MakePart(info, storyId, new Meeting { Location = new MeetingLocation { Position = new MapCoord() } }));
        PartTypeCreators.Add("Player.Goes", (info, storyId) => MakePart(info, storyId, new GoTo { Location = new MeetingLocation { Position = new MapCoord() } }));
        PartTypeCreators.Add("Player.Finds", (info, storyId) => MakePart(info, storyId, new FindObject { Locations = new List<MeetingLocation>() }));
        PartTypeCreators.Add("Narration", (info, storyId) => MakePart(info, storyId, new Talk()));
        PartTypeCreators.Add("Choice", (info, storyId) => MakePart(info, storyId, new Choice { Options = new List<ChoiceOption>(), ChoiceQuestion = string.Empty }));
        PartTypeCreators.Add("End", (info, storyId) => MakePart(info, storyId, new End()));
        PartTypeCreators.Add("Custom", (info, storyId) => MakePart(info, storyId, new CustomAction()));
        PartTypeCreators.Add("ShootStuff", (info, storyId) => MakePart(info, storyId, new CustomAction { ActionName = "ShootStuff" }));
    }

    public static StoryExportPart MakePart(StoryPartType partType, long storyID, StoryPartBase part)
    {
        var exportPart = new StoryExportPart();
        exportPart.DisplayText = part.GetDisplayString();
        exportPart.PartData = part;
        // The story ID is narrowed to int on both the export record and the part data.
        exportPart.StoryID = (int)storyID;
        exportPart.Type = partType.SystemName;
        part.PartTypeID = partType.Id;
        part.StoryID = (int)storyID;
        return exportPart;
    }

    public static void EnsurePartTypePages()
    {
        if (PartTypePages != null && PartTypePages.Count > 0)
        {
            return;
        }

        PartTypePages = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        PartTypePages.Add("Dialogue", "pTalk");
        PartTypePages.Add("Player.Meets", "pMeet");
        PartTypePages.Add("Player.Goes", "pGoTo");
        PartTypePages.Add("Player.Finds", "pFind");
        PartTypePages.Add("Narration", "pNarration");
        PartTypePages.Add("Choice", "pChoice");
        PartTypePages.Add("End", "pEnd");
        PartTypePages.Add("Custom", "pCustom");
        PartTypePages.Add("ShootStuff", "Shoot");
    }

    public void UiActivated()
    {
        Init();

        var storyID = View.UI.GetViewData<long>("storyid");
        LoadStory(storyID);
    }

    public void UiDeactivated()
    {
    }

    public class RequestObj
    {
        public string Name { get; set; }
        public int Id { get; set; }
        public DateTime Created { get; set; }
        public string Message { get; set; }
    }
}
