/*
 * Closes the in-game menu: closes page requirements through the mobile UI manager, clears the
 * story displays, and unpauses the level when a level context exists.
 */
using UnityEngine;
using UnityEngine.UI;
using Selnetor;
using BelveRio.Core;

public class InGameMenuController : MonoBehaviour
{
    public StoryDisplayController StoryDisplay;

    public Text loginButtonText;


    private void Start()
    {
    }

    public void CloseMenu()
    {
        MobileUIManager.Current.Manager.ClosePageRequirements();



        StoryDisplay.ClearDisplays();

        if (LevelContext.Current != null)
        {
            LevelContext.Current.UnPause();
        }
    }


    void Update()
    {
    }
}
