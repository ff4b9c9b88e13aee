/*
 * Edits the name and display text of a custom part and links to its locations and properties
 * screens. The part comes from the "part" view data, which the sub-pages also read, so all of them
 * work on the same CustomAction. Save copies both inputs onto it and posts the whole part. Update
 * pumps the request every frame, and this page does not navigate afterwards.
 */
using UnityEngine;
using Evlanix.StoryBuilder.Data.StoryParts;
using Evlanix.StoryBuilder.StoryParts;
using UnityEngine.UI;

public class CustomStoryPartPage : MonoBehaviour
{
    private StoryExportPart Data;
    private CustomAction SpecificPart;

    /// <summary>
    /// If the UI has just initialized
    /// </summary>
    private bool hasInitialized;
    private Selnetor.SelnetorUI View;

    /// <summary>
    /// Unlike the sub-pages, this page uses the non-generic StoryPartServiceRequest, driven through
    /// Update.
    /// </summary>
    private StoryPartServiceRequest SaveRequest
        = new StoryPartServiceRequest();

    void Start()
    {
        Init();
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
        View.SetClickHandler("locations", OnLocationsClicked);
        View.SetClickHandler("properties", OnPropertiesClicked);
        View.SetClickHandler("save", OnSave);
    }

    private void OnSave()
    {
        // Only these two fields come from this page; Locations and Properties are sent as the
        // sub-pages left them in memory.
        SpecificPart.DisplayText = View.GetInputText("display");
        SpecificPart.ActionName = View.GetInputText("name");

        SaveRequest.SetForm(SpecificPart);
        SaveRequest.StartRequest(ServiceUrl.Get("/api/story/part/{0}/{1}", Data.StoryPartID, "custom"));
    }

    private void OnLocationsClicked()
    {
        View.UI.SwitchToScreen("CustomLocations");
    }

    private void OnPropertiesClicked()
    {
        View.UI.SwitchToScreen("CustomProperty");
    }

    #endregion

    #region UI Methods
    public void UiActivated()
    {
        Init();
        Data = View.UI.GetViewData<StoryExportPart>("part");
        SpecificPart = Data.PartData as CustomAction;

        View.SetInputText("name", SpecificPart.ActionName);
        View.SetInputText("display", SpecificPart.DisplayText);
    }
    public void UiDeactivated()
    {

    }
    #endregion
}
