/*
 * RouteManager calls these public static methods, which read and change LoadedData and write the
 * whole store to disk after each change. LoadOffLineData must run before any route is answered.
 * Owner turns a token into a username, and MyStories, CharactersOf and AuthorId turn that username
 * into the stories, characters and author id it owns. Part writes go through SavePart or
 * ChangeTalk into PutPart, which takes new part ids from the store's counters and sets each part's
 * type and display text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evlanix.StoryBuilder;
using Evlanix.StoryBuilder.Data.StoryParts;
using Evlanix.StoryBuilder.StoryParts;
using TordaVik.StoryBuilder;

namespace Selnetor.OfflineData
{
    /// <summary>
    /// The offline back end: one route method for each service URL, over LoadedData, and every
    /// change is saved at once. A request with no known token acts as the anonymous user "", so
    /// what it makes belongs to no signed-in user.
    /// </summary>
    public static class StoryDataManager
    {
        public static bool LoggingEnabled { get; set; }

        public static Action<string> LogAction { get; set; }

        public static OfflineDataStore LoadedData { get; set; }

        public static void LoadOffLineData()
        {
            // A missing file gives an empty store: no part types, no users, and counters that
            // start at 1.
            LoadedData = DataSerializer.Load() ?? new OfflineDataStore();
            Log(string.Format("offline data: {0} stories, {1} users", LoadedData.Stories.Count, LoadedData.Users.Count));
        }

        internal static void Log(string text)
        {
            if (LoggingEnabled && LogAction != null)
            {
                LogAction(text);
            }
        }

        #region Users

        [Route("/api/user/login")]
        public static UserExport Login(string user, string password)
        {
            // The username and password must match exactly, case included; a match returns the
            // token and username but never the password.
            var found = LoadedData.Users.FirstOrDefault(u => u.Username == user && u.Password == password);
            // A wrong password gives no token.
            return found == null ? new UserExport() : new UserExport { Token = found.Token, Username = found.Username };
        }

        [Route("/api/user/register")]
        public static UserExport Register(UserExport form)
        {
            // An empty name, or a name already in Users (AuthorId above 0), gives an empty
            // UserExport and stores nothing.
            if (string.IsNullOrEmpty(form.Username) || AuthorId(form.Username) > 0)
            {
                return new UserExport();
            }
            // The token is a new GUID written as 32 hex digits with no hyphens. The form object
            // itself, password included, becomes the stored user.
            form.Token = Guid.NewGuid().ToString("N");
            LoadedData.Users.Add(form);
            Save();
            return Login(form.Username, form.Password);
        }

        [Route("/api/user/changepassword")]
        public static UserExport ChangePassword(UserExport form, string token)
        {
            // The user is found by token alone, so the old password is not checked, and the token
            // stays the same.
            var user = LoadedData.Users.FirstOrDefault(u => u.Token == token);
            if (user == null)
            {
                return new UserExport();
            }
            user.Password = form.Password;
            Save();
            return Login(user.Username, user.Password);
        }

        [Route("/api/user/follow")]
        public static bool Follow(UserExport form, string token)
        {
            string me = Owner(token);
            // This returns false for an unknown target or for a follow that is already recorded. A
            // request with no known token records its follow under the empty username.
            if (AuthorId(form.Username) == 0 || LoadedData.Follows.Any(f => f.Key == me && f.Value == form.Username))
            {
                return false;
            }
            LoadedData.Follows.Add(new StringKeyVal { Key = me, Value = form.Username });
            Save();
            return true;
        }

        /// <summary>
        /// Key: the author's name, Value: the author's id.
        /// </summary>
        [Route("/api/user/follows")]
        public static List<StringKeyVal> Follows(string token)
        {
            string me = Owner(token);
            // The id is worked out again on each call from the author's place in Users.
            return LoadedData.Follows.Where(f => f.Key == me).Select(f => new StringKeyVal { Key = f.Value, Value = AuthorId(f.Value).ToString() }).ToList();
        }

        #endregion

        #region Stories

        [Route("/api/story/forplayer")]
        public static List<StoryExport> ForPlayer()
        {
            return LoadedData.Stories.Where(s => s.IsPublic).ToList();
        }

        [Route("/api/author/{authorId}/stories")]
        public static List<StoryExport> AuthorStories(int authorId)
        {
            // Only public stories count. An author second in Users has id 2; id 0 matches public
            // stories whose author is in no user entry.
            return ForPlayer().Where(s => AuthorId(s.Author) == authorId).ToList();
        }

        [Route("/api/story/forauthor")]
        public static List<KeyVal> ForAuthor(string token)
        {
            // This covers all of the caller's stories, private ones included.
            return MyStories(token).Select(s => new KeyVal { Key = s.Title, Value = s.StoryID }).ToList();
        }

        [Route("/api/story/new")]
        public static long NewStory(StoryExport form, string token)
        {
            // AddStory overwrites the form's id, author and parts, so only the form's other fields
            // come from the client.
            return AddStory(form, Owner(token)).StoryID;
        }

        [Route("/api/story/{storyId}/settings")]
        public static bool SaveSettings(long storyId, StoryExport form, string token)
        {
            // A story the caller does not own gives false. Only the title, description and
            // visibility are copied from the form.
            var story = MyStories(token).FirstOrDefault(s => s.StoryID == storyId);
            if (story == null)
            {
                return false;
            }
            story.Title = form.Title;
            story.Description = form.Description;
            story.IsPublic = form.IsPublic;
            Save();
            return true;
        }

        /// <summary>
        /// The story first, then every story branching off it at any depth, since the first story's
        /// loader starts all branches. Each comes with its author's characters.
        /// </summary>
        [Route("/api/story/storydetail/{storyId}")]
        [Route("/api/story/{storyId}")]
        public static List<StoryExport> StoryDetail(long storyId)
        {
            // The loop reads stories.Count on each pass, so appended children are searched too.
            // Story 1 with child 2, whose child is 5, gives [1], then [1, 2] at i = 0, then [1, 2,
            // 5] at i = 1.
            var stories = LoadedData.Stories.Where(s => s.StoryID == storyId).ToList();
            for (int i = 0; i < stories.Count; i++)
            {
                stories.AddRange(LoadedData.Stories.Where(s => s.ParentID == stories[i].StoryID));
            }
            return stories.Select(s =>
            {
                // A copy, so the characters are not stored in the story.
                var copy = UnityXmlService<StoryExport>.Deserialize(UnityXmlService<StoryExport>.Serialize(s));
                // CharactersOf stores an empty list for an author with no characters yet; that
                // list reaches disk with the next Save.
                copy.Characters = CharactersOf(s.Author);
                return copy;
            }).ToList();
        }

        [Route("/api/story/parttypes")]
        public static List<StoryPartType> PartTypes()
        {
            return LoadedData.StoryPartTypes;
        }

        #endregion

        #region Story parts

        [Route("/api/story/part/{storyPartId}/choice")]
        public static Choice SaveChoice(int storyPartId, Choice form, string token)
        {
            // SavePart fills in the form's ids and any new branch story ids, so the returned form
            // shows what was stored.
            SavePart(storyPartId, form, token);
            return form;
        }

        [Route("/api/story/part/{storyPartId}/goto")]
        public static bool SaveGoTo(int storyPartId, GoTo form, string token)
        {
            // This is true once the form's story belongs to the caller; the part is then stored at
            // storyPartId or appended under a new id.
            return SavePart(storyPartId, form, token);
        }

        [Route("/api/story/part/{storyPartId}/meet")]
        public static bool SaveMeeting(int storyPartId, Meeting form, string token)
        {
            return SavePart(storyPartId, form, token);
        }

        [Route("/api/story/part/{storyPartId}/find")]
        public static bool SaveFindObject(int storyPartId, FindObject form, string token)
        {
            return SavePart(storyPartId, form, token);
        }

        [Route("/api/story/part/{storyPartId}/end")]
        public static bool SaveEnd(int storyPartId, End form, string token)
        {
            return SavePart(storyPartId, form, token);
        }

        [Route("/api/story/part/{storyPartId}/custom")]
        public static bool SaveCustomAction(int storyPartId, CustomAction form, string token)
        {
            return SavePart(storyPartId, form, token);
        }

        /// <summary>
        /// Replaces the line at the form's TransportIndex; gives the part id, 0 when not found.
        /// </summary>
        [Route("/api/story/part/{storyPartId}/talk")]
        public static int SaveTalkLine(int storyPartId, TalkLine form, string token)
        {
            // TransportIndex must be the position of an existing line. A value of -1, or one at or
            // past the line count, makes the List indexer throw. The part must also hold a Talk.
            return ChangeTalk(storyPartId, token, talk => talk.Lines[form.TransportIndex] = form);
        }

        [Route("/api/story/part/{storyPartId}/talk/{lineIndex}/delete")]
        public static bool DeleteTalkLine(int storyPartId, int lineIndex, string token)
        {
            // ChangeTalk gives 0 only when none of the caller's stories has the part. Stored part
            // ids start at 1, so any other result means the line was removed, and later lines move
            // down one place.
            return ChangeTalk(storyPartId, token, talk => talk.Lines.RemoveAt(lineIndex)) != 0;
        }

        /// <summary>
        /// Appends the line to the talk part, first appending a new part of that type when
        /// storyPartId is not one of the story's; gives the part id, 0 when the story is not mine.
        /// </summary>
        [Route("/api/story/{storyId}/part/{storyPartId}/{partTypeId}/add")]
        public static int AddTalkLine(long storyId, int storyPartId, int partTypeId, TalkLine form, string token)
        {
            var story = MyStories(token).FirstOrDefault(s => s.StoryID == storyId);
            if (story == null)
            {
                return 0;
            }
            // If the part with this id holds no Talk, this yields null, and a new Talk replaces
            // that part's data. If no part has this id, PutPart appends the new Talk under a fresh
            // id.
            var talk = story.StoryParts.Where(p => p.StoryPartID == storyPartId).Select(p => p.PartData as Talk).FirstOrDefault()
                ?? new Talk { PartTypeID = partTypeId, Lines = new List<TalkLine>() };
            // The new index is the count before adding, so a talk with 3 lines gives the new line
            // index 3.
            form.TransportIndex = talk.Lines.Count;
            talk.Lines.Add(form);
            return PutPart(story, storyPartId, talk);
        }

        private static int ChangeTalk(int storyPartId, string token, Action<Talk> change)
        {
            // Only the caller's stories are searched for the part, so another author's part gives
            // 0.
            var story = MyStories(token).FirstOrDefault(s => s.StoryParts.Any(p => p.StoryPartID == storyPartId));
            if (story == null)
            {
                return 0;
            }
            var talk = story.StoryParts.First(p => p.StoryPartID == storyPartId).PartData as Talk;
            change(talk);
            return PutPart(story, storyPartId, talk);
        }

        private static bool SavePart(int storyPartId, StoryPartBase data, string token)
        {
            // Ownership is checked on the story id inside the form, not on storyPartId. A part id
            // that is not in that story makes a new part.
            var story = MyStories(token).FirstOrDefault(s => s.StoryID == data.StoryID);
            if (story == null)
            {
                return false;
            }
            var choice = data as Choice;
            if (choice != null)
            {
                // A new-branch option with no story yet gets a child story now.
                foreach (var option in choice.Options.Where(o => o.Type == ChoiceOptionType.StartNewStory && o.NewStoryId == 0))
                {
                    // The child story takes the option's display text as its title, the parent's
                    // author and a new id. That id is written back into the option before the
                    // choice is stored.
                    option.NewStoryId = AddStory(new StoryExport { Title = option.DisplayText, ParentID = story.StoryID, IsChildStory = true }, story.Author).StoryID;
                }
            }
            PutPart(story, storyPartId, data);
            return true;
        }

        /// <summary>
        /// Stores data as the story's part storyPartId, appending a new part when there is none, and
        /// saves. The part's Type is its part type's SystemName, so a "ShootStuff" part is Custom.
        /// </summary>
        private static int PutPart(StoryExport story, int storyPartId, StoryPartBase data)
        {
            var part = story.StoryParts.FirstOrDefault(p => p.StoryPartID == storyPartId);
            if (part == null)
            {
                // A new part takes the next id from the store's counter rather than storyPartId,
                // and starts with an empty inventory.
                part = new StoryExportPart { StoryID = (int)story.StoryID, StoryPartID = LoadedData.NextPartId++, Inventory = new List<InventoryObject>() };
                story.StoryParts.Add(part);
            }
            data.StoryID = (int)story.StoryID;
            data.StoryPartID = part.StoryPartID;
            part.PartData = data;
            // PartTypeID must match a stored part type's Id; otherwise First throws
            // InvalidOperationException.
            part.Type = LoadedData.StoryPartTypes.First(t => t.Id == data.PartTypeID).SystemName;
            part.DisplayText = data.GetDisplayString();
            Save();
            return part.StoryPartID;
        }

        private static StoryExport AddStory(StoryExport story, string author)
        {
            // The Save right after this writes the raised counter along with the story, so a
            // restart continues from the next id.
            story.StoryID = LoadedData.NextStoryId++;
            story.Author = author;
            story.StoryParts = new List<StoryExportPart>();
            LoadedData.Stories.Add(story);
            Save();
            return story;
        }

        #endregion

        #region Characters

        [Route("/api/character/all")]
        public static List<StoryCharacterExport> AllCharacters(string token)
        {
            return CharactersOf(Owner(token));
        }

        [Route("/api/character/list")]
        public static List<KeyVal> CharacterList(string token)
        {
            return AllCharacters(token).Select(c => new KeyVal { Key = c.Name, Value = c.Id }).ToList();
        }

        /// <summary>
        /// Id 0 makes a new character; gives the saved character.
        /// </summary>
        [Route("/api/character/")]
        public static StoryCharacterExport SaveCharacter(StoryCharacterExport form, string token)
        {
            // This is the owner's stored list, so the add or replace below changes LoadedData
            // directly.
            var characters = AllCharacters(token);
            if (form.Id == 0)
            {
                form.Id = LoadedData.NextCharacterId++;
            }
            int index = characters.FindIndex(c => c.Id == form.Id);
            // A nonzero id that is not in the caller's list is appended with that id unchanged.
            if (index < 0)
            {
                characters.Add(form);
            }
            else
            {
                characters[index] = form;
            }
            Save();
            return form;
        }

        private static List<StoryCharacterExport> CharactersOf(string owner)
        {
            if (!LoadedData.Characters.ContainsKey(owner))
            {
                // An unknown owner, including the empty anonymous name, gets an empty list stored
                // under its name.
                LoadedData.Characters[owner] = new List<StoryCharacterExport>();
            }
            return LoadedData.Characters[owner];
        }

        #endregion

        private static string Owner(string token)
        {
            // An unknown token gives the empty string, which is the anonymous owner.
            return LoadedData.Users.Where(u => u.Token == token).Select(u => u.Username).FirstOrDefault() ?? string.Empty;
        }

        /// <summary>
        /// The position in Users plus one; 0 for no such user.
        /// </summary>
        private static int AuthorId(string username)
        {
            // The third user gives 2 + 1 = 3; when FindIndex finds no match it returns -1, which
            // gives 0.
            return LoadedData.Users.FindIndex(u => u.Username == username) + 1;
        }

        private static IEnumerable<StoryExport> MyStories(string token)
        {
            string owner = Owner(token);
            // The filter is lazy and runs when the result is enumerated, against the owner worked
            // out once when this method is called.
            return LoadedData.Stories.Where(s => s.Author == owner);
        }

        private static void Save()
        {
            DataSerializer.Save(LoadedData);
        }
    }
}
