/*
 * Each instance handles one body part type on the character builder page. Its left and right
 * buttons step that part's option list back and forth. The label, tinted in the part's colour,
 * opens the colour picker. Results are written to the shared CharacterBuilderPage found in Init,
 * which then redraws the character or the part selector.
 */
using UnityEngine;
using BelveRio.Core;
using UnityEngine.UI;
using System;
using Selnetor;
using Evlanix.StoryBuilder.Data.StoryParts;
using Evlanix.StoryBuilder.Data;


public class CharacterPagePartSelector : MonoBehaviour
{
	private CharacterBuilderPage parentPage;
	public BodyParts PartType;
	public Button LeftButton;
	public Button RightButton;
	public Text DisplayText;

	bool hasInitialized = false;

	void Start()
	{
		Init();

	}

	void Update()
	{
	}

	public void Init()
	{
		if (hasInitialized)
		{
			return;
		}
		hasInitialized = true;
		parentPage = FindObjectOfType<CharacterBuilderPage>();
		DisplayText.text = PartType.ToString();
		LeftButton.onClick.AddListener(() =>
		{
			HandleButtonClick(x => x.Prev());
		});
		RightButton.onClick.AddListener(() =>
		{
			HandleButtonClick(x => x.Next());
		});
		DisplayText.GetComponent<Button>().onClick.AddListener(HandleColorButton);

	}

	private void HandleColorButton()
	{
		// OnColorChosen is static, so only the selector opened most recently receives the chosen
		// colour.
		ColorPickerPage.OnColorChosen = (colorHex) =>
		{
			SetColor(colorHex);
		};
		MobileUIManager.Current.Manager.OpenModalScreen("ColorPicker");
	}

	private void SetColor(string color)
	{
		// A character without this part type ignores the colour, and neither the label nor the
		// room changes.
		var part = parentPage.Character.GetPart(PartType.ToString());
		if (part != null)
		{
			part.Color = color;
			DisplayText.color = ColorHelper.HexToColor(color);
			parentPage.CharacterBuilderRoom.UpdateCharacter();

		}
	}

	public void HandleButtonClick(Action<SelectionList<string>> buttonAction)
	{
		// The page's current part index is looked up before the action runs and written back
		// afterwards, so stepping a part's option does not move the page's part selection.
		var index = parentPage.CharacterPartList.IndexOf(PartType.ToString());
		// A part type with no parts in the organizer has no list to cycle.
		if (parentPage.PartLists.ContainsKey(PartType.ToString()))
		{
			buttonAction(parentPage.PartLists[PartType.ToString()]);
		}
		parentPage.CharacterPartList.CurrentIndex = index;
		parentPage.SetPartSelector();
	}

	public void UpdateCharacterSelector(StoryCharacterExport character)
	{
		var part = character.GetPart(PartType.ToString());
		if (part != null)
		{
			DisplayText.color = ColorHelper.HexToColor(part.Color);
		}
		else
		{
			// With no such part on the character, the label falls back to white.
			DisplayText.color = ColorHelper.HexToColor("ffffff");
		}
	}


}
