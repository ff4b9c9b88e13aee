/*
 * Follows another author by username and then returns to the previous screen. The save button
 * posts a UserExport to the follow endpoint. Update checks the request every frame and calls
 * View.UI.Back on the frame AttemptResolveReesponse returns true.
 */
using UnityEngine;
using Evlanix.StoryBuilder.StoryParts;

public class FollowAuthorPage : MonoBehaviour
{
    /// <summary>
    /// If the UI has just initialized
    /// </summary>
    private bool hasInitialized;
    private Selnetor.SelnetorUI View;
    private UnityXmlService<bool> SaveRequest = new UnityXmlService<bool>();

    void Start()
    {
        Init();
    }


    #region Updating
    void Update()
    {
        if (SaveRequest.AttemptResolveReesponse())
            View.UI.Back();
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
            // Only Username is filled in, taken from the "username" input.
            UserExport export = new UserExport()
            {
                Username = View.GetInputText("username")
            };

            SaveRequest.SetForm(export);
            SaveRequest.StartRequest(ServiceUrl.Get("/api/user/follow"));
        });
    }

    #endregion

    #region UI Methods
    public void UiActivated()
    {
        Init();
    }
    public void UiDeactivated()
    {

    }
    #endregion
}
