/*
 * Drives a character editing screen by grouping the scene's available parts into one selection
 * list per part type. The up and down buttons step through part types, the left and right buttons
 * step through the variants of the current type, and each choice is written into the bound
 * StoryCharacterExport before the build room redraws it. Bind, which UiActivated calls with the
 * screen's "character" view data, positions every list on the character's current parts. Saving
 * posts the character through an XML service that Update polls each frame; a resolved response is
 * rebound, synced to the part organizer and the screen goes back. Holding a zoom button moves the
 * room camera along local Z.
 */
using BelveRio.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Evlanix.StoryBuilder.Data.StoryParts;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Selnetor;

public class CharacterBuilderPage : MonoBehaviour
{
    public Button SaveButton;
    public Button CharacterNameButton;
    public Text NameText;

    public Camera BuildRoomCamera;
    public RectTransform PartChooserParent;

    public CharacterBuilderRoom CharacterBuilderRoom;

    public Button PartUpButton;
    public Button PartDownButton;
    public Button PartLeftButton;
    public Button PartRightButton;
    public Text PartNameText;

    public Button ColorButton;

    public RectTransform GlobalAppPageBackground;

    /// <summary>
    /// Keys are part type names, compared case-insensitively; each list holds cleaned part IDs with
    /// no duplicates, and rollover lets left and right wrap around.
    /// </summary>
    public Dictionary<string, SelectionList<string>> PartLists = new Dictionary<string, SelectionList<string>>(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// The part types the up and down buttons cycle through, made into strings by concatenating
    /// with "". Its current value is the key used for PartLists and for Character.GetPart.
    /// </summary>
    public SelectionList<string> CharacterPartList = new SelectionList<string>
    {
        BodyParts.Head + "",
        BodyParts.Body + "",
        BodyParts.ArmLeft + "",
        BodyParts.ArmRight + "",
        BodyParts.Legs + "",
        BodyParts.Eyes + "",
        BodyParts.Mouth + ""
    };

    SelnetorUI View;
    /// <summary>
    /// One request object is reused for every save, and Update polls it for the response.
    /// </summary>
    UnityXmlService<StoryCharacterExport> CharacterSaveRequest = new UnityXmlService<StoryCharacterExport>();

    public ZoomButton ZoomIn;
    public ZoomButton ZoomOut;

    private bool isZoomingIn = false;
    private bool isZoomingOut = false;
    /// <summary>
    /// Despite the names, these bound the camera's local Z. If both stay at 0, every zoom step
    /// clamps Z to 0.
    /// </summary>
    public float zoomMinY = 0f;
    public float zoomMaxY = 0f;
    /// <summary>
    /// Distance moved per frame while a zoom button is held; it is not scaled by frame time.
    /// </summary>
    float zoomSpeed = 0.01f;

    public void LoadAllPartData()
    {
        LoadAllPartData(false);
    }

    /// <summary>
    /// Without forceReload the method returns as soon as any list exists, so the calls from Bind
    /// and UiActivated keep the current selections. Forcing clears the lists and rebuilds them from
    /// the organizer.
    /// </summary>
    public void LoadAllPartData(bool forceReload)
    {
        if (!forceReload)
        {
            if (PartLists.Count > 0)
            {
                return;
            }
        }

        CharacterPartList.AllowRollOver = true;
        PartLists.Clear();

        // The loop needs an organizer in the scene.
        DynamicCharacterPartOrganizer partOrginzer = FindObjectOfType<DynamicCharacterPartOrganizer>();
        foreach (var part in partOrginzer.AllParts)
        {
            // Stringified so the key matches the entries of CharacterPartList.
            var ptype = part.PartType + "";
            if (!PartLists.ContainsKey(ptype))
            {
                PartLists.Add(ptype, new BelveRio.Core.SelectionList<string> { AllowRollOver = true });
            }

            // Raw IDs that clean to the same value collapse into one entry. SetAllSelectors cleans
            // saved IDs the same way so it can find them in these lists.
            var partId = DynamicCharacterPartOrganizer.CleanPartID(part.PartID);
            if (!PartLists[ptype].Contains(partId))
            {
                PartLists[ptype].Add(partId);
            }
        }
    }


    public StoryCharacterExport Character { get; set; }

    void Start()
    {
        View = new SelnetorUI(this);
        // A forced reload rebuilds the lists even if they were already filled.
        LoadAllPartData(true);
        SaveButton.onClick.AddListener(OnSaveClicked);
        CharacterNameButton.onClick.AddListener(() =>
        {
            View.UI.SwitchToScreen("CharacterInfo");
        });
        // The callback is installed just before the picker opens, so the color goes to whichever
        // part type is current when the picker confirms.
        ColorButton.onClick.AddListener(() =>
        {
            ColorPickerPage.OnColorChosen = (colorHex) =>
            {
                SetColor(colorHex);
            };
            MobileUIManager.Current.Manager.OpenModalScreen("ColorPicker");
        });
        // Changing the part type goes through SetPartSelector, which adds the part if it is
        // missing and refreshes the label.
        PartUpButton.onClick.AddListener(() =>
        {
            CharacterPartList.Next();
            SetPartSelector();
        });
        PartDownButton.onClick.AddListener(() =>
        {
            CharacterPartList.Prev();
            SetPartSelector();
        });
        // The variant steps only when the type has a list, but SetPartSelector runs either way so
        // the label and room still refresh.
        PartLeftButton.onClick.AddListener(() =>
        {
            if (PartLists.ContainsKey(CharacterPartList.CurrentValue))
            {
                PartLists[CharacterPartList.CurrentValue].Prev();
            }
            SetPartSelector();
        });
        PartRightButton.onClick.AddListener(() =>
        {
            if (PartLists.ContainsKey(CharacterPartList.CurrentValue))
            {
                PartLists[CharacterPartList.CurrentValue].Next();
            }
            SetPartSelector();
        });

        //Setup zoom in / out
        ZoomIn.OnDown = ZoomInDown;
        ZoomIn.OnUp = ZoomInUp;
        ZoomOut.OnDown = ZoomOutDown;
        ZoomOut.OnUp = ZoomOutUp;
    }

    /// <summary>
    /// Does nothing when the character has no part of the current type; Character must already be
    /// bound.
    /// </summary>
    void SetColor(string color)
    {
        var part = Character.GetPart(CharacterPartList.CurrentValue);
        if (part != null)
        {
            part.Color = color;
            PartNameText.color = ColorHelper.HexToColor(color);
            CharacterBuilderRoom.UpdateCharacter();
        }
    }

    public void SetPartSelector()
    {
        DynamicCharacterPartOrganizer partOrginzer = UnityEngine.Object.FindObjectOfType<DynamicCharacterPartOrganizer>();

        PartNameText.text = CharacterPartList.CurrentValue;

        // A missing part type is added in white with the organizer's first part of that type; the
        // selected list entry then overrides its ID and name. A type the organizer has no parts
        // for has no list: nothing is added or selected for it.
        var characterPart = Character.GetPart(CharacterPartList.CurrentValue);
        if (characterPart == null && PartLists.ContainsKey(CharacterPartList.CurrentValue))
        {
            characterPart = new CharacterPartExport();
            characterPart.Color = "ffffff";
            characterPart.Part = CharacterPartList.CurrentValue;
            // Index 0 is safe here because a list exists for this type only if the organizer had
            // at least one part of it when the lists were built.
            var dpart = partOrginzer.GetParts(CharacterPartList.CurrentValue)[0];
            characterPart.ID = dpart.PartID;
            characterPart.Name = dpart.name;
            Character.Parts.Add(characterPart);
        }

        // The label shows the part's stored hex color, or white when there is no part.
        PartNameText.color = ColorHelper.HexToColor(characterPart != null ? characterPart.Color : "ffffff");

        // When the selected variant matches an organizer part, its ID and name overwrite the
        // character's. characterPart cannot be null there, because a list exists, so the part was
        // either found or just added.
        DynamicCharacterPart part = null;
        if (PartLists.ContainsKey(CharacterPartList.CurrentValue))
        {
            part = partOrginzer.GetPart(CharacterPartList.CurrentValue, PartLists[CharacterPartList.CurrentValue].CurrentValue);
        }
        if (part != null)
        {
            characterPart.ID = part.PartID;
            characterPart.Name = part.name;
        }

        CharacterBuilderRoom.UpdateCharacter();
        // BroadcastMessage calls UpdateCharacterSelector on components of this object and its
        // children.
        this.BroadcastMessage("UpdateCharacterSelector", Character);
    }

    void Update()
    {
        // When the pending save resolves, the returned character replaces the local one and the
        // screen leaves through Back.
        if (CharacterSaveRequest.AttemptResolveReesponse())
        {
            Character = CharacterSaveRequest.Result;
            Bind(Character);

            var partOrginzer = FindObjectOfType<DynamicCharacterPartOrganizer>();
            partOrginzer.SynchCharacterData(Character);

            View.UI.Back();
        }

        if (isZoomingIn || isZoomingOut)
        {
            ZoomCamera();
        }
    }

    /// <summary>
    /// The name is taken from the displayed text, not from Character. The response is handled later
    /// in Update.
    /// </summary>
    public void OnSaveClicked()
    {
        Character.Name = NameText.text;

        CharacterSaveRequest.SetForm(Character);
        CharacterSaveRequest.StartRequest(ServiceUrl.Get("/api/character/"));
    }

    /// <summary>
    /// A null character is stored, but nothing is refreshed. The room and bars get the character
    /// first; then SetAllSelectors positions the lists before SetPartSelector writes the current
    /// selection back into the character.
    /// </summary>
    public void Bind(StoryCharacterExport character)
    {
        LoadAllPartData();
        Character = character;
        if (Character != null)
        {
            CharacterBuilderRoom.SetCurrentCharacter(Character);
            foreach (var bar in GetComponentsInChildren<BarCharacterCustom>(true))
            {
                bar.SetCurrentCharacter(Character);
            }

            NameText.text = Character.Name;
            SetAllSelectors(Character);
            SetPartSelector();
        }
    }

    /// <summary>
    /// Resets the part type to the first entry, then moves each list to the character's cleaned ID
    /// for that type. For example, a head ID that cleans to the entry at index 2 sets the head list
    /// to 2. If the saved ID is not listed, the list keeps its previous index; a type the character
    /// lacks goes to 0.
    /// </summary>
    void SetAllSelectors(StoryCharacterExport storyCharacterExport)
    {
        CharacterPartList.CurrentIndex = 0;
        PartNameText.text = CharacterPartList.CurrentValue;

        foreach (var item in PartLists)
        {
            var type = item.Key;
            var list = item.Value;

            var part = storyCharacterExport.GetPart(type);
            if (part != null)
            {
                var i = list.IndexOf(DynamicCharacterPartOrganizer.CleanPartID(part.ID));
                if (i >= 0)
                {
                    list.CurrentIndex = i;
                }
            }
            else
            {
                list.CurrentIndex = 0;
            }
        }
    }

    /// <summary>
    /// Shows the build-room camera and hides the shared page background; UiDeactivated reverses
    /// both.
    /// </summary>
    public void UiActivated()
    {
        LoadAllPartData();
        Bind(MobileUIManager.Current.Manager.GetViewData<StoryCharacterExport>("character"));
        BuildRoomCamera.gameObject.SetActive(true);
        GlobalAppPageBackground.gameObject.SetActive(false);
    }

    public void UiDeactivated()
    {
        BuildRoomCamera.gameObject.SetActive(false);
        GlobalAppPageBackground.gameObject.SetActive(true);
    }

    //Zoom Functions
    private void ZoomInDown()
    {
        isZoomingIn = true;
    }

    private void ZoomInUp()
    {
        isZoomingIn = false;
    }

    private void ZoomOutDown()
    {
        isZoomingOut = true;
    }

    private void ZoomOutUp()
    {
        isZoomingOut = false;
    }

    /// <summary>
    /// Runs only when the room has a CharacterCamera. Holding zoom in at Z 0.50 gives 0.51, and the
    /// result is clamped to zoomMinY..zoomMaxY. If both buttons are held, the two steps cancel.
    /// </summary>
    public void ZoomCamera()
    {
        if (CharacterBuilderRoom.CharacterCamera != null)
        {
            float newX = CharacterBuilderRoom.CharacterCamera.transform.localPosition.x;
            float newY = CharacterBuilderRoom.CharacterCamera.transform.localPosition.y;
            float newZ = CharacterBuilderRoom.CharacterCamera.transform.localPosition.z;


            if (isZoomingIn)
            {
                newZ = newZ + zoomSpeed;
            }
            if (isZoomingOut)
            {
                newZ = newZ - zoomSpeed;
            }

            //Check Bounds
            if (newZ < zoomMinY)
            {
                newZ = zoomMinY;
            }

            //Check bounds
            if (newZ > zoomMaxY)
            {
                newZ = zoomMaxY;
            }

            CharacterBuilderRoom.CharacterCamera.transform.localPosition = new Vector3(newX, newY, newZ);
        }
    }
}
