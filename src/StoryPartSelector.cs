/*
 * Fetches the available story part types from the service, adds a fixed custom type, moves "End"
 * to the bottom and binds the result to a scrolling list. Start wires item clicks to the static
 * OnSelected and sends the request; Update polls the request each frame and rebuilds the list when
 * a response arrives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evlanix.StoryBuilder.Data;
using Evlanix.StoryBuilder.Data.StoryParts;
using UnityEngine;

public class StoryPartSelector : MonoBehaviour
{

    public ScrollableItemList scrollList;

    UnityXmlService<List<StoryPartType>> webService = new UnityXmlService<List<StoryPartType>>();

    List<StoryPartType> Parts = new List<StoryPartType>();

    /// <summary>
    /// Static, so it is shared by every selector; clicks invoke it directly, so it must be set
    /// before any item is clicked.
    /// </summary>
    public static Action<StoryPartType> OnSelected { get; set; }




    public void Start()
    {
        scrollList.BindableList.OnItemClicked = new Action<BindableListItem>(item =>
        {
            var selected = item.Value as StoryPartType;
            OnSelected(selected);
        });

        LoadData();
    }

    public void LoadData()
    {
        webService.StartRequest(ServiceUrl.Get("/api/story/parttypes"));


        Debug.Log("load part types");
    }

    public void Update()
    {
        if (webService.AttemptResolveReesponse())
        {
            Write.Collection("loaded parts {0}", webService.Result, x => x.MenuName);

            // Copied so that the types added below do not alter the service's Result list.
            Parts = new List<StoryPartType>(webService.Result);

            // First() inside GetCustomPartTypes throws if the fetched types contain no "Custom"
            // entry.
            Parts.AddRange(GetCustomPartTypes(Parts));


            EnsureEndIsLast(Parts);

            scrollList.BindableList.BindList(Parts, x => x.MenuName, x => x);
        }
    }

    /// <summary>
    /// Matches case-insensitively and moves only the first match. Example: [End, Talk, ShootStuff]
    /// becomes [Talk, ShootStuff, End].
    /// </summary>
    private void EnsureEndIsLast(List<StoryPartType> Parts)
    {
        // ensure end is last
        var end = Parts.Where(x => x.SystemName.Equals("End", StringComparison.OrdinalIgnoreCase)).FirstOrDefault();

        if (end != null)
        {
            Parts.Remove(end);
            Parts.Add(end);
        }
    }



    /// <summary>
    /// Added types reuse the Id of the "Custom" type and differ only by SystemName and MenuName.
    /// </summary>
    public List<StoryPartType> GetCustomPartTypes(List<StoryPartType> sourceTypes)
    {
        int customTypeId = sourceTypes.Where(x => x.SystemName == "Custom").Select(x => x.Id).First();

        return new List<StoryPartType>()
        {
            new StoryPartType(){ MenuName = "the player shoots all targets",Id = customTypeId, SystemName = "ShootStuff"}
        };

    }

}
