using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Slide-in app menu that animates in from the left edge and links to account, stories, characters
/// and play mode.
/// </summary>
public class AppMenu : MonoBehaviour
{
    /// <summary>
    /// If the UI has just initialized
    /// </summary>
    private bool hasInitialized;
    private Selnetor.SelnetorUI View;

    /// <summary>
    /// Duration of the animation that pops up the app menu
    /// </summary>
    public float MenuAnimationSpeed = 2.0f;

    public RectTransform StoryBuilderOptions, GameOptions;

    public Image Background;

    /// <summary>
    /// The translation anim's start and end positions
    /// </summary>
    private Vector2 menuStartPos = new Vector2(0, 0), menuEndPos = new Vector2(0, 0);

    /// <summary>
    /// The menu's actual ui container.
    /// </summary>
    public RectTransform MenuScreen;

    /// <summary>
    /// The backing is just a transparent button over the whole screen to trigger closing the UI.
    /// </summary>
    public Button MenuBacking;

    /// <summary>
    /// Timer for the menu's open and close animation.
    /// </summary>
    private BelveRio.Core.ActionTimer MenuAnimationTimer;

    void Start()
    {
        Init();
    }


    #region Updating
    void Update()
    {
        UpdateMenuAnimation();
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

        // The timer drives both opening and closing; its ratio feeds the lerp and its callback
        // snaps the menu to the end position.
        MenuAnimationTimer = new BelveRio.Core.ActionTimer(MenuAnimationSpeed, OnMenuAnimationComplete);
        MenuAnimationTimer.AccurateMode = true;

        View.SetClickHandler("account", true, () =>
        {
            // Go to account details page
            View.UI.SwitchToScreen("sbAccount");

            // Close the app menu
            View.UI.CloseAppMenu();
        });
        View.SetClickHandler("stories", true, () =>
        {
            // Go to the main story gather page
            View.UI.SwitchToScreen("Stories");

            // Close the app menu
            View.UI.CloseAppMenu();
        });
        View.SetClickHandler("mystories", true, () =>
        {
            // Go to view this player's stories
            View.UI.SwitchToScreen("sbStories");

            // Close the app menu
            View.UI.CloseAppMenu();
        });

        View.SetClickHandler("world", true, () =>
        {
            // Unlike the other entries this one leaves the menu open and hands control to play
            // mode.
            MobileUIManager.Current.Manager.StartPlayMode(); 
        });
        View.SetClickHandler("mycharacters", true, OnCharacters);
        View.SetClickHandler("game_stories", true, () =>
        {
            // Go to the main story gather page
            View.UI.SwitchToScreen("Stories");

            // Close the app menu
            View.UI.CloseAppMenu();
        });

        View.SetClickHandler("help", true, () =>
        {
            View.UI.OpenModalOverGame("RestorePosition");
        });

        View.SetClickHandler("help1", true, () =>
        {
            Application.OpenURL("https://www.youtube.com/watch?v=VBhA1dRlF3w");
        }); 

        // Tapping the full-screen backing closes the menu, so the backing must sit behind the menu
        // panel to not swallow its buttons.
        MenuBacking.onClick.AddListener( () =>
        {
            CloseAppMenu();
        });


        View.SetClickHandler("exit", true, () =>
        {
            Application.Quit();
        });
    }

    void OnCharacters()
    {
        View.UI.SwitchToScreen("sbCharacters");

        // Close the app menu
        CloseAppMenu();
    }
    /// <summary>
    /// Only the first id is used; an empty list would throw here.
    /// </summary>
    void OnCharactersSelected(List<int> characterIds)
    {
        Evlanix.StoryBuilder.Data.StoryParts.StoryCharacterExport character = Selnetor.DynamicCharacterPartOrganizer.Current.GetCharacterData(characterIds[0]);
        if (character != null)
        {
            View.UI.SetViewData("character", character);
            View.UI.SwitchToScreen("CharacterBuilder");
        }
    }
    #endregion

    #region UI Methods
    public void UiActivated()
    {
        Init();

        // Story builder options are always shown, while game options appear only during gameplay
        // mode.
        bool isInGame = (View.UI.Mode == Selnetor.UIScreenManager.UiMode.GamePlay);
        StoryBuilderOptions.gameObject.SetActive(true);
        GameOptions.gameObject.SetActive(isInGame);
    }
    public void UiDeactivated()
    {

    }
    #endregion

    #region App Menu Opening
    public bool IsMenuTransitioning { get; private set; }
    public bool IsMenuTransitionOpen { get; private set; }
    /// <summary>
    /// Reset before Start so a second open or close begins again from ratio zero rather than where
    /// the last run stopped.
    /// </summary>
    private void StartMenuTimer()
    {
        MenuAnimationTimer.Reset();
        MenuAnimationTimer.Start();
        IsMenuTransitioning = true;
    }

    /// <summary>
    /// This method will begind the presentation of the app menu.
    /// </summary>
    public void OpenAppMenu()
    {
        // Don't allow reopning the UI during it's transition
        if (IsMenuTransitioning)
            return;

        // Just in case this page is closed already
        gameObject.SetActive(true);

        // Call the activation method on the open ui manually rather than relying on onenable
        UiActivated();

        // Recorded before the animation so the completion callback knows whether to hide the
        // object.
        IsMenuTransitionOpen = true;
        // Set the bounds of this screen that we'll animate
        menuStartPos =  new Vector2(-MenuScreen.rect.width, 0);
        menuEndPos = new Vector2(0, 0);

        // Move the menu screen to the start position
        MenuScreen.anchoredPosition = menuStartPos;

        // Start the adim
        StartMenuTimer();

        Background.gameObject.SetActive(true);
    }
    public void CloseAppMenu()
    {
        // Dont allow closing the app manu while we're transitioning
        if (IsMenuTransitioning)
            return;


        // Start the transition timer
        StartMenuTimer();

        // Marking the transition as closing makes the completion callback deactivate the whole
        // menu object.
        IsMenuTransitionOpen = false;
        // Set the bounds of this screen that we'll animate
        menuStartPos = new Vector2(0, 0);
        menuEndPos = new Vector2(-MenuScreen.rect.width, 0);

        // Move the menu screen to the start position
        MenuScreen.anchoredPosition = menuStartPos;

        // The background hides at once while the panel is still sliding out.
        Background.gameObject.SetActive(false);
    }
    private void UpdateMenuAnimation()
    {
        // Just perform the lerp
        MenuAnimationTimer.Update();
        // Position is only written while transitioning, so the panel can be placed elsewhere
        // between animations.
        if (IsMenuTransitioning)
        {
            MenuScreen.anchoredPosition = Vector2.Lerp(menuStartPos, menuEndPos, MenuAnimationTimer.Ratio);
        }
    }
    private void OnMenuAnimationComplete()
    {
        // If we closed to this menu screen
        if (!IsMenuTransitionOpen)
        {
            // Deactivating stops Update, so the menu no longer animates until OpenAppMenu
            // reactivates it.
            gameObject.SetActive(false);
        }

        // Set the positinos to snap to the final position
        MenuScreen.anchoredPosition = menuEndPos;
        IsMenuTransitioning = false;
    }
    #endregion
}
