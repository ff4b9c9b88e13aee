/*
 * Wires the pause menu buttons, each playing the shared button sound. Resume toggles the pause,
 * Settings swaps this page for the options page, and Exit asks for confirmation before unpausing
 * and loading scene 0. The options page's close request is pointed back here.
 */
using UnityEngine.UI;
using BelveRio.Core;
using UnityEngine;

public class xmasPausePage : PointAndClickPage
{
    public Button Resume;
    public Button Settings;
    public Button Exit;
    public Confirm ConfirmBox;
    private SharedSoundManager sharedSounds;
    public xmasOptionsPage OptionsPage;

	public xmasPausePage() {}

    void Start()
    {
        sharedSounds = SharedSoundManager.GetCurrent();

        Resume.onClick.AddListener(() =>
        {
            sharedSounds.Play("Button");
            LevelContext.Current.TogglePaused();
        });
        Settings.onClick.AddListener(() =>
        {
            sharedSounds.Play("Button");
            CloseScreen(false);
            OptionsPage.Activate();
        });

        Exit.onClick.AddListener(() =>
        {
            //show confirm dialog
            sharedSounds.Play("Button");
            ConfirmBox.Show("Are you sure you want to leave the game and go to the start screen?",
                () =>
                {
                    LevelContext.Current.SetPaused(false);
                    FreeLoadingScreen.SwitchToScene(0);
                });
        });

        // Closing the options page brings this page back, so the two pages swap in both
        // directions.
        OptionsPage.OnCloseRequest = () =>
            {
                OptionsPage.CloseScreen(false);
                Activate();
            };

        Init();
    }

    void Update()
    {
    }
}
