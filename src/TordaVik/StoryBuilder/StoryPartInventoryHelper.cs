/*
 * Applies a story part's inventory rules to the player inventory held by StoryContext.Current.
 * Each item carries a relationship: RequiredToPlay items must be held, RemovedFromUserOnPlay items
 * must be held and are then taken, and ReceivedOnPlay items are given. CheckAllInventoryRelations
 * runs the check first and changes the inventory only if it passes. Titles of the missing items
 * gather in Errors.
 */
using System.Collections.Generic;
using Evlanix.StoryBuilder.Data;

namespace TordaVik.StoryBuilder
{
    public class StoryPartInventoryHelper
    {

        public List<InventoryObject> Items = new List<InventoryObject>();
        public List<string> Errors = new List<string>();

        public StoryPartInventoryHelper()
        {
            
        }

        /// <summary>
        /// Items takes the part's own list, which can be null when the part has no inventory; the
        /// null checks below cover that case.
        /// </summary>
        public StoryPartInventoryHelper(Evlanix.StoryBuilder.Data.StoryParts.StoryExportPart part)
        {
            Items = part.Inventory;
        }

        /// <summary>
        /// Returns false without touching the inventory when a requirement is missing. Otherwise it
        /// takes and then gives items and returns true, whatever the take reports.
        /// </summary>
        public bool CheckAllInventoryRelations()
        {
            if (Items == null)
            {
                return true;
            }
            if (!PlayerMeetsRequirements())
            {
                return false;
            }
            bool itemsTaken = true;
            TakeItemsFromPlayer(out itemsTaken);
            GiveItemsToPlayer();
            return true;
        }

        public bool PlayerMeetsRequirements()
        {
            if (Items == null)
            {
                return true;
            }
            // Errors is reset here, and every missing item is recorded rather than stopping at the
            // first. Example: if two required items are missing, both titles are listed and false
            // is returned.
            Errors.Clear();
            bool success = true;
            foreach (var item in Items)
            {
                if (item.StoryPartRelationship == StoryInventoryRelationship.RequiredToPlay || item.StoryPartRelationship == StoryInventoryRelationship.RemovedFromUserOnPlay)
                {
                    if (!StoryContext.Current.PlayerHasItem(item.Id))
                    {
                        Errors.Add(item.Title);
                        success = false;
                    }
                }
            }
            return success;
        }

        /// <summary>
        /// Items must be non-null here. Errors is appended to, not cleared, and one instance is
        /// taken for each listed entry.
        /// </summary>
        public List<InventoryObject> TakeItemsFromPlayer(out bool success)
        {
            success = true;
            var taken = new List<InventoryObject>();
            foreach (var item in Items)
            {
                if (item.StoryPartRelationship == StoryInventoryRelationship.RemovedFromUserOnPlay)
                {
                    var takenItem = StoryContext.Current.TakeItemFromPlayer(item.Id);
                    if (takenItem != null)
                    {
                        taken.Add(takenItem);
                    }
                    else
                    {
                        Errors.Add(item.Title);
                        success = false;
                    }
                }
            }
            return taken;
        }

        public void GiveItemsToPlayer()
        {
            foreach (var item in Items)
            {
                if (item.StoryPartRelationship == StoryInventoryRelationship.ReceivedOnPlay)
                {
                    // Ids that were not registered by StoryContext.LoadInventory are ignored
                    // there.
                    StoryContext.Current.GiveItemToPlayer(item.Id);
                }
            }
        }

    }
}
