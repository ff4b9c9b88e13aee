/*
 * Shows the organizer's characters in a scroll list and reports the chosen character IDs through
 * the static OnOK callback. UiActivated runs Init and then LoadData. LoadData binds the list and
 * applies the "selected-characters" view data. The result comes from the "ok" button in Multiple
 * mode, or from a single item click in Single mode.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Selnetor;
using Selnetor.OfflineData;

public class CharacterMultiselect : MonoBehaviour
{
	public ScrollableItemList scrollList;

	private SelnetorUI View;
	private bool hasInitialized = false;

	public enum SelectMode
	{
		Single,
		Multiple,
	}
	/// <summary>
	/// Mode is read in Init to decide whether item clicks report at once, so it must be set before
	/// Init runs.
	/// </summary>
	public SelectMode Mode = SelectMode.Multiple;

	/// <summary>
	/// Static, so one handler is shared by every instance, and the last assignment wins.
	/// </summary>
	public static System.Action<List<int>> OnOK { get; set; }

	public void Init()
	{
		if (hasInitialized)
		{
			return;
		}
		hasInitialized = true;
		View = new SelnetorUI(this);
		View.SetClickHandler("ok", true, () =>
		{
			if (OnOK != null)
			{
				OnOK(GetSelectedCharacters());
			}
		});

		if (Mode == SelectMode.Single)
		{
			scrollList.BindableList.OnItemClicked = (item) =>
			{
				if (OnOK != null)
				{
					// If the item value does not parse, the reported ID stays 0.
					int ccidint = 0;
					int.TryParse(item.Value.ToString(), out ccidint);
					OnOK(new List<int> { ccidint });
				}
			};
		}
	}

	// Use this for initialization
	public void Start()
	{
		Init();
	}

	public List<int> GetSelectedCharacters()
	{
		// IDs are bound as values and parsed back from their string form. Values that fail to
		// parse are skipped rather than reported as 0.
		var selectedCCIDs = scrollList.BindableList.boundItems.Where(x => x.Selected == true).Select(x => x.Value).ToList();
		var ccints = new List<int>();
		foreach (var ccid in selectedCCIDs)
		{
			int ccidint = 0;

			if (int.TryParse(ccid.ToString(), out ccidint))
			{
				ccints.Add(ccidint);
			}
		}
		return ccints;
	}

	public void LoadData()
	{
		var orgainzer = FindObjectOfType<DynamicCharacterPartOrganizer>();
		// Selection is only tracked in Multiple mode, because Single mode reports on click.
		scrollList.BindableList.TrackSelection = (Mode == SelectMode.Multiple);
		scrollList.BindableList.BindList(orgainzer.AllCharacters, x => x.CharacterName, x => x.CharacterID);
		var selected = View.UI.GetViewData<List<int>>("selected-characters");
		SetSelections(selected);
	}

	/// <summary>
	/// Null counts as an empty list, which clears every item. Example: with ids [12, 5], an item
	/// valued "12" is selected, and "7" or a non-numeric value is deselected.
	/// </summary>
	public void SetSelections(List<int> ids)
	{
		if (ids == null)
		{
			ids = new List<int>();
		}
		foreach (var item in scrollList.BindableList.boundItems)
		{
			int ccid = 0;
			if (int.TryParse(item.Value.ToString(), out ccid) && ids.Contains(ccid))
			{
				item.SetSelected(true);
			}
			else
			{
				item.SetSelected(false);
			}
		}
	}

	// Update is called once per frame
	public void Update()
	{
	}

	public void UiActivated()
	{
		Init();
		LoadData();
	}
}
