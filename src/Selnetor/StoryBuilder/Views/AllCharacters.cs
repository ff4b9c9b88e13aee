/*
 * Character list screen that opens the character builder, either with a new default character or
 * with the one picked from the list. Init runs once, from Start or UiActivated, and wires the
 * NewCharacter button. UiActivated claims the static CharacterMultiselect.OnOK and refreshes the
 * list. Both paths hand the character to the builder as the "character" view data before switching
 * to the CharacterBuilder screen.
 */
using System.Collections.Generic;
using UnityEngine;
using Selnetor;
using Evlanix.StoryBuilder.Data.StoryParts;
using System.Linq;

namespace Selnetor.StoryBuilder.Views
{
    public class AllCharacters : MonoBehaviour
    {
        SelnetorUI View;
        public CharacterMultiselect CharacterList;
        private bool hasInitialized;

        public void Update()
        {
        }

        public void Init()
        {
            if (hasInitialized == true)
                return;

            hasInitialized = true;


            View = new SelnetorUI(this);

            View.SetClickHandler("NewCharacter", () =>
            {
                var organizer = FindObjectOfType<DynamicCharacterPartOrganizer>();
                var data = new StoryCharacterExport();
                data.Name = "Unnamed";
                data.Parts = organizer.GetNewCharacterDefaultParts();
                MobileUIManager.Current.Manager.SetViewData("character", data);
                MobileUIManager.Current.Manager.SwitchToScreen("CharacterBuilder");
            });
        }

        public void Start()
        {
            Init();
        }

        protected void OnItemClicked(List<int> list)
        {
            // Only the first selected ID is used, so the list must not be empty; an ID with no
            // matching character passes null as the view data.
            var characterId = list[0];

            var organizer = FindObjectOfType<DynamicCharacterPartOrganizer>();
            var data = organizer.AllCharacterData.Where(x => x.Id == characterId).FirstOrDefault();

            MobileUIManager.Current.Manager.SetViewData("character", data);
            MobileUIManager.Current.Manager.SwitchToScreen("CharacterBuilder");
        }

        public void UiActivated()
        {
            Init();
            // OnOK is static and the editor pages set their own, so it is taken back on each open.
            CharacterMultiselect.OnOK = OnItemClicked;
            CharacterList.UiActivated();
        }
    }
}
