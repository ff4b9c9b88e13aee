/*
 * Runs a reach-this-spot story step: activation shows the object and aims the hero's helper arrow
 * at it, and a qualifying player entry ends the step.
 */
using System;
using BelveRio.Core;
using Evlanix.StoryBuilder.Data.StoryParts;
using UnityEngine;
using TordaVik.StoryBuilder;


public class StoryGoTo : MonoBehaviour, IGameStoryPart
{

	#region Inspector

	public string PlayerTag = "Player";

	#endregion Inspector

	public StoryPartInventoryHelper Inventory { get; set; }

	public void SetPosition(Vector3 pos)
	{
		transform.position = pos;
	}

	private void OnTriggerEnter (Collider other)
	{
		if (other.gameObject.tag == PlayerTag)
		{
			// Failing relations are logged and the step stays active, so a later entry is checked
			// again.
			if (!Inventory.CheckAllInventoryRelations())
			{
				Debug.Log("missing " + string.Join(", ", Inventory.Errors.ToArray()));
				return;
			}
			PlayerUtility.Hero.HelperArrow.SetCurrentTarget(null);
			gameObject.SetActive(false);
			// Runs last, after hiding the object; it must be assigned or this throws.
			this.OnStoryPartComplete(this);
		}
	}

	#region Start/Update/Unintialize

	private void Start ()
	{
		
	}

	private void Update ()
	{
		
	}

	#endregion Start/Update/Unintialize


	public void Reset ()
	{
		
	}

	public void ActivateStoryPart(StoryExport story)
	{
		this.gameObject.SetActive(true);
		PlayerUtility.Hero.HelperArrow.SetCurrentTarget(transform);
	}

	public Action<IGameStoryPart> OnStoryPartComplete { get;set; }
}
