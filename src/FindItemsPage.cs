/*
 * Edits a find-object part: the map spots where the item appears and which inventory item it is.
 * Locations are bound to the MapNavigator on activation and rebuilt from its points on save, then
 * the whole part is posted to the "find" endpoint. Picking an item opens the InventoryList modal,
 * which calls back with the chosen id.
 */
using UnityEngine;
using Evlanix.StoryBuilder.Data.StoryParts;
using Evlanix.StoryBuilder.StoryParts;
using UnityEngine.UI;
using System.Collections.Generic;

public class FindItemsPage : MonoBehaviour
{
    private StoryExportPart Data;
    private FindObject SpecificPart;

    /// <summary>
    /// If the UI has just initialized
    /// </summary>
    private bool hasInitialized;
    private Selnetor.SelnetorUI View;
    public MapNavigator Map;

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
            // Clearing first makes the saved list mirror the map, with one MeetingLocation per map
            // point.
            SpecificPart.Locations.Clear();
            List<MapCoord> points = Map.GetMapPoints();
            foreach (MapCoord point in points)
                SpecificPart.Locations.Add(new MeetingLocation() { Position = point });

            SaveRequest.SetForm(SpecificPart);
            SaveRequest.StartRequest(ServiceUrl.Get("/api/story/part/{0}/{1}", Data.StoryPartID, "find"));
        });

        View.SetClickHandler("item", InventoryButtonClicked);
        // The label before any part opens; UiActivated shows the open part's item.
        View.Button["item"].SetButtonText("select item");
    }

    private void InventoryButtonClicked()
    {
        // The callback is assigned before the modal opens so the selection comes back to this
        // page's InventorySelected.
        InventoryItemSelector.OnItemSelected = InventorySelected;
        View.UI.OpenModalScreen("InventoryList");
    }
    /// <summary>
    /// Receives the chosen id as a string, which must parse as a long, so "1042" becomes 1042. The
    /// button label then shows the same text.
    /// </summary>
    private void InventorySelected(string id)
    {
        // Only the selected id is kept; the story spawns the item by it.
        SpecificPart.Item = new TordaVik.StoryBuilder.InventoryObject() { Id = long.Parse(id) };
        View.UI.CloseModalScreen("InventoryList");
        View.Button["item"].SetButtonText(id);
    }
    #endregion

    #region UI Methods
    public void UiActivated()
    {
        Init();
        Data = View.UI.GetViewData<StoryExportPart>("part");
        SpecificPart = Data.PartData as FindObject;
        // An existing item's id is shown as the label; a part with no item falls back to "select
        // item".
        View.Button["item"].SetButtonText(SpecificPart.Item != null ? SpecificPart.Item.Id.ToString() : "select item");

        Map.Bind(SpecificPart.Locations);
        Map.UiActivated();
    }
    public void UiDeactivated()
    {
        Map.UiDeactivated();
    }
    #endregion
}
