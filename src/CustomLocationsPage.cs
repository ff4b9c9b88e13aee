/*
 * Edits the map locations of a custom part. UiActivated binds the MapNavigator to the part's
 * Locations and forwards activation to it, and UiDeactivated does the same on leaving. Save
 * rebuilds Locations from the map and posts the whole part. Update goes back once
 * AttemptResolveReesponse returns true.
 */
using UnityEngine;
using Evlanix.StoryBuilder.Data.StoryParts;
using Evlanix.StoryBuilder.StoryParts;
using UnityEngine.UI;
using System.Collections.Generic;

public class CustomLocationsPage : MonoBehaviour
{
    private StoryExportPart Data;
    private CustomAction SpecificPart;

    /// <summary>
    /// If the UI has just initialized
    /// </summary>
    private bool hasInitialized;
    private Selnetor.SelnetorUI View;
    public MapNavigator Map;

    private UnityXmlService<bool> SaveRequest = new UnityXmlService<bool>();

    void Start()
    {
        Init();
    }


    #region Updating
    void Update()
    {
        if (SaveRequest.AttemptResolveReesponse())
            View.UI.Back();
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
        View.SetClickHandler("save", OnSave);
    }

    private void OnSave()
    {
        // Clearing first makes the saved list match the map exactly, so points removed on the map
        // are dropped. Each MapCoord is wrapped in a new MeetingLocation, so three map points give
        // three locations.
        SpecificPart.Locations.Clear();
        List<MapCoord> points = Map.GetMapPoints();
        foreach (MapCoord point in points)
            SpecificPart.Locations.Add(new MeetingLocation() { Position = point });

        SaveRequest.SetForm(SpecificPart);
        SaveRequest.StartRequest(ServiceUrl.Get("/api/story/part/{0}/{1}", Data.StoryPartID, "custom"));
    }
    #endregion

    #region UI Methods
    public void UiActivated()
    {
        Init();
        Data = View.UI.GetViewData<StoryExportPart>("part");
        SpecificPart = Data.PartData as CustomAction;

        Map.Bind(SpecificPart.Locations);
        Map.UiActivated();
    }
    public void UiDeactivated()
    {
        Map.UiDeactivated();
    }
    #endregion
}
