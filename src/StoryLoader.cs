/*
 * Builds a playable story from a list of StoryExport records, read either from a local Resources
 * text asset or from a web XML request. The first record becomes the primary story, and the rest
 * are kept by StoryID as child stories for branching. LoadPrimaryStory runs each part through a
 * factory registered under the part's Type string and parents the inactive results under one
 * container. PlayStory then resets every part and activates the first. Each part's completion
 * callback, OnStoryPartEnded, activates the next part and saves progress; after the last part it
 * saves completion and may load a queued branch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Evlanix.StoryBuilder.Data.StoryParts;
using Evlanix.StoryBuilder.StoryParts;
using Selnetor;
using TordaVik.StoryBuilder;
using Selnetor.OfflineData;
using UnityEngine;


public class StoryLoader : MonoBehaviour
{
    /// <summary>
    /// Static, so it is shared by every loader; a URL is recorded before its request starts, so a
    /// later LoadStory with the same URL on any loader returns without loading.
    /// </summary>
    public static List<string> LoadedUrls = new List<string>();

    public bool AutoLoadStory;
    /// <summary>
    /// Only used when StoryURL is null or empty.
    /// </summary>
    public string LocalStoryResource = "Story_5";
    public string StoryURL = string.Empty;
    public Transform PrefabTalk;
    public Transform PrefabNarrative;
    public Transform PrefabGoTo;
    public Transform PrefabMeet;
    public Transform PrefabFind;
    public Transform PrefabChoice;
    public Transform PrefabEnd;
    public Transform PrefabCustom;

	public List<IGameStoryPart> StorySequence = new List<IGameStoryPart>();
    /// <summary>
    /// Case-insensitive, so "Bob" and "bob" share one entry; filled on demand by
    /// GetCharacterAtPosition.
    /// </summary>
    public Dictionary<string, DynamicCharacter> StoryCharacters = new Dictionary<string, DynamicCharacter>(StringComparer.OrdinalIgnoreCase);

    public StoryExport Story;
    GameObject StoryContainerObject;

    bool StoryCompletedProcessed;
    public bool StoryCompleted { get; private set; }

    public class PartResult
    {
        public Transform Transform { get; set; }
        public IGameStoryPart Part { get; set; }
    }
    /// <summary>
    /// Set to this for a top-level story, or to the loader passed to LoadPrimaryStory; Choice parts
    /// are handed this loader rather than this one.
    /// </summary>
    public StoryLoader ParentLoader;

    /// <summary>
    /// Started by LoadStory and polled every frame in Update.
    /// </summary>
    UnityXmlService<List<StoryExport>> webRequest = new UnityXmlService<List<StoryExport>>();
    bool hasLoaded;
    bool hasRegisteredProcessors;

    /// <summary>
    /// Maps a part's Type string (exact, case-sensitive match) to a factory; parts whose Type has
    /// no entry are skipped during loading.
    /// </summary>
    Dictionary<string, Func<StoryExportPart, PartResult>> PartProcessors = new Dictionary<string, Func<StoryExportPart, PartResult>>();
    /// <summary>
    /// Keyed by StoryID; a duplicate ID in the loaded list makes Dictionary.Add throw.
    /// </summary>
    Dictionary<long, StoryExport> LoadedChildStories = new Dictionary<long, StoryExport>();
    /// <summary>
    /// Instantiated part transforms, in the same order as StorySequence.
    /// </summary>
    List<Transform> LoadedParts = new List<Transform>();

    public bool HasCharacter(string name)
    {
        return StoryCharacters.ContainsKey(name);
    }

    /// <summary>
    /// Returns null for an unknown name instead of throwing.
    /// </summary>
    public DynamicCharacter GetCharacter(string name)
    {
        if (StoryCharacters.ContainsKey(name))
        {
            return StoryCharacters[name];
        }
        return null;
    }

    /// <summary>
    /// On the first request for a name, the character is looked up case-insensitively in the
    /// current Story, built through the scene's DynamicCharacterPartOrganizer and cached; later
    /// requests move and reactivate the cached object. Returns null when the story has no such
    /// character.
    /// </summary>
    public DynamicCharacter GetCharacterAtPosition(string name, Vector3 position)
    {

        if (!StoryCharacters.ContainsKey(name))
        {
			// this character is not currently loaded, get it and attempt to load it
			StoryCharacterExport storyCharacter = Story.Characters.Where(x => x.Name.Equals(name, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
			if (storyCharacter == null)
            {
                return null;
            }

            // make sure the part organizer has the current character dynamics
            DynamicCharacterPartOrganizer partOrganizer = UnityEngine.Object.FindObjectOfType<DynamicCharacterPartOrganizer>();
            // Synching first means the copy made below reflects this story's data for the
            // character.
            partOrganizer.SynchCharacterData(storyCharacter, false);

            // load it now that part organizer is properly synched
            DynamicCharacter dynaChar = partOrganizer.GetCharacterCopy(name, position);
            // Cached under the requested spelling; the case-insensitive dictionary lets other
            // casings find it.
            StoryCharacters.Add(name, dynaChar);
        }
        else
        {
            Debug.Log(StoryCharacters[name]);
            StoryCharacters[name].transform.position = position;
            StoryCharacters[name].gameObject.SetActive(true);
        }
        
        // Both the new and the reused path end here, so the returned character has always had
        // PositionToFeet applied.
        StoryCharacters[name].PositionToFeet();
        return StoryCharacters[name];
    }

    /// <summary>
    /// Only records the ID, replacing any earlier one; the branch loads when the last part of the
    /// current story ends.
    /// </summary>
    public void QueueStoryBranchStart(long storyID)
    {
        QueuedBranchID = storyID;
    }

    public Transform MakePrefab(Transform t)
    {
        return MakePrefab(t, Vector3.zero);
    }
    /// <summary>
    /// A pos of exactly Vector3.zero selects the overload without a position, so the clone keeps
    /// the prefab's own position and rotation; any other pos places it there with identity
    /// rotation.
    /// </summary>
    public Transform MakePrefab(Transform t, Vector3 pos)
    {
        if (pos == Vector3.zero)
        {
            return Instantiate(t) as Transform;
        }
        else
        {
            return Instantiate(t, pos, Quaternion.identity) as Transform;
        }
    }

    public Vector3 ToVector(Evlanix.StoryBuilder.StoryParts.MeetingLocation location)
    {
        return new Vector3(location.Position.X, location.Position.Y, location.Position.Z);
    }

    /// <summary>
    /// The flag makes repeat calls no-ops; a second round of Add calls with the same keys would
    /// throw. Each factory casts PartData with as, instantiates its prefab, configures the
    /// component, and returns the transform and part together.
    /// </summary>
    public void RegisterProcessors()
    {
        if (hasRegisteredProcessors)
        {
            return;
        }

        hasRegisteredProcessors = true;
        PartProcessors.Add("Dialogue", (part) =>
        {
            Evlanix.StoryBuilder.StoryParts.Talk partTalk = part.PartData as Evlanix.StoryBuilder.StoryParts.Talk;
            Transform transform = MakePrefab(PrefabTalk);

            TextDisplayStoryPart textDisplayPart = transform.GetComponent<TextDisplayStoryPart>();
            textDisplayPart.Story = this;
            // Dialogue keeps each line's speaker and image, while Narration below blanks both and
            // marks the part as narration.
            foreach (var soryTalklLine in partTalk.Lines)
            {
                textDisplayPart.AddTalk(soryTalklLine.CharacterName, soryTalklLine.Text, soryTalklLine.Image, soryTalklLine.EmotionID);
            }

            textDisplayPart.Inventory = new StoryPartInventoryHelper(part);


            return new PartResult()
            {
                Transform = transform,
                Part = textDisplayPart
            };
        });

        PartProcessors.Add("Narration", (part) =>
        {
            Evlanix.StoryBuilder.StoryParts.Talk partTalk = part.PartData as Evlanix.StoryBuilder.StoryParts.Talk;
            Transform transform = MakePrefab(PrefabNarrative);

            TextDisplayStoryPart textDisplayPart = transform.GetComponent<TextDisplayStoryPart>();
            textDisplayPart.IsNarration = true;
            textDisplayPart.Story = this;
            foreach (var soryTalklLine in partTalk.Lines)
            {
                textDisplayPart.AddTalk(string.Empty, soryTalklLine.Text, string.Empty, soryTalklLine.EmotionID);
            }

            textDisplayPart.Inventory = new StoryPartInventoryHelper(part);


            return new PartResult()
            {
                Transform = transform,
                Part = textDisplayPart
            };
        });
        PartProcessors.Add("Player.Meets", (part) =>
        {
            Evlanix.StoryBuilder.StoryParts.Meeting mtg = part.PartData as Evlanix.StoryBuilder.StoryParts.Meeting;

            Transform transform = MakePrefab(PrefabMeet);
            StoryMeeting instance = transform.GetComponent<StoryMeeting>();
            List<StoryCharacterExport> linkedCharacters = new List<StoryCharacterExport>();

            instance.Story = this;
            // Each meeting character ID is resolved against the story's character list; IDs with
            // no match are dropped silently.
            foreach (var meetChar in mtg.Characters)
            {
                StoryCharacterExport storyChar = Story.Characters.Where(x => x.Id == meetChar.ID).FirstOrDefault();
                if (storyChar != null)
                {
                    linkedCharacters.Add(storyChar);
                }
            }
            instance.SetPosition(ToVector(mtg.Location));
            instance.SetCharacters(linkedCharacters, true);
            instance.Inventory = new StoryPartInventoryHelper(part);

            return new PartResult()
            {
                Transform = transform,
                Part = instance
            };
        });
        PartProcessors.Add("Player.Finds", (part) =>
        {
            Evlanix.StoryBuilder.StoryParts.FindObject myFindData =
                part.PartData as Evlanix.StoryBuilder.StoryParts.FindObject;
            Transform transform = MakePrefab(PrefabFind);
            StoryFindObject instance =
                transform.GetComponent<StoryFindObject>();
            instance.Data = myFindData;
            // The same item data is added once per listed location, so two locations give two
            // findable items.
            foreach (var location in myFindData.Locations)
            {
                instance.AddItem(myFindData.Item, ToVector(location));
            }
            return new PartResult()
            {
                Transform = transform,
                Part = instance
            };
        });
        PartProcessors.Add("Player.Goes", (part) =>
        {
            Evlanix.StoryBuilder.StoryParts.GoTo gotoData = part.PartData as Evlanix.StoryBuilder.StoryParts.GoTo;
            Transform transform = MakePrefab(PrefabGoTo);
            StoryGoTo instance = transform.GetComponent<StoryGoTo>();
            instance.SetPosition(ToVector(gotoData.Location));
            instance.Inventory = new StoryPartInventoryHelper(part);

            return new PartResult()
            {
                Transform = transform,
                Part = instance
            };
        });
        PartProcessors.Add("Choice", (part) =>
        {
            Evlanix.StoryBuilder.StoryParts.Choice choice = part.PartData as Evlanix.StoryBuilder.StoryParts.Choice;

            Transform transform = MakePrefab(PrefabChoice);
            PlayerChoiceStoryPart instance = transform.GetComponent<PlayerChoiceStoryPart>();
            // The loader passed here is ParentLoader, not this.
            instance.SetData(choice, this.ParentLoader);

            return new PartResult()
            {
                Transform = transform,
                Part = instance
            };
        });
        PartProcessors.Add("Custom", (part) =>
        {
            var data = part.PartData as CustomAction;

            Transform transform = MakePrefab(PrefabCustom);
            StoryCustomAction instance = transform.GetComponent<StoryCustomAction>();
            instance.SetData(data, this);

            return new PartResult()
            {
                Transform = transform,
                Part = instance
            };
        });
        PartProcessors.Add("End", (part) =>
        {
            Evlanix.StoryBuilder.StoryParts.End end = part.PartData as Evlanix.StoryBuilder.StoryParts.End;

            Transform transform = MakePrefab(PrefabEnd);
            StoryEnd instance = transform.GetComponent<StoryEnd>();
            instance.Inventory = new StoryPartInventoryHelper(part);


            instance.SetData(end);

            return new PartResult()
            {
                Transform = transform,
                Part = instance
            };
        });
    }

    /// <summary>
    /// Names without a case here, such as "End" or "Player.Finds", return PrefabTalk.
    /// </summary>
    public Transform GetPrefab(string systemName)
    {
        switch (systemName)
        {
            case "Dialogue":
                return PrefabTalk;
            case "Custom":
                return PrefabCustom;
            case "Narration":
                return PrefabNarrative;
            case "Player.Meets":
                return PrefabMeet;
            case "Player.Goes":
                return PrefabGoTo;
            case "Choice":
                return PrefabChoice;
            default:
                return PrefabTalk;
        }
    }
    void Start()
    {
        if (AutoLoadStory)
        {
            LoadStory();
        }

    }

    /// <summary>
    /// The local path loads synchronously; the web path only starts the request, and loading
    /// finishes in Update when the response resolves.
    /// </summary>
    public void LoadStory()
    {

        if (string.IsNullOrEmpty(StoryURL))
        {
            TextAsset ta = Resources.Load<TextAsset>(LocalStoryResource);
            LoadStory(ta.text);
        }
        else
        {
            if (LoadedUrls.Contains(StoryURL))
            {
                // already loaded, don't load it again but become inactive
                return;
            }
            LoadedUrls.Add(StoryURL);
            webRequest.StartRequest(StoryURL);
        }
    }

    /// <summary>
    /// With an empty sequence nothing activates, so OnStoryPartEnded never runs and no completion
    /// is saved.
    /// </summary>
    void PlayStory()
    {
        // initialize all story parts. if a played point reloads, it needs to be re-setup for the scene
        foreach (var part in this.StorySequence)
        {
            part.Reset();
        }
        // start the first part
        if (this.StorySequence.Count > 0)
        {
            this.StorySequence[0].ActivateStoryPart(Story);
        }
    }

    /// <summary>
    /// Parts not in the current sequence are ignored. Example with three parts: when part 0 ends,
    /// part 1 activates and index 0 is saved; when part 2 ends, nextIndex becomes 3, which equals
    /// Count, so completion is saved and any queued branch loads.
    /// </summary>
    public void OnStoryPartEnded(IGameStoryPart part)
    {
        int nextIndex = StorySequence.IndexOf(part);

        if (nextIndex < 0)
        {
            return;
        }

        // start the next part, if one exists
        nextIndex++;

        if (nextIndex < this.StorySequence.Count)
        {
            this.StorySequence[nextIndex].ActivateStoryPart(Story);
            // The saved index is that of the part that just finished.
            StoryContext.Current.AutoSavePlayerState(Story.StoryID, nextIndex - 1);
        }
        else
        {
			StoryContext.Current.AutoSavePlayerStoryComplete(Story.StoryID);
			// this is the last part of the story

            if (QueuedBranchID != null)
            {
                StoryExport childStory = GetChildStory(QueuedBranchID.Value);
                // Cleared before loading, so the queued branch is consumed once.
                QueuedBranchID = null;
                StoryContext.Current.LoadStoryObject(childStory, this);

            }
        }
    }

    /// <summary>
    /// A null parentLoader makes this loader its own parent. Processors are registered before any
    /// part is built, and characters are registered with the organizer before any part prefab is
    /// created.
    /// </summary>
    public void LoadPrimaryStory(StoryExport story, StoryLoader parentLoader)
    {
        RegisterProcessors();

        if (parentLoader == null)
        {
            this.ParentLoader = this;
        }
        else
        {
            this.ParentLoader = parentLoader;
        }

        Story = story;

        // A second load on this loader replaces the parts and the container of the first.
        StorySequence.Clear();
        LoadedParts.Clear();
        if (StoryContainerObject != null)
        {
            // Destroying the old container also destroys the part objects parented under it.
            Destroy(StoryContainerObject);
        }

        GameObject storyContainerObject = new GameObject(string.Format("Story"));
        StoryContainerObject = storyContainerObject;

        StoryContext.Current.LoadInventory(Story);

        DynamicCharacterPartOrganizer partOrganizer = UnityEngine.Object.FindObjectOfType<DynamicCharacterPartOrganizer>();
        partOrganizer.BuildAndRegisterCharacters(story.Characters, true);

        Write.Collection("story characters {0}", story.Characters, x => string.Format("{0}-{1}", x.Name, x.Id));

        foreach (var part in Story.StoryParts)
        {
            // Because unknown types are skipped, a StorySequence index can differ from the part's
            // index in Story.StoryParts; saved progress uses the StorySequence index.
            if (PartProcessors.ContainsKey(part.Type))
            {
                PartResult processorResult = PartProcessors[part.Type](part);
                this.StorySequence.Add(processorResult.Part);

                LoadedParts.Add(processorResult.Transform);
                // The completion hook is attached before the object is hidden; each part stays
                // inactive until it is activated in sequence.
                processorResult.Part.OnStoryPartComplete = OnStoryPartEnded;
                processorResult.Transform.gameObject.SetActive(false);

                processorResult.Transform.parent = storyContainerObject.transform;
            }
        }

        PlayStory();
    }
    /// <summary>
    /// The XML holds a list of StoryExport, not a single story.
    /// </summary>
    void LoadStory(string xml)
    {
        var stories = UnityXmlService<List<StoryExport>>.Deserialize(xml);
        LoadStory(stories);
    }

    /// <summary>
    /// Example: for [A, B, C], A is played and B and C are stored as children under their StoryIDs;
    /// a single-item list has no children. An empty list fails at the index 0 access.
    /// </summary>
    private void LoadStory(List<StoryExport> storyCollection)
    {

        ParentLoader = this;

        hasLoaded = true;

        LoadedChildStories.Clear();

        if (storyCollection.Count > 1)
        {
            // we have child stories, skip the first one since it's the parent
            for (int i = 1; i < storyCollection.Count; i++)
            {
                var child = storyCollection[i];
                LoadedChildStories.Add(child.StoryID, child);
            }
        }

        LoadPrimaryStory(storyCollection[0], null);
    }

    /// <summary>
    /// Null means no branch is pending.
    /// </summary>
    public long? QueuedBranchID { get; private set; }


    /// <summary>
    /// When the request reports a resolved response, its deserialized list is loaded through the
    /// same path as the local text asset.
    /// </summary>
    public void Update()
    {
        if (webRequest.AttemptResolveReesponse())
        {
            LoadStory(webRequest.Result);
        }
    }

    /// <summary>
    /// Returns null when the ID is not among the child stories of the last loaded list.
    /// </summary>
    public StoryExport GetChildStory(long storyId)
    {
        if (LoadedChildStories.ContainsKey(storyId))
        {
            return LoadedChildStories[storyId];
        }
        else
        {
            return null;
        }
    }
}
