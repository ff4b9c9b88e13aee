/*
 * Sends a password change for the current user and returns to the previous screen when the request
 * completes. Init wires the save button once. Update polls the request every frame and calls
 * View.UI.Back on the frame AttemptResolveReesponse returns true.
 */
using UnityEngine;
using Evlanix.StoryBuilder.StoryParts;

public class ChangePasswordPage : MonoBehaviour
{
    /// <summary>
    /// If the UI has just initialized
    /// </summary>
    private bool hasInitialized;
    private Selnetor.SelnetorUI View;
    private UnityXmlService<UserExport> SaveRequest = new UnityXmlService<UserExport>();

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
            // Only Password is assigned here, read from the "password" input; no other UserExport
            // field is set before the form is sent.
            UserExport export = new UserExport()
            {
                Password = View.GetInputText("password")
            };

            SaveRequest.SetForm(export);
            SaveRequest.StartRequest(ServiceUrl.Get("/api/user/changepassword"));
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
