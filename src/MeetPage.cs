/*
 * Edits a meeting story part: its map location and the characters taking part. Activation reads
 * the part from view data "part", binds its location and labels the characters button with the
 * chosen names. The characters button opens the CharacterList modal, handing it the current ids
 * and a callback through CharacterMultiselect.OnOK; the callback replaces the character list and
 * relabels the button. Saving copies the map point into the part and posts it to the meet
 * endpoint.
 */
using System;

using System.Collections.Generic;
using System.Linq;
using Evlanix.StoryBuilder;
using Evlanix.StoryBuilder.Data.StoryParts;
using Evlanix.StoryBuilder.StoryParts;
using UnityEngine;
using UnityEngine.SceneManagement;
using Selnetor;

public class MeetPage : MonoBehaviour
{
    private StoryPartServiceRequest SaveRequest { get; set; }
    private StoryExportPart Data { get; set; }
    private Meeting SpecificPart { get; set; }

    private bool hasInitialized;

    private SelnetorUI View { get; set; }
    public MapNavigator Map;

    public MeetPage()
    {
        SaveRequest = new StoryPartServiceRequest();
    }

    private void Start()
    {
        Init();
    }

    private void Update()
    {
        SaveRequest.Update();
    }

    public void Init()
    {
        if (hasInitialized) { return; }
        hasInitialized = true;

        View = new SelnetorUI(this);
        View.SetClickHandler("save", () =>
        {
            var coords = Map.GetMapPoints();
            foreach (var mapCoord in coords)
            {
                // A fresh MeetingLocation is built for each point, so the last point wins; with no
                // points the old location stays.
                SpecificPart.Location = new MeetingLocation { Position = mapCoord };
            }

            SaveRequest.SetForm<Meeting>(SpecificPart);
            SaveRequest.StartRequest(ServiceUrl.Get("/api/story/part/{0}/{1}", Data.StoryPartID, "meet"));
        });

        View.SetClickHandler("characters", OnCharacters);
        View.Button["characters"].SetButtonText("select characters");
    }

    void OnCharacters()
    {
        // The callback sits on a static member, so whichever page opened the list last receives
        // the selection.
        CharacterMultiselect.OnOK = OnCharactersSelected;

        // An empty list lets the id projection below run on a part that has no characters yet.
        if (SpecificPart.Characters == null)
        {
            SpecificPart.Characters = new List<MeetingCharacter>();
        }

        View.UI.SetViewData("selected-characters", SpecificPart.Characters.Select(x => x.ID).ToList());
        View.UI.OpenModalScreen("CharacterList");
    }

    private void OnCharactersSelected(List<int> characterIds)
    {
        View.UI.CloseModalScreen("CharacterList");

        // Rebuilt from ids alone: each new MeetingCharacter carries only its ID.
        SpecificPart.Characters = characterIds.Select(i => new MeetingCharacter() { ID = i }).ToList();
        BindCharacterNames(characterIds);
    }

    public void BindCharacterNames(List<int> characterIds)
    {
        if (characterIds.Count < 1)
        {
            View.Button["characters"].SetButtonText("select characters");
        }
        else
        {
            var characterOrg = UnityEngine.Object.FindObjectOfType<DynamicCharacterPartOrganizer>();

            var characterNames = new List<string>();
            foreach (var characterId in characterIds)
            {
                // Ids with no data are skipped, so for ids [2, 5] where only 2 is known, the
                // button shows just the name for 2.
                var characterData = characterOrg.GetCharacterData(characterId);
                if (characterData != null)
                {
                    characterNames.Add(characterData.Name);
                }
            }

            View.Button["characters"].SetButtonText(string.Join(", ", characterNames.ToArray()));
        }
    }

    public void UiActivated()
    {
        Init();

        Data = View.UI.GetViewData<StoryExportPart>("part");
        SpecificPart = Data.PartData as Meeting;

        Map.Bind(new MeetingLocation[] { SpecificPart.Location });
        Map.UiActivated();

        if (SpecificPart.Characters != null)
        {
            BindCharacterNames(SpecificPart.Characters.Select(x => x.ID).ToList());
        }
    }

    public void UiDeactivated()
    {
        Map.UiDeactivated();
        Map.ClearMapPoints();
    }
}
