/*
 * Runs the start menu page. On start it unlocks the cursor and plays the music, either right away
 * or once the logo screen finishes, then wires up the buttons. Start hides the point-and-click UI
 * and loads scene 1. Settings closes this page and opens the options page, whose close request
 * reopens this one. Exit asks for confirmation before quitting. Init and Activate run after all of
 * this, and the time scale is set back to normal.
 */
using UnityEngine;
using BelveRio.Core;

using UnityEngine.UI;

public class xmasStartPage : PointAndClickPage
{
    public Button StartButton;
    public Button Settings;
    public Button Exit;
    public Confirm ConfirmBox;
    public AudioSource Music;

    public xmasOptionsPage OptionsPage;

    LogoScreen logoScreen;

    SharedSoundManager sharedSounds;

    static System.Action sp;

    void Start()
    {
        Screen.lockCursor = false;

        sharedSounds = SharedSoundManager.GetCurrent();

        logoScreen = GameObject.FindObjectOfType<LogoScreen>();

        // If the logo screen has not shown yet, the music waits for its OnFinished callback.
        if(LogoScreen.HasShown)
            Music.Play();
        else
            logoScreen.OnFinished = () => { Music.Play(); };

        // Closing the options page hands control back here by reactivating this page.
        OptionsPage.OnCloseRequest = () =>
        {
            OptionsPage.CloseScreen();
            Activate();
        };

        StartButton.onClick.AddListener(() =>
        {
            sharedSounds.Play("Button");

            GlobalUI.IsPointAndClickActive = false;

            FreeLoadingScreen.SwitchToScene(1);

        });

        Settings.onClick.AddListener(() =>
        {
            sharedSounds.Play("Button");

            CloseScreen();
            OptionsPage.Activate();
        });

        Exit.onClick.AddListener(() =>
        {
            sharedSounds.Play("Button");

            ConfirmBox.Show("Are you sure you want to close the application?", () => 
			{ 
				Application.Quit(); 
			});
        });

        Init();

        Activate();

        // Sets timeScale back to 1 so that time runs normally on this page, whatever value it had
        // before.
        Time.timeScale = 1;
    }

    void Update()
    {
    }
}
