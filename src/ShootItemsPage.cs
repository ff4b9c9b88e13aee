/*
 * Edits a shooting action part: a set of target locations on the map and the target to shoot.
 * Activation reads the part from "part", binds its locations and labels the item button from the
 * stored "target" property. The item button opens the ShootTargets modal with InventorySelected as
 * its callback, which stores the chosen target's id and name. Saving replaces the locations with
 * the map points, sets the display text and posts the part to the custom endpoint.
 */
using Evlanix.StoryBuilder;
using Evlanix.StoryBuilder.Data.StoryParts;
using Evlanix.StoryBuilder.StoryParts;
using UnityEngine;
using Selnetor;

public class ShootItemsPage : MonoBehaviour
{
    private StoryPartServiceRequest SaveRequest { get; set; }
    private StoryExportPart Data { get; set; }
    private CustomAction SpecificPart { get; set; }

    private bool hasInitialized;

    private SelnetorUI View { get; set; }
    public MapNavigator Map;

    public ShootItemsPage()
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
            // Cleared first, so the saved list holds exactly the current map points.
            SpecificPart.Locations.Clear();

            var coords = Map.GetMapPoints();
            foreach (var mapCoord in coords)
            {
                SpecificPart.Locations.Add(new MeetingLocation { Position = mapCoord });
            }

            // Three points, for example, give "player shoots 3 targets".
            SpecificPart.DisplayText = string.Format("player shoots {0} targets", SpecificPart.Locations.Count);

            SaveRequest.SetForm<CustomAction>(SpecificPart);
            SaveRequest.StartRequest(ServiceUrl.Get("/api/story/part/{0}/{1}", Data.StoryPartID, "custom"));
        });

        View.SetClickHandler("item", InventoryButtonClicked);
        View.Button["item"].SetButtonText("select item");
    }

    private void InventoryButtonClicked()
    {
        // The callback sits on a static member, so the most recent opener receives the choice.
        ShootTargetSelector.OnItemSelected = InventorySelected;
        View.UI.OpenModalScreen("ShootTargets");
    }

    private void InventorySelected(int id)
    {
        var targetReg = Object.FindObjectOfType<ShootTargetRegistry>();
        var target = targetReg.GetTarget(id);

        // Stored as a string property, which UiActivated parses back into an id.
        SpecificPart.SetProperty("target", target.TargetId.ToString());
        View.Button["item"].SetButtonText(target.Name);
        View.UI.CloseModalScreen("ShootTargets");
    }

    public void UiActivated()
    {
        Init();

        Data = View.UI.GetViewData<StoryExportPart>("part");
        SpecificPart = Data.PartData as CustomAction;

        Map.Bind(SpecificPart.Locations);

        // A missing or non-numeric "target" shows id 1, the target the story plays with.
        int targetId;
        if (!int.TryParse(SpecificPart.GetProperty("target"), out targetId))
        {
            targetId = 1;
        }

        var targetReg = Object.FindObjectOfType<ShootTargetRegistry>();
        var target = targetReg.GetTarget(targetId);

        // An unknown id leaves the button's current text unchanged.
        if (target != null)
        {
            View.Button["item"].SetButtonText(target.Name);
        }

        Map.UiActivated();
    }

    public void UiDeactivated()
    {
        Map.UiDeactivated();
    }
}
