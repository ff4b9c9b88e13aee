/*
 * Shows and saves a choice part: its question and the list of its options. UiActivated pulls the
 * Choice from the "part" view data, and BindData fills the question input and the option list.
 * "add" hands off to the ChoiceEdit screen, and "save" posts the part. Update pumps the request so
 * OnChoiceSaved can swap in the returned Choice and rebind.
 */
using UnityEngine;
using System.Linq;
using Evlanix.StoryBuilder.Data.StoryParts;
using Evlanix.StoryBuilder.StoryParts;
using UnityEngine.UI;

public class ChoicePage : BindableListBase<ChoiceOptionItem, ChoiceOption>
{
    public RectTransform EmptyDataLine;

    private StoryExportPart Data;
    private Choice SpecificPart;

    /// <summary>
    /// If the UI has just initialized
    /// </summary>
    private bool hasInitialized;
    private Selnetor.SelnetorUI View;

    private StoryPartServiceRequest<Choice> SaveRequest
        = new StoryPartServiceRequest<Choice>();

    void Start()
    {
        Init();
    }
    

    private void OnChoiceSaved(Choice choice)
    {
        SpecificPart = choice;
        BindData();
    }

    #region Updating
    void Update()
    {
        SaveRequest.Update();
    }
    #endregion

    #region Init
    public void Init()
    {
        // Early out if already initialized
        if (hasInitialized)
            return;

        hasInitialized = true;

        View = new Selnetor.SelnetorUI(this);
        SaveRequest.OnResponse = OnChoiceSaved;
        

        View.SetClickHandler("add", () =>
        {
            // The typed question is stored before leaving because BindData refills the input from
            // ChoiceQuestion when the page is shown again.
            SpecificPart.ChoiceQuestion = View.GetInputText("question");
            View.UI.SwitchToScreen("ChoiceEdit");
        });

        View.SetClickHandler("save", () =>
        {
            SpecificPart.ChoiceQuestion = View.GetInputText("question");

            SaveRequest.SetForm(SpecificPart);
            // The part id and the "choice" segment pick the endpoint; the other part pages use
            // "custom", "end" and "find" in the same path.
            SaveRequest.StartRequest(ServiceUrl.Get("/api/story/part/{0}/{1}", Data.StoryPartID, "choice"));
        });
    }

    #endregion

    #region UI Methods
    public void UiActivated()
    {
        Init();
        Data = View.UI.GetViewData<StoryExportPart>("part");
        SpecificPart = Data.PartData as Choice;

        BindData();
    }
    public override void ApplyBinding(ChoiceOptionItem ui, ChoiceOption data)
    {
        ui.SetData(data);
    }

    public void BindData()
    {
        View.SetInputText("question", SpecificPart.ChoiceQuestion);
        BindList(SpecificPart.Options);

        // The empty-state line shows only when there are zero options.
        EmptyDataLine.gameObject.SetActive(SpecificPart.Options.Count < 1);
    }
    public void UiDeactivated()
    {

    }
    #endregion
}
