/*
 * Start screen with a start button that opens sbStories and a play button that starts play mode.
 * When AutoSwitchToNextScreen is set, Update counts unscaled time. After totalStartPageTime
 * seconds, 2 by default, it switches to sbStories once.
 */
using Evlanix.StoryBuilder;
using Evlanix.StoryBuilder.StoryParts;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Selnetor;

public class StartPage : MonoBehaviour
{
    private float initialStartPageTime;
    private bool hasInitialized;
    private bool hasLoadedAllData;
    private bool hasFinishedInitialLoad;
    private bool firstOpen = true;

    private SelnetorUI View { get; set; }

    private UnityXmlService<UserExport> UserRequest { get; set; }

    public Button StartButton;
    public Button PlayButton;

    public bool AutoSwitchToNextScreen;
    public float totalStartPageTime = 2f;

    public StartPage()
    {
        UserRequest = new UnityXmlService<UserExport>();
    }

    private void Start()
    {
        Init();
    }

    public void StartButtonClicked()
    {
        var toScreen = "sbStories";

        View.UI.SwitchToScreen(toScreen);
    }

    private void Update()
    {
        if (!hasInitialized) { return; }

        if (AutoSwitchToNextScreen && !hasFinishedInitialLoad)
        {
            // Unscaled time keeps the countdown running even when Time.timeScale is zero.
            initialStartPageTime += Time.unscaledDeltaTime;
            if (initialStartPageTime >= totalStartPageTime)
            {
                // Set before switching so the switch happens only once; nothing resets it, so
                // reactivating the page does not switch again.
                hasFinishedInitialLoad = true;

                View.UI.SwitchToScreen("sbStories");
            }
        }
    }

    public void Init()
    {
        if (hasInitialized) { return; }
        hasInitialized = true;

        View = new SelnetorUI(this);
        StartButton.onClick.AddListener(StartButtonClicked);
        PlayButton.onClick.AddListener(MobileUIManager.Current.Manager.StartPlayMode);
    }

    public void UiActivated()
    {
        Init();

        // Restarts the countdown on each activation, which matters only until the first automatic
        // switch.
        initialStartPageTime = 0f;
        if (firstOpen)
        {
            initialStartPageTime = 0f;
            firstOpen = false;
        }
    }

    public void UiDeactivated()
    {
    }
}
