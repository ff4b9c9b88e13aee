/*
 * Registers a new account. Saving sends the username and password inputs to the register endpoint.
 * When Update sees the response, it logs the user in with the returned token and username, then
 * opens sbStories and the app menu.
 */
using Evlanix.StoryBuilder;
using Evlanix.StoryBuilder.StoryParts;
using UnityEngine;
using UnityEngine.SceneManagement;
using Selnetor;

public class RegisterUserPage : MonoBehaviour
{
    private bool hasInitialized;

    private SelnetorUI View { get; set; }

    private UnityXmlService<UserExport> RegisterRequest { get; set; }

    private UserExport createdUser = new UserExport();

    public RegisterUserPage()
    {
        RegisterRequest = new UnityXmlService<UserExport>();
    }

    private void Start()
    {
        Init();
    }

    private void Update()
    {
        // Polled every frame, since the response resolves asynchronously after StartRequest.
        if (RegisterRequest.AttemptResolveReesponse())
        {
            StoryContext.Current.SetUserLoggedIn(RegisterRequest.Result.Token, RegisterRequest.Result.Username);

            View.UI.SwitchToScreen("sbStories");
            View.UI.OpenAppMenu();
        }
    }

    public void Init()
    {
        if (hasInitialized) { return; }
        hasInitialized = true;

        View = new SelnetorUI(this);

        View.SetClickHandler("save", () =>
        {
            // A new UserExport is built on each click, so each attempt sends only the current
            // input values.
            createdUser = new UserExport()
            {
                Password = View.GetInputText("password"),
                Username = View.GetInputText("username")
            };

            RegisterRequest.SetForm(createdUser);
            RegisterRequest.StartRequest(ServiceUrl.Get("/api/user/register"));
        });
    }

    public void UiActivated()
    {
        Init();
    }

    public void UiDeactivated()
    {
    }
}
