/*
 * One UI bar lets the user pick a body part of one type and a color for it. Each choice is written
 * into a shared character export. Start runs Init once. Init loads the parts for Type from the
 * scene's part organizer, hooks up the child next and previous buttons and the color button, and
 * then syncs the bar from the character. After each change, the scene's builder room rebuilds the
 * model. Invalidate does nothing until Init has run.
 */
using BelveRio.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using Evlanix.StoryBuilder.Data.StoryParts;
using UnityEngine;
using UnityEngine.UI;

namespace Selnetor
{
    public class BarCharacterCustom : MonoBehaviour
    {
        public BodyParts Type;
        CharacterBuilderRoom builderRoom;
        public Button ColorButton;
        Text colorButtonText;
        Image buttonBg;
        public StoryCharacterExport Character { get; private set; }

        SelectionList<DynamicCharacterPart> List = new SelectionList<DynamicCharacterPart>() { AllowRollOver = true };


        public void LoadLocalCollection()
        {
            // Clearing first stops a repeated call from adding the same parts twice.
            List.Clear();
            var organizer = GameObject.FindObjectOfType<DynamicCharacterPartOrganizer>();
            // Parts are looked up by the enum's name, so Type Head asks for "Head".
            var parts = organizer.GetParts(Type.ToString());
            foreach (var part in parts)
            {
                List.Add(part);
            }
        }

        public DynamicCharacterPart CurrentPart
        {
            get
            {
                return List.CurrentValue;
            }
        }
        public void Next()
        {
            List.Next();
        }

        public void Previous()
        {
            List.Prev();
        }

        bool hasInitialized = false;

        protected void SetCharacterPart()
        {
            // Does nothing until a character is set and at least one part has been loaded for this
            // type.
            if (Character == null || List == null || List.Count == 0)
                return;

            var partType = Type.ToString();
            var part = List.CurrentValue;

            var chrPartExport = Character.Parts.Where(p => p.Part.Equals(partType, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
            // Removing before adding keeps one entry for this type. The new entry has no Color, so
            // Invalidate resets it to "#ffffff".
            if (chrPartExport != null)
                Character.Parts.Remove(chrPartExport); //removes if exists

            Character.Parts.Add(new CharacterPartExport() { ID = part.PartID, Name = part.name, Part = partType });

            Invalidate();
        }

        public void SetCurrentCharacter(StoryCharacterExport character)
        {
            Character = character;
            // Before Init this call is ignored, but Init calls Invalidate itself afterwards.
            Invalidate();
        }

        void Init()
        {
            if (hasInitialized)
                return;
            hasInitialized = true;
            colorButtonText = ColorButton.GetComponentInChildren<Text>();
            buttonBg = ColorButton.GetComponent<Image>();
            // The hasInitialized guard ensures this listener is added only once.
            ColorButton.onClick.AddListener(ColorButtonClicked);
            colorButtonText.text = Type.ToString();

            // Parts must be loaded before Invalidate runs, because Invalidate moves the list
            // selection to the character's part.
            LoadLocalCollection();

            var buttons = this.GetComponentsInChildren<ButtonCharacterCustom>();
            foreach (var button in buttons)
            {
                // Order matters: the export must hold the new part before the room rebuilds from
                // it. Buttons of any other type are skipped.
                if (button.Type == ButtonCharacterCustom.buttontype.next)
                    button.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        Next();
                        SetCharacterPart();
                        BarButtonClicked();
                    });
                else if (button.Type == ButtonCharacterCustom.buttontype.previous)
                    button.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        Previous();
                        SetCharacterPart();
                        BarButtonClicked();
                    });
            }

            Invalidate();
        }

        public void Start()
        {
            Init();

        }

        void BarButtonClicked()
        {
            // The room is looked up again on every click.
            var builderRoom = GameObject.FindObjectOfType<CharacterBuilderRoom>();
            builderRoom.UpdateCharacter();
        }

        void ColorButtonClicked()
        {
            // Assignment replaces any earlier handler, so the chosen color goes only to the bar
            // that opened the picker last.
            ColorPickerPage.OnColorChosen = (colorHex) =>
            {
                SetColor(colorHex);
            };
            MobileUIManager.Current.Manager.OpenModalScreen("ColorPicker");
        }

        void SetColor(string color)
        {
            // A color is applied only when the character already has an entry for this type;
            // otherwise the choice is dropped.
            if (List != null && List.Count > 0 && this.Character != null && this.Character.Parts.Any(x => x.Part == Type.ToString()))
            {
                var part = this.Character.Parts.Where(x => x.Part == Type.ToString()).FirstOrDefault();
                part.Color = color;
                buttonBg.color = ColorHelper.HexToColor(color);
                BarButtonClicked();
            }
        }

        public void Invalidate()
        {
            if (!hasInitialized)
                return;
            if (this.Character != null && this.Character.Parts.Any(x => x.Part == Type.ToString()))
            {
                var part = this.Character.Parts.Where(x => x.Part == Type.ToString()).FirstOrDefault();
                // A missing color is written back as white, so the export always carries one.
                if (string.IsNullOrEmpty(part.Color))
                    part.Color = "#ffffff";
                // The '#' and surrounding spaces are removed, so "#ff8800 " becomes "ff8800".
                buttonBg.color = ColorHelper.HexToColor(part.Color.TrimStart('#').Trim());
                colorButtonText.text = Type.ToString();
                if (List != null && List.Count > 0)
                {
                    // Moves the selection to the part the export names, so Next and Previous step
                    // on from the character's current part.
                    var matchedPart = List.Where(x => x.PartID.Equals(part.ID, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                    var index = List.IndexOf(matchedPart);
                    List.CurrentIndex = index;
                }
            }
        }

    }
}
