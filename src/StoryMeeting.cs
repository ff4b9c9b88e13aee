/*
 * Runs a story meeting spot that places characters around itself and completes when the player
 * arrives. SetCharacters records a spot for each character in a row next to this object.
 * ActivateStoryPart shows the object, puts each recorded character at its spot and points the
 * hero's helper arrow here. When the player enters the trigger with all inventory relations
 * satisfied, the part completes. Story and Inventory must be assigned first.
 */
using BelveRio.Core;
using System.Collections.Generic;
using Evlanix.StoryBuilder.Data.StoryParts;
using UnityEngine;
using TordaVik.StoryBuilder;

public class StoryMeeting : MonoBehaviour, IGameStoryPart
{
    public Transform Person;

    public string PlayerTag = "Player";
    /// <summary>
    /// Maps character name to the spot chosen in SetCharacters; ActivateStoryPart places the
    /// characters again from it.
    /// </summary>
    Dictionary<string, Vector3> CharacterPositions = new Dictionary<string, Vector3>();







    #region properties for IGameStoryPart

    public StoryLoader Story { get; set; }
    public StoryPartInventoryHelper Inventory { get; set; }


    public void SetPosition(Vector3 position)
    {
        this.transform.position = position;
    }


    public void SetCharacters(List<StoryCharacterExport> characters, bool ignoreIfSet = false)
    {
        Vector3 distVector = new Vector3(10, 0, 0);
        int i = 1;
        foreach( StoryCharacterExport character in characters)
        {
            // The offset is 10 units along x per character, so the first goes at +10, the second
            // at +20, and so on.
            Vector3 position = this.transform.position + distVector * i;
            // Recorded even when placement is skipped below, so ActivateStoryPart still places
            // that character; a repeated name makes Dictionary.Add throw.
            CharacterPositions.Add(character.Name, position);

            if (ignoreIfSet && Story.HasCharacter(character.Name))
            {
                i++;
                continue;
            }
            AddPerson(character, position);
            
            i++;
        }
    }

    public void AddPerson(StoryCharacterExport character, Vector3 pos)
    {
        Story.GetCharacterAtPosition(character.Name, pos);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == PlayerTag)
        {
            // A failed check only logs the missing items, so the part stays active and the player
            // can return.
            if(!Inventory.CheckAllInventoryRelations())
            {
                Debug.Log("missing " + string.Join(", ", Inventory.Errors.ToArray()));
                return;
            }
            PlayerUtility.Hero.HelperArrow.SetCurrentTarget(null);
            this.gameObject.SetActive(false);
            this.OnStoryPartComplete.Invoke(this);
        }
    }

    #endregion properties for IGameStoryPart



    // Start is called before the first frame update
    void Start()
    {
    }




    // Update is called once per frame
    void Update()
    {

    }



    public void Reset()
    {
        
    }

    public void ActivateStoryPart(Evlanix.StoryBuilder.Data.StoryParts.StoryExport story)
    {
        this.gameObject.SetActive(true);



        foreach(KeyValuePair<string, Vector3> characterPosition in CharacterPositions)
        {
            Story.GetCharacterAtPosition(characterPosition.Key, characterPosition.Value);
        }

        
        PlayerUtility.Hero.HelperArrow.SetCurrentTarget(this.transform);
    }

    public System.Action<IGameStoryPart> OnStoryPartComplete { get; set; }

}
