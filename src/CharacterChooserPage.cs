/*
 * Shows a modal grid of four characters built by the part organizer and reports the user's choice.
 * Callers open it through ShowForSingleSelect or ShowForMultiSelect, which store a
 * ChooserPageStartUp on the named screen's component before opening it. UiActivated then reads
 * that StartUp to preselect IDs, show or hide Save and attach the callbacks. Init builds the grid
 * once, and a light is created lazily and kept active only while the page is shown.
 */
using System;
using System.Collections.Generic;
using UnityCore;
using UnityEngine;
using Selnetor;

public class CharacterChooserPage : MonoBehaviour
{
    public Transform CharacterLight;
    public CharacterGridManager gridManager;

    private Transform _lightInstance;

    SelnetorUI View;

    public GridMode Mode { get; private set; }

    public enum GridMode
    {
        SingleSelect,
        MultiSelect
    }

    /// <summary>
    /// Allow the preset of values on call
    /// </summary>
    public ChooserPageStartUp StartUp { get; set; }

    /// <summary>
    /// If Mode is left unset it defaults to SingleSelect, the first enum value. Entries in selected
    /// are matched against the string form of each grid item's value.
    /// </summary>
    public class ChooserPageStartUp
    {
        public GridMode Mode;

        public List<String> selected;
        public Action<CharacterGridItem> SingleSelectCallback;
        public Action<List<string>> MultiSelectCallback;

        public bool SaveButtonActive;
    }

    /// <summary>
    /// Use this function to load the CharacterChooserPage and preset the values
    /// </summary>
    public static void ShowForSingleSelect(string name, List<string> selected, Action<CharacterGridItem> callback)
    {

        var page = MobileUIManager.Current.Manager.GetScreenByName(name).GetComponent<CharacterChooserPage>();

        page.StartUp = new ChooserPageStartUp
        {
            selected = selected,
            SingleSelectCallback = callback
        };

        MobileUIManager.Current.Manager.OpenModalScreen(name);
    }

    /// <summary>
    /// Use this function to load the CharacterChooserPage and preset the values
    /// </summary>
    public static void ShowForMultiSelect(string name, List<string> selected, Action<List<string>> callback)
    {
        var page = MobileUIManager.Current.Manager.GetScreenByName(name).GetComponent<CharacterChooserPage>();

        page.StartUp = new ChooserPageStartUp
        {
            selected = selected,
            Mode = GridMode.MultiSelect,
            MultiSelectCallback = callback,
            SaveButtonActive = true
        };

        MobileUIManager.Current.Manager.OpenModalScreen(name, true);
    }


    void Start()
    {
        Init();
    }


    void Update()
    {
    }

    private bool hasInitialized;
    /// <summary>
    /// Runs once, from Start or UiActivated, whichever comes first; that run gives StartUp
    /// single-select defaults unless a Show method has already set it.
    /// </summary>
    public void Init()
    {
        if (hasInitialized)
        {
            return;
        }
        hasInitialized = true;

        View = new SelnetorUI(this);
        StartUp = StartUp ?? new ChooserPageStartUp
        {
            Mode = GridMode.SingleSelect
        };

        DynamicCharacterPartOrganizer partOrginzer = UnityEngine.Object.FindObjectOfType<DynamicCharacterPartOrganizer>();

        List<DynamicCharacter> characters = new List<DynamicCharacter>();
        // Init runs only once, so these four generated characters stay in the grid for the page's
        // lifetime.
        for (int i = 0; i < 4; i++)
        {
            DynamicCharacter character = partOrginzer.BuildCharacter();
            characters.Add(character);
        }

        gridManager.BindCharacters(characters);
    }

    /// <summary>
    /// Starts hidden; UiActivated shows it.
    /// </summary>
    private void CreateLight()
    {
        _lightInstance = Instantiate(CharacterLight) as Transform;
        _lightInstance.light.intensity = .43f;
        _lightInstance.gameObject.SetActive(false);
    }

    public void UiActivated()
    {
        Init();

        if (_lightInstance == null)
        {
            CreateLight();
        }
        _lightInstance.gameObject.SetActive(true);
        // Moved to the main camera's position on each activation.
        _lightInstance.transform.position = Camera.main.transform.position;

        gridManager.SetSelectedItems(StartUp.selected);

        View.Button["Save"].gameObject.SetActive(StartUp.SaveButtonActive);
        // In multi-select, SingleSelectCallback is unset, so items get a null click handler.
        gridManager.SetItemClickHandler(StartUp.SingleSelectCallback);

        if (StartUp.Mode == GridMode.MultiSelect)
        {
            // The handler reads StartUp when Save is clicked, so it uses whatever start-up values
            // are current at that moment.
            View.SetClickHandler("Save", () =>
            {
                StartUp.MultiSelectCallback(gridManager.GetSelectedCharacterIds());
            });
        }
    }

    public void UiDeactivated()
    {
        if (_lightInstance == null)
        {
            CreateLight();
        }
        _lightInstance.gameObject.SetActive(false);
    }
}
