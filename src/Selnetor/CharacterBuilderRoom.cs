/*
 * Holds the character being edited and keeps one built model of it in the scene. UpdateCharacter
 * rebuilds the model from scratch. Start must find the part organizer before any rebuild happens.
 * Update reapplies the rotation and position every frame, so changes to those fields show at once.
 */
using System.Collections.Generic;
using Evlanix.StoryBuilder.Data.StoryParts;
using Evlanix.StoryBuilder.StoryParts;
using UnityEngine;

namespace Selnetor
{
    public class CharacterBuilderRoom : MonoBehaviour
    {
        public Transform CharacterSpawnPoint;

        public StoryCharacterExport Character { get; private set; }

        public void SetCurrentCharacter(StoryCharacterExport character)
        {
            this.Character = character;

            // A new character starts facing forward.
            this.CharacterBodyRotation = Quaternion.identity;
            UpdateCharacter();
        }

        public Camera CharacterCamera;
        DynamicCharacterPartOrganizer organizer;
        List<DynamicCharacter> createdCharacters = new List<DynamicCharacter>();
        public Quaternion CharacterBodyRotation = Quaternion.identity;
        public Vector3 CharacterPosition = Vector3.zero;
        public void Start()
        {
            this.organizer = GameObject.FindObjectOfType<DynamicCharacterPartOrganizer>();

        }

        public void UpdateCharacter()
        {
            // Old models are destroyed first, so only the latest build remains.
            foreach (var chr in createdCharacters)
                Destroy(chr.gameObject);
            createdCharacters.Clear();

            var character = this.organizer.BuildCharacter(this.Character);
            character.transform.position = CurrentCharacterPosition;
            createdCharacters.Add(character);
        }

        /// <summary>
        /// For example, a spawn point at (0,1,0) with CharacterPosition (2,0,0) gives (2,1,0).
        /// </summary>
        public Vector3 CurrentCharacterPosition { get { return CharacterSpawnPoint.position + CharacterPosition; } }

        public void Update()
        {
            foreach (var chr in createdCharacters)
            {
                chr.transform.localRotation = CharacterBodyRotation;
                chr.transform.position = CurrentCharacterPosition;
            }

        }

    }
}
