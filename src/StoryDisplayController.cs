using UnityEngine;
using System;
using Selnetor;
using TordaVik.StoryBuilder;

/// <summary>
/// Story display controller.
/// This controller handles events for the ui elements for story game play interaction
///     * Talk
///     * Narration
///     * Choices
///     * Loading
/// </summary>
public class StoryDisplayController : MonoBehaviour {

    public TalkItem Dialog;
    public TalkItem Narration;
    public InventoryMenuController InventoryMenu;
    public MobileController MobileController;
    public ChoiceMenu ChoiceMenu;
    public EndDisplay EndDisplay;
    public ModalDisplay ModalMessageDisplay;
    public ReferneceActivator WebLoadingDisplay;
    public ReferneceActivator FileSavingDisplay;

    public CountdownDisplay TimerDisplay;
    public CountdownDisplay CounterDisplay;

    public ItemPickUpPrompt PickUpPrompt;

    public Action DialogTapped { get; set; }

    public Action NarrationTapped { get; set; }



    public bool AreAnyGameDisplaysOpen {
        get;
        private set;
    }

    #region Methods
    /// <summary>
    /// Each Start must be paired with a Stop; the display is kept by reference count.
    /// </summary>
    public void StartWebLoading() {
        this.WebLoadingDisplay.AddReference();
    }
    public void StopWebLoading() {
        this.WebLoadingDisplay.RemoveReference();
    }

    public void StartFileIO() {
        this.FileSavingDisplay.AddReference();
    }
    public void StopFileIO() {
        this.FileSavingDisplay.RemoveReference();
    }

    /// <summary>
    /// Sets the default talk properties so that we can display talk dialogs
    /// </summary>
    /// <param name="characterName">Name of the character.</param>
    /// <param name="text">Text.</param>
    /// <param name="image">Image.</param>
    public void SetDialog(string characterName, string text, Sprite image = null) {

        Dialog.SetTalk(characterName, text, string.Empty);

        // The dialog is shown and hidden through its parent object, which is what ClearDisplays
        // turns off.
        this.Dialog.transform.parent.gameObject.SetActive(true);
        // Held input is cancelled before the on-screen controls are hidden, so movement does not
        // continue under the dialog.
        this.MobileController.CancelInputs();
        this.MobileController.gameObject.SetActive(false);
        OnDisplayOpened();
    }

    /// <summary>
    /// Sets the default talk properties so that we can display narration dialogs
    /// </summary>
    /// <param name="text">Text.</param>
    public void SetNarration(string text) {

        Narration.SetTalk(string.Empty, text, string.Empty);
        this.Narration.transform.parent.gameObject.SetActive(true);

        // Unlike the dialog, narration also needs its own object switched on.
        this.Narration.gameObject.SetActive(true);
        this.MobileController.CancelInputs();
        this.MobileController.gameObject.SetActive(false);
        OnDisplayOpened();
    }

    /// <summary>
    /// A message to the user to display 
    /// </summary>
    /// <param name="text">Text.</param>
    public void ShowMessage(string text) {
        ModalMessageDisplay.ShowMessage(text);
    }

    /// <summary>
    /// Displays the inventory GUI
    /// </summary>
    public void ShowInventory() {
        this.InventoryMenu.gameObject.SetActive(true);
    }

    public void ClearDisplays() {
        // In the code shown, only this sets the flag back to false. Inventory and message displays
        // never set it to true.
        AreAnyGameDisplaysOpen = false;
        this.MobileController.gameObject.SetActive(true);
        this.Dialog.transform.parent.gameObject.SetActive(false);
        this.Narration.transform.parent.gameObject.SetActive(false);
        this.InventoryMenu.gameObject.SetActive(false);
        this.ChoiceMenu.gameObject.SetActive(false);
        this.ModalMessageDisplay.gameObject.SetActive(false);

    }
    #endregion

    private void OnDisplayOpened() {
        AreAnyGameDisplaysOpen = true;
    }

    // Use this for initialization
    private void Start() {
        this.ChoiceMenu.OnChoiceMenuOpened = new Action(() => {
            OnDisplayOpened();
        });
        // One-shot handler. It is cleared before it runs, so the handler can set up the next tap,
        // and repeat taps do nothing until it does.
        Dialog.CloseTalk = new Action<TalkItem>((talk) => {
            if (DialogTapped != null) {
                Action action = DialogTapped;
                DialogTapped = null;
                action();
            }
        });

        Narration.CloseTalk = new Action<TalkItem>((talk) => {
            if (NarrationTapped != null) {
                Action action = NarrationTapped;
                NarrationTapped = null;
                action();
            }
        });
    }

    private void Update() {
    }
}
