/*
 * Acts as a story part that hands control to a named action prefab. SetData copies the action's
 * name, properties and locations. On activation, the part looks up the prefab in the scene's
 * CustomActionRegistration, spawns it and sends it StartCustomAction with this part. If either
 * lookup fails, the part reports itself complete at once.
 */
using System;
using System.Collections.Generic;
using Evlanix.StoryBuilder;
using Evlanix.StoryBuilder.Data;
using Evlanix.StoryBuilder.StoryParts;
using UnityEngine;
using TordaVik.StoryBuilder;

public class StoryCustomAction : MonoBehaviour, IGameStoryPart {

    public StoryLoader Story { get; private set; }


    public StoryPartInventoryHelper Inventory
    {
        get;
        set;
    }
    
	public string ActionName { get; set; }

	public List<StringKeyVal> Properties { get; set; }

    public List<MeetingLocation> Locations { get; set; }

	public CustomAction Data { get; private set; }

	/// <summary>
	/// Copies references from data, so Properties and Locations share lists with the CustomAction.
	/// </summary>
	public void SetData(CustomAction data, StoryLoader story)
	{
		Data	= data;
		ActionName	= data.ActionName;
		Properties	= data.Properties;
        Locations = data.Locations;
		Story		= story;
	}

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

    public void Reset()
    {

    }

    public void ActivateStoryPart(Evlanix.StoryBuilder.Data.StoryParts.StoryExport story)
    {
        var registration = GameObject.FindObjectOfType<CustomActionRegistration>();
        if (registration == null)
        {
            // OnStoryPartComplete is invoked without a null check, so it must be assigned before
            // activation.
            OnStoryPartComplete(this);
            return;
        }
        var actionPrefab = registration.GetAction(ActionName);
        if (actionPrefab == null)
        {
            Debug.Log(String.Format("could not resolve action {0}", ActionName));
            OnStoryPartComplete(this);
            return;
        }
        var actionInstance = Instantiate(actionPrefab) as Transform;
        // DontRequireReceiver means a prefab without a StartCustomAction method raises no error,
        // and the part then does not complete from here.
        actionInstance.SendMessage("StartCustomAction", this, SendMessageOptions.DontRequireReceiver);
        gameObject.SetActive(true);
    }

    public Action<IGameStoryPart> OnStoryPartComplete { get; set; }
}
