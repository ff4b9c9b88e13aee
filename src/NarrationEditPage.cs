/*
 * Edits one narration line of a talk part. Activation reads the part from "part" and the line from
 * "talkline" and fills the "talk" input. Saving posts the text either as a new line or as an
 * update. The integer in the response is written back as the part's StoryPartID before the page
 * returns to the previous screen.
 */
using Evlanix.StoryBuilder;
using Evlanix.StoryBuilder.Data.StoryParts;
using Evlanix.StoryBuilder.StoryParts;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Selnetor;

public class NarrationEditPage : MonoBehaviour
{
    private UnityXmlService<int> SaveRequest { get; set; }
    private StoryExportPart PartData { get; set; }

    public NarrationEditPage()
    {
        SaveRequest = new UnityXmlService<int>();
    }

    public TalkLine TalkLine { get; set; }

    private bool hasInitialized;
    private SelnetorUI View { get; set; }

    private void Start()
    {
        // A blank line lets BindData and saving work when the page starts before any activation
        // supplies "talkline".
        TalkLine = new TalkLine();
        
        Init();
        BindData();
    }

    private void Update()
    {
        if (SaveRequest.AttemptResolveReesponse())
        {
            var data = PartData.PartData as Talk;
            // The returned id goes to both the export wrapper and its Talk data, so the two agree
            // after a line is added.
            PartData.StoryPartID = SaveRequest.Result;
            data.StoryPartID = SaveRequest.Result;

            View.UI.Back();
        }
    }

    public void Init()
    {
        if (hasInitialized) { return; }
        hasInitialized = true;

        View = new SelnetorUI(this);

        View.SetClickHandler("save", SaveButtonClicked);
    }

    private void DeleteButtonClicked()
    {
        SaveRequest.SetForm(false);
        SaveRequest.StartRequest(ServiceUrl.Get("/api/story/part/{0}/{1}/{2}/delete", PartData.StoryPartID, "talk", TalkLine.TransportIndex));
    }

    private void SaveButtonClicked()
    {
        TalkLine.Text = View.GetInputText("talk");
        SaveRequest.SetForm(TalkLine);

        // A TransportIndex of -1 marks a line not yet stored: it goes to the add URL built from
        // story id, part id and part type, while any other index updates the talk part.
        string reqUrl = TalkLine.TransportIndex == -1 ?
            ServiceUrl.Get("/api/story/{0}/part/{1}/{2}/add", PartData.StoryID, PartData.StoryPartID, PartData.PartData.PartTypeID) :
            ServiceUrl.Get("/api/story/part/{0}/{1}", PartData.StoryPartID, "talk");

        SaveRequest.StartRequest(reqUrl);

        if (TalkLine.TransportIndex == -1)
        {
            // The new line joins the local Talk right away, before the response arrives.
            var talkData = PartData.PartData as Talk;
            talkData.Lines.Add(TalkLine);
        }
    }

    public void UiActivated()
    {
        Init();
        PartData = View.UI.GetViewData<StoryExportPart>("part");
        TalkLine = View.UI.GetViewData<TalkLine>("talkline");

        BindData();
    }

    private void BindData()
    {
        if (TalkLine == null) { return; }

        View.SetInputText("talk", TalkLine.Text);
    }

    public void UiDeactivated()
    {
    }
}
