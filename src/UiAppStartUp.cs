/*
 * At Start, shows the screen named InitialScreen through MobileUIManager, either immediately or
 * through SwitchToScreen, depending on StartInstant.
 */
using UnityEngine;

public class UiAppStartUp : MonoBehaviour
{
    public string InitialScreen;
    public bool StartInstant = true;
    public void Start()
    {
        if (StartInstant)
            MobileUIManager.Current.Manager.SetScreenImmediately(this.InitialScreen);
        else
            MobileUIManager.Current.Manager.SwitchToScreen(this.InitialScreen);
    }
}
