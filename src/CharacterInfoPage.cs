/*
 * Lets the user rename the character held in the "character" view data. UiActivated copies the
 * current name into the input, and "done" writes the input back onto that same object before going
 * back. The change stays in memory; no request is sent.
 */
using UnityEngine;
using Evlanix.StoryBuilder.Data.StoryParts;

public class CharacterInfoPage : MonoBehaviour
{
    /// <summary>
    /// If the UI has just initialized
    /// </summary>
    private bool hasInitialized;
    private Selnetor.SelnetorUI View;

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

        View.SetClickHandler("done", () =>
        {
            // The character is read from view data again at click time rather than kept from
            // UiActivated.
            StoryCharacterExport character = MobileUIManager.Current.Manager.GetViewData<StoryCharacterExport>("character");
            character.Name = View.GetInputText("name");
            View.UI.Back();
        });
    }

    #endregion

    #region UI Methods
    public void UiActivated()
    {
        Init();

        StoryCharacterExport character = MobileUIManager.Current.Manager.GetViewData<StoryCharacterExport>("character");
        View.SetInputText("name", character.Name);
    }
    public void UiDeactivated()
    {

    }
    #endregion
}
