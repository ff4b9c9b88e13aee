/*
 * Edits a go-to story part. Activation reads the part from view data "part" and shows its single
 * location on the map. Saving writes the map position back into the part and posts it to the goto
 * endpoint, and Update drives the save request every frame.
 */
using Evlanix.StoryBuilder;
using Evlanix.StoryBuilder.Data.StoryParts;
using Evlanix.StoryBuilder.StoryParts;
using UnityEngine;
using UnityEngine.SceneManagement;
using Selnetor;

public class GoToPage : MonoBehaviour
{
    private StoryPartServiceRequest SaveRequest { get; set; }
    private StoryExportPart Data { get; set; }
    private GoTo goToData { get; set; }

    private bool hasInitialized;

    private SelnetorUI View { get; set; }
    public MapNavigator Map;

    public GoToPage()
    {
        SaveRequest = new StoryPartServiceRequest();
    }

    private void Start()
    {
        Init();
    }

    private void Update()
    {
        SaveRequest.Update();
    }

    public void Init()
    {
        if (hasInitialized) { return; }
        hasInitialized = true;

        View = new SelnetorUI(this);
        View.SetClickHandler("save", () =>
        {
            var coords = Map.GetMapPoints();
            // Each point overwrites the same Position, so with several points the last one is
            // saved; with none the existing position is kept.
            foreach (var mapCoord in coords)
            {
                goToData.Location.Position = mapCoord;
            }

            SaveRequest.SetForm<GoTo>(goToData);
            SaveRequest.StartRequest(ServiceUrl.Get("/api/story/part/{0}/{1}", Data.StoryPartID, "goto"));
        });
    }

    public void UiActivated()
    {
        Init();

        // Needs Init to have run first, since View is created there; if the part's data is not a
        // GoTo, the cast leaves goToData null.
        Data = View.UI.GetViewData<StoryExportPart>("part");
        goToData = Data.PartData as GoTo;

        Map.Bind(new MeetingLocation[] { goToData.Location });
        Map.UiActivated();
    }

    public void UiDeactivated()
    {
        Map.UiDeactivated();
    }
}
