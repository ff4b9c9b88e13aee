/*
 * Keeps a catalogue of character part templates, taken from this object's children and grouped by
 * part type name, and assembles characters from them. It also caches built characters by numeric
 * id and by name. Init fills the catalogue once, and every lookup calls it first, so lookups work
 * even before Start. Character records come from the XML request polled in Update, from
 * BuildAndRegisterCharacters or from SynchCharacterData. Each record is built, deactivated and
 * entered in AllCharacters, CharacterIdLookUp, CharacterNameLookUp and AllCharacterData, and these
 * four must stay in step. Callers get visible characters from GetCharacterCopy, which clones a
 * hidden cached build, and part ids are normalised by CleanPartID on both sides of every
 * comparison.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Evlanix.StoryBuilder.StoryParts;
using Selnetor;
using Selnetor.OfflineData;
using Evlanix.StoryBuilder.Data.StoryParts;

namespace Selnetor
{
    public class DynamicCharacterPartOrganizer : MonoBehaviour
    {
        /// <summary>
        /// Overwritten by Init with the DynamicCharacterPart components found under this object.
        /// </summary>
        public DynamicCharacterPart[] AllParts;
        public int characterCount = 0;
        /// <summary>
        /// Guards Init so the catalogue is filled once, since OrganizeParts appends and a second
        /// pass would list every template twice.
        /// </summary>
        private bool _hasInitialized = false;

        /// <summary>
        /// Polled in Update, and each result it reports replaces the whole character cache without
        /// merging.
        /// </summary>
        private UnityXmlService<List<StoryCharacterExport>> AllCharactersRequest = new UnityXmlService<List<StoryCharacterExport>>();

        /// <summary>
        /// Keyed by BodyParts names, ignoring case. Each list keeps the order
        /// GetComponentsInChildren gave, so index 0 is the part treated as the default for that
        /// type.
        /// </summary>
        private Dictionary<string, List<DynamicCharacterPart>> PartLookup = new Dictionary<string, List<DynamicCharacterPart>>(StringComparer.OrdinalIgnoreCase);

        //xml data
        public List<StoryCharacterExport> AllCharacterData = new List<StoryCharacterExport>();

        //gameobject base cache
        public List<DynamicCharacter> AllCharacters = new List<DynamicCharacter>();

        /// <summary>
        /// Keyed by the numeric id, while DynamicCharacter.CharacterID holds the same id as a
        /// string.
        /// </summary>
        public Dictionary<int, DynamicCharacter> CharacterIdLookUp = new Dictionary<int, DynamicCharacter>();

        /// <summary>
        /// Holds one build per name, ignoring case. When two characters share a name, which one is
        /// held depends on the registration path (see BuildAndRegisterSingleCharacter).
        /// </summary>
        public Dictionary<string, DynamicCharacter> CharacterNameLookUp = new Dictionary<string, DynamicCharacter>(StringComparer.OrdinalIgnoreCase);

        //gameobject base
        public Vector3 StartPos = new Vector3(0, 0, 0);

        public float increment = 9f;

        /// <summary>
        /// Null until Start runs, and the Start of any later instance replaces it.
        /// </summary>
        public static DynamicCharacterPartOrganizer Current { get; private set; }

        /// <summary>
        /// Returns the catalogue's own list rather than a copy, so changes to it change later
        /// lookups. An unknown type returns a new empty list.
        /// </summary>
        public List<DynamicCharacterPart> GetParts(string partType)                                                                                                                                             
        {
            Init();

            if (PartLookup.ContainsKey(partType))
            {
                return PartLookup[partType];
            }

            // no matching parts, returning empty
            return new List<DynamicCharacterPart>();
        }

        /// <summary>
        /// The first registered part of the type is the default. A type with no parts throws
        /// instead of returning null.
        /// </summary>
        public DynamicCharacterPart GetDefaultPart(BodyParts partType)
        {
            List<DynamicCharacterPart> parts = GetParts(partType.ToString());
            if (parts.Count < 1)
            {
                throw new Exception(string.Format("no parts registered for {0}", partType));
            }

            return parts[0];
        }

        /// <summary>
        /// Builds an export record for the default part, with colour ffffff and the template
        /// GameObject's name as Name.
        /// </summary>
        public Evlanix.StoryBuilder.Data.StoryParts.CharacterPartExport GetDefaultPartData(BodyParts partType)
        {
            var part = GetDefaultPart(partType);
            return new Evlanix.StoryBuilder.Data.StoryParts.CharacterPartExport()
            {
                Color = "ffffff",
                ID = part.PartID,
                Name = part.name,
                Part = part.PartType.ToString()
            };
        }

        /// <summary>
        /// Get a Specific part by type and id
        /// 
        /// Returns the first matching or default part
        /// </summary>
        /// <param name="partType"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public DynamicCharacterPart GetPart(string partType, string name)
        {
            Init();

            List<DynamicCharacterPart> allMatchingParts = null;
            DynamicCharacterPart part = null;
            // A null name throws here, because CleanPartID calls Trim on it. An id that matches
            // nothing falls back to the type's first part, so null comes back only when the type
            // has no list.
            name = CleanPartID(name);

            if (PartLookup.ContainsKey(partType))
            {
                allMatchingParts = PartLookup[partType];
                part = FindById(allMatchingParts, name);
                
            }

            if (part != null) { return part; }
            else if (allMatchingParts != null && allMatchingParts.Count > 0) { return allMatchingParts[0]; }

            return null;
        }

        /// <summary>
        /// Returns the first part whose cleaned id equals the cleaned id given, ignoring case. For
        /// example, " Ab\n1 " matches "ab1". A null list or id returns null.
        /// </summary>
        public DynamicCharacterPart FindById(List<DynamicCharacterPart> list, string id)
        {
            if (list == null || id == null) { return null; }

            string cleanId = CleanPartID(id);

            foreach (DynamicCharacterPart part in list)
            {
                if (CleanPartID(part.PartID).Equals(cleanId, StringComparison.OrdinalIgnoreCase)) { return part; }
            }

            return null;
        }

        /// <summary>
        /// Same match as the part overload, applied to export records. A record with a null ID
        /// throws inside CleanPartID.
        /// </summary>
        public CharacterPartExport FindById(List<CharacterPartExport> list, string id)
        {
            if (list == null || id == null) { return null; }

            string cleanId = CleanPartID(id);

            foreach (CharacterPartExport part in list)
            {
                if (CleanPartID(part.ID).Equals(cleanId, StringComparison.OrdinalIgnoreCase)) { return part; }
            }

            return null;
        }

        /// <summary>
        /// Returns a list of parts used by the character
        /// </summary>
        /// <param name="character"></param>
        /// <returns></returns>
        public List<DynamicCharacterPart> GetParts(StoryCharacterExport character)
        {
            return GetParts(character, false);
        }

        /// <summary>
        /// Export entries whose type or id is not in the catalogue are skipped without notice, so
        /// the result can be shorter than character.Parts. Without makeCopies the templates
        /// themselves are returned.
        /// </summary>
        public List<DynamicCharacterPart> GetParts(StoryCharacterExport character, bool makeCopies)
        {
            Init();

            List<DynamicCharacterPart> parts = new List<DynamicCharacterPart>();

            foreach (CharacterPartExport part in character.Parts)
            {
                if (PartLookup.ContainsKey(part.Part))
                {
                    DynamicCharacterPart record = FindById(PartLookup[part.Part], part.ID);
                    if (record != null)
                    {
                        if (makeCopies)
                        {
                            // Instantiate gives a new root-level object, so the template stays in
                            // its place under this organiser.
                            parts.Add(Instantiate(record) as DynamicCharacterPart);
                        }
                        else
                        {
                            parts.Add(record);
                        }
                    }
                }
            }

            return parts;
        }

        /// <summary>
        /// Linear search over the record list that returns null when the id is absent.
        /// </summary>
        public StoryCharacterExport GetCharacterData(int id)
        {
            return AllCharacterData.Where(x => x.Id == id).FirstOrDefault();
        }

        /// <summary>
        /// Returns the cached, inactive build itself, so changes made to it appear in every later
        /// copy.
        /// </summary>
        public DynamicCharacter GetCharacterOriginal(int id)
        {
            if (CharacterIdLookUp.ContainsKey(id)) { return CharacterIdLookUp[id]; }
            return null;
        }

        public DynamicCharacter GetCharacterCopy(int id, Vector3 position)
        {
            DynamicCharacter original = GetCharacterOriginal(id);
            if (original == null) { return null; }

            // The clone is activated because the cached original is kept inactive. Instantiate
            // adds a "(Clone)" suffix to the name, so the name is reset below, and the id and name
            // fields are copied explicitly.
            DynamicCharacter newCharacter = Instantiate(original, position, Quaternion.identity) as DynamicCharacter;
            newCharacter.gameObject.SetActive(true);
            newCharacter.gameObject.name = original.CharacterName;
            newCharacter.CharacterName = original.CharacterName;
            newCharacter.CharacterID = original.CharacterID;
            return newCharacter;
        }

        /// <summary>
        /// The name match ignores case, because of the dictionary's comparer.
        /// </summary>
        public DynamicCharacter GetCharacterOriginal(string name)
        {
            if (CharacterNameLookUp.ContainsKey(name)) { return CharacterNameLookUp[name]; }
            return null;
        }

        /// <summary>
        /// Name-based counterpart of the id overload above, with the same activation and renaming.
        /// </summary>
        public DynamicCharacter GetCharacterCopy(string name, Vector3 position)
        {
            DynamicCharacter original = GetCharacterOriginal(name);
            if (original == null) { return null; }

            DynamicCharacter newCharacter = Instantiate(original, position, Quaternion.identity) as DynamicCharacter;
            newCharacter.gameObject.SetActive(true);
            newCharacter.gameObject.name = original.CharacterName;
            newCharacter.CharacterName = original.CharacterName;
            newCharacter.CharacterID = original.CharacterID;
            return newCharacter;

        }

        /// <summary>
        /// Only starts the request. Its result is picked up later in Update and goes through
        /// BuildAndRegisterCharacters.
        /// </summary>
        public void BuildAndRegisterCharactersForUser()
        {
            AllCharactersRequest.StartRequest(ServiceUrl.Get("/api/character/all"));
        }

        public void BuildAndRegisterCharacters(List<StoryCharacterExport> characterData)
        {
            BuildAndRegisterCharacters(characterData, false);
        }

        /// <summary>
        /// Without merge, all caches are cleared, their built characters destroyed, and
        /// AllCharacterData takes over the caller's list itself, so later registrations change that
        /// same list. With merge, ids already cached are skipped.
        /// </summary>
        public void BuildAndRegisterCharacters(List<StoryCharacterExport> characterData, bool merge)
        {
            if (!merge)
            {
                // Built GameObjects are destroyed before the lists that reference them are
                // cleared.
                AllCharacters.ForEach(x => Destroy(x.gameObject));
                CharacterIdLookUp.Clear();
                AllCharacters.Clear();
                CharacterNameLookUp.Clear();

                AllCharacterData = characterData;
            }

            // Without merge the id lookup was just cleared, so an id is skipped only when it
            // repeats within characterData itself.
            foreach (StoryCharacterExport data in characterData )
            {
                //should never happen?
                if(CharacterIdLookUp.ContainsKey(data.Id))
                {
                    continue;                   
                }

                // Merge is passed on as overwrite. A new character whose name matches a cached one
                // therefore takes over that name entry, and a stored record with the same id is
                // replaced.
                BuildAndRegisterSingleCharacter(data, merge);
            }
        }

        /// <summary>
        /// This overload always overwrites any cached entry for the id.
        /// </summary>
        public void SynchCharacterData(StoryCharacterExport data)
        {
            BuildAndRegisterSingleCharacter(data, true);
        }

        public void SynchCharacterData(StoryCharacterExport data, bool overwrite)
        {
            BuildAndRegisterSingleCharacter(data, overwrite);
        }

        /// <summary>
        /// With overwrite, any previous entry for this id is removed from every cache and its build
        /// destroyed before the new build is added. Without it, an id that is already cached is
        /// skipped, and the new build, already made, is destroyed.
        /// </summary>
        private void BuildAndRegisterSingleCharacter(StoryCharacterExport data, bool overwrite)
        {
            // The build happens before any check, so a record that is then skipped still costs a
            // full build. Deactivating keeps cached originals hidden, and GetCharacterCopy
            // activates its clones.
            DynamicCharacter newCharacter = BuildCharacter(data);
            newCharacter.gameObject.SetActive(false);
            if (overwrite)
            {
                // CharacterID is a string, so the numeric id is compared in its string form.
                string idString = data.Id.ToString();
                DynamicCharacter remove = AllCharacters.Where(x => x.CharacterID == idString).FirstOrDefault();
                if(remove != null)
                {
                    AllCharacters.Remove(remove);
                    Destroy(remove.gameObject);
                    // A renamed character's old name entry goes too, when it points at this build.
                    if (CharacterNameLookUp.ContainsKey(remove.CharacterName) && CharacterNameLookUp[remove.CharacterName] == remove)
                    {
                        CharacterNameLookUp.Remove(remove.CharacterName);
                    }
                }
                if(CharacterIdLookUp.ContainsKey(data.Id))
                {
                    CharacterIdLookUp.Remove(data.Id);
                }
                // The new name's entry is replaced as well.
                if (CharacterNameLookUp.ContainsKey(newCharacter.CharacterName))
                {
                    CharacterNameLookUp.Remove(newCharacter.CharacterName);
                }

                // Only the first record with this id is removed. The new one is appended below, so
                // an overwritten character moves to the end of AllCharacterData.
                if (AllCharacterData.Any(x => x.Id == data.Id))
                {
                    AllCharacterData.Remove(AllCharacterData.First(x => x.Id == data.Id));
                }
            }
            else
            {
                // Without overwrite, a cached id keeps its old build and the new one is discarded.
                if (CharacterIdLookUp.ContainsKey(data.Id)) { Destroy(newCharacter.gameObject); return; }
            }

            AllCharacters.Add(newCharacter);
            // Add would throw on a duplicate key, but both branches above either remove a cached
            // id or return first.
            CharacterIdLookUp.Add(data.Id, newCharacter);
            // In the non-overwrite path a name already held by another build keeps pointing there,
            // so this build can then be found by id only.
            if(!CharacterNameLookUp.ContainsKey(newCharacter.CharacterName))
            {
                CharacterNameLookUp.Add(newCharacter.CharacterName, newCharacter);
            }
            
            // Keeps one data record per id. Without merge the list is the caller's own and already
            // holds this record.
            if (!AllCharacterData.Any(x => x.Id == data.Id))
            {
                AllCharacterData.Add(data);
            }
        }

        /// <summary>
        /// Iterate through the character colors and apply them to the instanced parts in the composed character
        /// </summary>
        public void SetCharacterColors(DynamicCharacter character, StoryCharacterExport data)
        {
            // Each child part is matched to an export entry by cleaned id. Parts without an entry
            // keep their colour, and parts sharing an id all get the first entry's colour.
            DynamicCharacterPart[] charParts = character.GetComponentsInChildren<DynamicCharacterPart>();
            foreach (DynamicCharacterPart part in charParts)
            {
                CharacterPartExport exp = FindById(data.Parts, part.PartID);
                if (exp != null)
                {
                    part.SetColor(exp.Color);
                }
            }
        }

        /// <summary>
        /// The key is the enum name, the same string GetParts(BodyParts.ToString()) looks up.
        /// </summary>
        public static string DeterminePartType(DynamicCharacterPart part)
        {
            return part.PartType.ToString();
        }

        /// <summary>
        /// A part is added before its id is checked, so a null PartID throws with the lookup partly
        /// filled. Init has already set its flag by then, so it does not retry. IDs are cleaned in
        /// place on the templates.
        /// </summary>
        public static void OrganizeParts(DynamicCharacterPart[] parts, Dictionary<string, List<DynamicCharacterPart>> partLookup)
        {
            foreach (DynamicCharacterPart part in parts)
            {
                string partType = DeterminePartType(part);

                if (!partLookup.ContainsKey(partType))
                {
                    partLookup.Add(partType, new List<DynamicCharacterPart>());
                }

                partLookup[partType].Add(part);

                //preposessing: remove bad characters from id strings
                if (part.PartID == null) { throw new Exception("part type is missing id!"); }
                part.PartID = CleanPartID(part.PartID);
            }
        }

        /// <summary>
        /// Removes spaces, tabs, CR and LF anywhere in the string, not only at its ends. For
        /// example, " a b\r\n" becomes "ab". Case is kept, and the callers compare ignoring case. A
        /// null id throws.
        /// </summary>
        public static string CleanPartID(string id)
        {
            return id.Trim().Replace(Environment.NewLine, string.Empty).Replace("\r", string.Empty).Replace("\t", string.Empty).Replace("\n", string.Empty).Replace(" ", string.Empty).Trim();
        }

        public void Start()
        {
            Current = this;
            Init();
        }

        public void Init()
        {
            // The flag is set before organising, so a failure inside OrganizeParts is not retried
            // on later calls.
            if (_hasInitialized) { return; }
            _hasInitialized = true;

            // By default GetComponentsInChildren skips inactive children, so parts on inactive
            // objects are never catalogued.
            AllParts = GetComponentsInChildren<DynamicCharacterPart>();
            OrganizeParts(AllParts, PartLookup);

        }

        public void Update()
        {
            // Each time the request reports a result, every cached character is destroyed and
            // rebuilt from it.
            if (AllCharactersRequest.AttemptResolveReesponse())
            {
                BuildAndRegisterCharacters(AllCharactersRequest.Result);
            }
        }

        public DynamicCharacterPart GetRandomPart(BodyParts partType)
        {
            // A type with no parts gives null. Each branch returns a copy, never the shared template.
            List<DynamicCharacterPart> parts = GetParts(partType.ToString());
            if (parts.Count < 1) { return null; }
            // With one part that part is copied. Otherwise the integer Random.Range excludes its
            // upper bound, so any index from 0 to Count-1 can be picked.
            if (parts.Count == 1) { return Instantiate(parts[0]) as DynamicCharacterPart; }

            // can not be null here
            // return a randomly indexed instance of the part
            return Instantiate(parts[UnityEngine.Random.Range(0, parts.Count)]) as DynamicCharacterPart;
        }

        /// <summary>
        /// Copies the first part of the type from the list and activates the copy. Further parts of
        /// the same type are ignored.
        /// </summary>
        private DynamicCharacterPart GetPart(IEnumerable<DynamicCharacterPart> parts, BodyParts partType)
        {
            DynamicCharacterPart original = parts.Where(p => p.PartType == partType).FirstOrDefault();
            if (original == null) { return null; }

            DynamicCharacterPart inst = Instantiate(original) as DynamicCharacterPart;
            if (inst == null) { return null; }

            inst.gameObject.SetActive(true);
            return inst;

        }

        /// <summary>
        /// A missing part is replaced by a copy of whatever GetPart returns for the type, which is
        /// the matching part or else the type's first part. Unlike copies from the list overload,
        /// this one is not activated here.
        /// </summary>
        public DynamicCharacterPart EnsurePart(DynamicCharacterPart part, BodyParts type)
        {
            if (part == null)
            {
                DynamicCharacterPart def = GetPart(type.ToString(), "xxxxxxxxxxxxxxxxxxxxxxxx");
                if (def == null) { return null; }
                return Instantiate(def) as DynamicCharacterPart;
            }
            return part;
        }

        /// <summary>
        /// Takes Character Data and builds and instantiates a character from it
        /// </summary>
        /// <param name="data"></param> 
        /// <returns></returns>
        public DynamicCharacter BuildCharacter(StoryCharacterExport data)
        {
            // Templates are passed here without copies, because the list overload of GetPart makes
            // its own copy of each part.
            GameObject character = BuildCharacter(Vector3.zero, GetParts(data));
            DynamicCharacter dc = character.GetComponent<DynamicCharacter>();
            // The string form of the id is what the overwrite lookup in
            // BuildAndRegisterSingleCharacter compares against.
            dc.CharacterID = data.Id.ToString();
            dc.CharacterName = data.Name;
            dc.gameObject.name = data.Name;

            // Colours are applied after assembly, since they go to the copies now under the
            // character.
            SetCharacterColors(dc, data);

            return dc;
        }

        public GameObject BuildCharacter(Vector3 position, IEnumerable<DynamicCharacterPart> parts)
        {
            // StartPos is shared state, overwritten with every build position.
            StartPos = position;

            GameObject character = new GameObject("character");
            character.transform.position = StartPos;


            DynamicCharacterPart body = GetPart(parts, BodyParts.Body);
            DynamicCharacterPart head = GetPart(parts, BodyParts.Head);
            DynamicCharacterPart armRight = GetPart(parts, BodyParts.ArmRight);
            DynamicCharacterPart armLeft = GetPart(parts, BodyParts.ArmLeft);
            DynamicCharacterPart legs = GetPart(parts, BodyParts.Legs);
            DynamicCharacterPart mouth = GetPart(parts, BodyParts.Mouth);
            DynamicCharacterPart eyes = GetPart(parts, BodyParts.Eyes);

            // Fills any type the list lacked. A type with no templates stays null.
            body = EnsurePart(body, BodyParts.Body);
            head = EnsurePart(head, BodyParts.Head);
            armRight = EnsurePart(armRight, BodyParts.ArmRight);
            armLeft = EnsurePart(armLeft, BodyParts.ArmLeft);
            legs = EnsurePart(legs, BodyParts.Legs);
            mouth = EnsurePart(mouth, BodyParts.Mouth);
            eyes = EnsurePart(eyes, BodyParts.Eyes);

            // A missing part is only logged, and the build continues without it.
            if (body == null) { Debug.Log("missing body"); }
            if (head == null) { Debug.Log("missing head"); }
            if (armRight == null) { Debug.Log("missing armR"); }
            if (armLeft == null) { Debug.Log("missing armL"); }
            if (legs == null) { Debug.Log("missing legs"); }
            if (mouth == null) { Debug.Log("missing mouth"); }
            if (eyes == null) { Debug.Log("missing eyes"); }

            // Parts are parented first, because the copies start at the scene root.
            SetParent(body, character);
            SetParent(head, character);
            SetParent(armRight, character);
            SetParent(armLeft, character);
            SetParent(legs, character);
            SetParent(mouth, character);
            SetParent(eyes, character);

            // The body sits at the local origin. Head, arms and legs are placed against the body,
            // and mouth and eyes against the head only after the head itself has been placed.
            ZeroLocalPos(body);

            PositionToPart(head, body);
            PositionToPart(armRight, body);
            PositionToPart(armLeft, body);
            PositionToPart(legs, body);
            PositionToPart(mouth, head);
            PositionToPart(eyes, head);

            // Added last, and callers fetch it with GetComponent.
            character.AddComponent<DynamicCharacter>();

            return character;
        }

        /// <summary>
        /// Uses random parts with no EnsurePart fallback, so a type without templates is left out
        /// silently. The id is a fresh GUID string, and no name is set.
        /// </summary>
        public DynamicCharacter BuildCharacter()
        {
            StartPos = Vector3.zero;

            GameObject character = new GameObject("character");
            character.transform.position = StartPos;

            // Each part is a copy, so parenting below leaves the templates in place.
            DynamicCharacterPart body = GetRandomPart(BodyParts.Body);
            DynamicCharacterPart head = GetRandomPart(BodyParts.Head);
            DynamicCharacterPart armRight = GetRandomPart(BodyParts.ArmRight);
            DynamicCharacterPart armLeft = GetRandomPart(BodyParts.ArmLeft);
            DynamicCharacterPart legs = GetRandomPart(BodyParts.Legs);
            DynamicCharacterPart mouth = GetRandomPart(BodyParts.Mouth);
            DynamicCharacterPart eyes = GetRandomPart(BodyParts.Eyes);

            SetParent(body, character);
            SetParent(head, character);
            SetParent(armRight, character);
            SetParent(armLeft, character);
            SetParent(legs, character);
            SetParent(mouth, character);
            SetParent(eyes, character);

            ZeroLocalPos(body);

            PositionToPart(head, body);
            PositionToPart(armRight, body);
            PositionToPart(armLeft, body);
            PositionToPart(legs, body);
            PositionToPart(mouth, head);
            PositionToPart(eyes, head);

            character.AddComponent<DynamicCharacter>();

            DynamicCharacter dc = character.GetComponent<DynamicCharacter>();
            dc.CharacterID = Guid.NewGuid().ToString();

            return dc;
        }

        /// <summary>
        /// The null checks in these three helpers let a missing part skip parenting and positioning
        /// without failing.
        /// </summary>
        private void PositionToPart(DynamicCharacterPart part, DynamicCharacterPart otherPart) 
        {
            if (part == null || otherPart == null) { return; }
            part.PositionTo(otherPart);
        }

        private void SetParent(DynamicCharacterPart part, GameObject character)
        {
            if (part == null || character == null) { return; }
            part.transform.SetParent(character.transform);
        }

        private void ZeroLocalPos(DynamicCharacterPart part)
        {
            if (part == null) { return; }
            part.transform.localPosition = Vector3.zero;
        }

        /// <summary>
        /// One record per body part type, in this order. Any type with no parts throws through
        /// GetDefaultPart.
        /// </summary>
        public List<CharacterPartExport> GetNewCharacterDefaultParts()
        {
            return new List<CharacterPartExport>()
            {
                GetDefaultPartData(BodyParts.ArmLeft),
                GetDefaultPartData(BodyParts.ArmRight),
                GetDefaultPartData(BodyParts.Body),
                GetDefaultPartData(BodyParts.Eyes),
                GetDefaultPartData(BodyParts.Head),
                GetDefaultPartData(BodyParts.Legs),
                GetDefaultPartData(BodyParts.Mouth)
            };
        }
    }
}
