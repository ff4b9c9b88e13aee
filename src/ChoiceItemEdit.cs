/*
 * Builds one new option for the choice part in the "part" view data. Each activation clears the
 * option text and resets the type to ContinueStory. The "continue" button flips between the two
 * types, and BindSelectedType redraws the label and icons. Save appends the option to the shared
 * Choice in memory and goes back, so ChoicePage sees it when it binds Options from the same part.
 */
using UnityEngine;
using Evlanix.StoryBuilder.Data.StoryParts;
using Evlanix.StoryBuilder.StoryParts;
using UnityEngine.UI;

public class ChoiceItemEdit : MonoBehaviour
{
    public Text BranchButtonText;

    public Image BranchButtonContinueImage, BranchButtonNewStoryImage;

    private StoryExportPart Data;
    private Choice SpecificPart;

    /// <summary>
    /// If the UI has just initialized
    /// </summary>
    private bool hasInitialized;
    private Selnetor.SelnetorUI View;

    public Color SelectedColor = Color.Lerp(Color.white, Color.green, 0.8f);
    public Color UnselectedColor = Color.Lerp(Color.white, Color.black, 0.8f);

    public ChoiceOptionType SelectedType { get; set; }
    private void BindSelectedType()
    {
        // Any type other than ContinueStory is shown with the new-branch text and icon.
        bool isContinue = (SelectedType == ChoiceOptionType.ContinueStory);
        BranchButtonText.text = isContinue ? "the current story continues" : "a new story branch starts";
        BranchButtonContinueImage.gameObject.SetActive(isContinue);
        BranchButtonNewStoryImage.gameObject.SetActive(!isContinue);
    }

    void Start()
    {
        Init();
    }


    #region Updating
    void Update()
    {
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

        View.SetClickHandler("save", () =>
        {
            ChoiceOption choice = new ChoiceOption()
            {
                DisplayText = View.GetInputText("option"),
                Type = SelectedType
            };
            // A part loaded without options has a null list, so the first added option creates it.
            if (SpecificPart.Options == null)
                SpecificPart.Options = new System.Collections.Generic.List<ChoiceOption>();

            SpecificPart.Options.Add(choice);
            View.UI.Back();
        });

        View.SetClickHandler("continue", () =>
        {
            bool isContinue = (SelectedType == ChoiceOptionType.ContinueStory);
            // Toggle: ContinueStory becomes StartNewStory, and any other value becomes
            // ContinueStory.
            SelectedType = (isContinue) ? ChoiceOptionType.StartNewStory : ChoiceOptionType.ContinueStory;
            BindSelectedType();
        });
    }

    #endregion

    #region UI Methods
    public void UiActivated()
    {
        Init();
        Data = View.UI.GetViewData<StoryExportPart>("part");
        SpecificPart = Data.PartData as Choice;

        // Clearing the input keeps the previous option's text from showing when the page is opened
        // again.
        View.SetInputText("option", string.Empty);
        SelectedType = ChoiceOptionType.ContinueStory;
        BindSelectedType();
    }
    public void UiDeactivated()
    {

    }
    #endregion
}
