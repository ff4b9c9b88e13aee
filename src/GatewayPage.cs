/*
 * Entry screen whose two buttons switch to Login or Register; setup runs once, from Start or from
 * activation, whichever comes first.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Selnetor;

public class GatewayPage : MonoBehaviour
{
    private bool hasInitialized;

    private SelnetorUI View { get; set; }
    
    private void Start()
    {
        Init();
    }

    private void Update()
    {
    }

    public void Init()
    {
        // The guard keeps handlers from being registered twice when both Start and UiActivated
        // call Init.
        if (hasInitialized) { return; }
        hasInitialized = true;

        View = new SelnetorUI(this);
        View.SetClickHandler("login", () =>
        {
            View.UI.SwitchToScreen("Login");
        });
        View.SetClickHandler("register", () =>
        {
            View.UI.SwitchToScreen("Register");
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
