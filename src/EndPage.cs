/*
 * Edits the closing text and experience reward of an end part. UiActivated takes the End from the
 * "part" view data, and BindData fills both inputs. Save reads them back onto that object and
 * posts it to the "end" endpoint, while Update pumps the request every frame.
 */
using UnityEngine;
using Evlanix.StoryBuilder.Data.StoryParts;
using Evlanix.StoryBuilder.StoryParts;
using UnityEngine.UI;

public class EndPage : MonoBehaviour
{
    private StoryExportPart Data;
    private End SpecificPart;

    /// <summary>
    /// If the UI has just initialized
    /// </summary>
    private bool hasInitialized;
    private Selnetor.SelnetorUI View;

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

        View.SetClickHandler("save", () =>
        {
            SpecificPart.DisplayText = View.GetInputText("display");
            // The xp input is read back as an integer through GetInputInt, while BindData writes
            // it to the input as text.
            SpecificPart.AwardExperiencePoints = View.GetInputInt("xp");
            SaveRequest.SetForm(SpecificPart);
            SaveRequest.StartRequest(ServiceUrl.Get("/api/story/part/{0}/{1}", Data.StoryPartID, "end"));
            
        });
    }

    #endregion

    #region UI Methods
    public void UiActivated()
    {
        Init();
        Data = View.UI.GetViewData<StoryExportPart>("part");
        SpecificPart = Data.PartData as End;

        BindData();
    }
    private void BindData()
    {
        // AwardExperiencePoints is turned into text for the input, so 250 shows as "250".
        View.SetInputText("xp", SpecificPart.AwardExperiencePoints.ToString());
        View.SetInputText("display", SpecificPart.DisplayText);
    }
    public void UiDeactivated()
    {

    }
    #endregion
}
