using TordaVik.StoryBuilder;
using Evlanix.StoryBuilder.Data.StoryParts;
using System;
using UnityEngine;
using System.Text;
/// <summary>
/// Mono behavior class for the story part  - StoryBuilder.StoryParts.End
/// </summary>
public class StoryEnd : MonoBehaviour, IGameStoryPart {
    /// <summary>
    /// Receives the out value from TakeItemsFromPlayer; the value is never read.
    /// </summary>
    private bool garbage;

    public StoryPartInventoryHelper Inventory {
        get; set;
    }

    /// <summary>
    /// The end data chunk we'll use to populate our gui
    /// </summary>
    /// <value>The end data.</value>
    public Evlanix.StoryBuilder.StoryParts.End EndData { get; private set; }

    public void SetData(Evlanix.StoryBuilder.StoryParts.End end) {
        this.EndData = end;
    }

    // Use this for initialization
    private void Start() {

    }

    // Update is called once per frame
    private void Update() {

    }

    /// <summary>
    /// Handler for the display end callback.  Sets the gameobject to inactive
    /// </summary>
    public void EndPart() {

        // Items are taken before rewards are given.
        if (this.Inventory != null) {
            this.Inventory.TakeItemsFromPlayer(out garbage);
            this.Inventory.GiveItemsToPlayer();
        }

        // SetData must have been called before the story ends.
        StoryContext.Current.AwardPlayerExperience(EndData.AwardExperiencePoints);

        // OnStoryPartComplete must be assigned; it is called without a null check.
        this.OnStoryPartComplete(this);

        gameObject.SetActive(false);
    }

    /// <summary>
    /// Used to reset the story part.  At the moment we don't have any need to reset this story part
    /// </summary>
    public void Reset() { }

    /// <summary>
    /// Activates the story part and shows the end display with the items given to the player.
    /// </summary>
    public void ActivateStoryPart(StoryExport story) {

        this.gameObject.SetActive(true);

        // Assumes a StoryDisplayController is in the scene.
        StoryDisplayController display = FindObjectOfType<StoryDisplayController>();

        StringBuilder sb = new StringBuilder();

        if (this.Inventory != null) {
            foreach (var item in this.Inventory.Items) {
                if (item.StoryPartRelationship == TordaVik.StoryBuilder.StoryInventoryRelationship.ReceivedOnPlay) {
                    sb.AppendFormat(" {0},", item.Title);
                }
            }
        }
       
        // For example, " Sword, Key," becomes "Sword, Key". It is empty when nothing is given.
        string receivedItems = sb.ToString().Trim().TrimEnd(',');

        display.EndDisplay.SetDisplay(EndData.DisplayText, receivedItems, EndData.AwardExperiencePoints);
        // Closing the end display runs EndPart, which applies the rewards.
        display.EndDisplay.OnEndDisplayClosedCallback = this.EndPart;
    }



    public Action<IGameStoryPart> OnStoryPartComplete { get; set; }
}
