/*
 * Runs a collect-the-items story part. AddItem spawns each item hidden through
 * InventoryItemRegistry and counts it. ActivateStoryPart shows all items and points the hero's
 * helper arrow at the first visible one. Each pickup hides that item and lowers the count, then
 * either retargets the arrow or clears it and reports completion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evlanix.StoryBuilder.Data;
using Evlanix.StoryBuilder.StoryParts;
using UnityEngine;
using TordaVik.StoryBuilder;

public class StoryFindObject : MonoBehaviour, IGameStoryPart {

    /// <summary>
    /// Counts the items still to find; it goes up in AddItem and down in OnItemFound.
    /// </summary>
    private int TotalItemsToFind;

    private List<InventoryItemInfo> ItemsToFind = new List<InventoryItemInfo>();

    public FindObject Data { get; set; }

    public InventoryObject InventoryItem { get; private set; }

    public void AddItem(InventoryObject item, Vector3 pos)
    {
        TotalItemsToFind++;
        // The item id is cast to int for the registry lookup.
        var itemVisual = InventoryItemRegistry.Current.InstantiateInventoryItem((int)item.Id, pos);
        ItemsToFind.Add(itemVisual);
        itemVisual.OnItemPickedUp = OnItemFound;
        itemVisual.gameObject.SetActive(false);
    }

	
	// Use this for initialization
	void Start ()
	{
        
	}

    public void OnItemFound(InventoryItemInfo item)
    {
        TotalItemsToFind--;
        // The item is hidden before the next target is searched, so the arrow never points back at
        // it. Example: with three items, the third pickup brings the count to 0 and completes the
        // part.
        item.gameObject.SetActive(false);
        if (TotalItemsToFind <= 0)
        {
            BelveRio.Core.PlayerUtility.Hero.HelperArrow.SetCurrentTarget(null);
            OnStoryPartComplete(this);
        }
        else
        {
            BelveRio.Core.PlayerUtility.Hero.HelperArrow.SetCurrentTarget(FindNextActiveTarget());
        }
        // The pickup prompt is shown on every pickup, including the last one.
        StoryContext.Current.Displays.PickUpPrompt.ShowPrompt(item.ItemName);
    }

    private Transform FindNextActiveTarget()
    {
        return ItemsToFind.Where(x => x.transform.gameObject.activeSelf).Select(x => x.transform).FirstOrDefault();
    }
	
	// Update is called once per frame
	void Update ()
	{
	
	}

    public void ActivateStoryPart(Evlanix.StoryBuilder.Data.StoryParts.StoryExport story)
    {
        gameObject.SetActive(true);
        foreach (var itemVis in ItemsToFind)
        {
            itemVis.gameObject.SetActive(true);
        }
        BelveRio.Core.PlayerUtility.Hero.HelperArrow.SetCurrentTarget(FindNextActiveTarget());
    }

    public Action<IGameStoryPart> OnStoryPartComplete { get; set; }

    public void Reset()
    {
       
    }
}
