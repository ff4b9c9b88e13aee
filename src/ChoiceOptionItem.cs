/*
 * Displays one choice option, with its text and type. A branch button is shown only when the
 * option has a positive NewStoryId. For StartNewStory options, that button stores the story ID as
 * view data and switches to the StoryDetail screen.
 */
using UnityEngine;
using Evlanix.StoryBuilder.StoryParts;
using UnityEngine.UI;
using Evlanix.StoryBuilder;
using Selnetor;

public class ChoiceOptionItem : MonoBehaviour
{
	public Text OptionText;
	public Text TypeText;
	public Button DeleteButton;
	public Button BranchButton;


	bool hasInitialized = false;

	public ChoiceOption Data { get; set; }

	/// <summary>
	/// Resolved on every access, so it always uses the current manager.
	/// </summary>
	public UIScreenManager UI { get { return MobileUIManager.Current.Manager; } }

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


		BranchButton.onClick.AddListener(() =>
		{
			if (Data.Type == ChoiceOptionType.StartNewStory)
			{
				if (Data.NewStoryId > 0)
				{
					UI.SetViewData("storyid", Data.NewStoryId);
					UI.SwitchToScreen("StoryDetail");
				}
			}
		});
	}

	public void SetData(ChoiceOption data)
	{
		Data = data;
		OptionText.text = data.DisplayText;
		TypeText.text = data.Type.ToString();
		// Visibility depends only on the ID, but a click acts only when the type is also
		// StartNewStory.
		BranchButton.gameObject.SetActive(data.NewStoryId > 0);
	}

}
