/*
 * Holds the player's session and progress for the running game: login token and name, experience,
 * inventory, accomplishments and per-story progress, all reached through the static Current. LogIn
 * only starts a login request, and Update polls it every frame through CheckLogInStatus.
 * LoadInventory registers item definitions from loaded stories, and only registered ids can be
 * given to the player. Progress changes just flag a save. Update then takes a snapshot on the main
 * thread and writes playerstate.xml on a background thread, one write at a time, while the token
 * is kept separately in player.xml.
 */
using UnityEngine;
using Evlanix.StoryBuilder.Data;
using Evlanix.StoryBuilder.StoryParts;

using System;
using System.Threading;
using System.Linq;
using Selnetor.Scripts.Utility;
using TordaVik.StoryBuilder;
using TordaVik.StoryBuilder.Core;
using System.Collections.Generic;
using System.IO;

public class StoryContext : MonoBehaviour
{

    /// <summary>
    /// Points at the most recently constructed instance, since the constructor assigns it.
    /// </summary>
    public static StoryContext Current { get; private set; }

    public StoryContext()
    {
        Current = this;
        // The list is created here so it is never null before LoadSavedState may replace it with
        // the saved list.
        PlayerInventory = new List<TordaVik.StoryBuilder.InventoryObject>();
    }

    public StoryContextMode Mode = StoryContextMode.StoryBuilder;

    private UnityXmlService<UserExport> LoginRequest;

    public enum StoryContextMode { Game, StoryBuilder }

    /// <summary>
    /// Sends the credentials as form fields and only starts the request; the reply is handled later
    /// by CheckLogInStatus, which Update calls every frame. Start must have run first, because it
    /// creates LoginRequest.
    /// </summary>
    public void LogIn(string username, string password)
    {
        LoginRequest.SetFormParam("user", username);
        LoginRequest.SetFormParam("password", password);
        LoginRequest.StartRequest(ServiceUrl.Get("/api/user/login"), false);
    }

    public void LogOut()
    {
        // Clearing the token makes UserLoggedIn false, and the empty token is also written to
        // player.xml so the next launch starts logged out.
        CurrentSecurityToken = string.Empty;
        CurrentUsername = string.Empty;
        SaveSecurityToken();
        TriggerAuthCheck();
    }

    private void TriggerAuthCheck()
    {
        // Finds the screen named Start and runs its StartButtonClicked handler as if the button
        // were pressed, so the new login state is acted on.
        var startPage = MobileUIManager.Current.Manager.GetScreenByName("Start");
        var sp = startPage.GetComponent<StartPage>();
        sp.StartButtonClicked();
    }

    public void CheckLogInStatus()
    {
        // Runs every frame, but the body only acts on a frame where AttemptResolveReesponse
        // returns true; a reply whose token is empty counts as a failed login.
        if (LoginRequest.AttemptResolveReesponse())
        {
            if (LoginRequest.Result != null && LoginRequest.Result != null && !string.IsNullOrEmpty(LoginRequest.Result.Token))
            {
                SetUserLoggedIn(LoginRequest.Result.Token, LoginRequest.Result.Username);
                TriggerAuthCheck();
            }
            else
            {
                Displays.ShowMessage("login failed. try again.");
            }
        }
    }

    /// <summary>
    /// Stores both values but persists only the token, so after a restart CurrentUsername is empty
    /// while UserLoggedIn can already be true.
    /// </summary>
    public void SetUserLoggedIn(string token, string userName)
    {
        CurrentSecurityToken = token;
        CurrentUsername = userName;
        SaveSecurityToken();
    }

    /// <summary>
    /// True for any non-empty token; the token is not checked against the server here.
    /// </summary>
    public bool UserLoggedIn
    {
        get { return !String.IsNullOrEmpty(CurrentSecurityToken); }
    }

    /// <summary>
    /// WriteFile rethrows its IO errors, so this catch turns them into an on-screen message instead
    /// of an exception.
    /// </summary>
    public void SaveSecurityToken()
    {
        try
        {
            WriteFile("player.xml", UnityXmlService<string>.Serialize(CurrentSecurityToken));
        }
        catch (Exception e)
        {
            Displays.ShowMessage(String.Format("failed saving login token. {0}", e.Message));
        }
    }

    /// <summary>
    /// A missing file makes ReadFile return an empty string, which leaves the token unset; parse
    /// errors are only logged.
    /// </summary>
    public void LoadSecurityToken()
    {
        try
        {
            var xml = ReadFile("player.xml");
            if (!string.IsNullOrEmpty(xml))
            {
                CurrentSecurityToken = UnityXmlService<string>.Deserialize(xml);
            }
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }
    }

    #region State

    public string CurrentSecurityToken { get; private set; }

    public string CurrentUsername { get; private set; }

    /// <summary>
    /// Compares ignoring case, so "Door" and "door" count as the same accomplishment here.
    /// </summary>
    public bool HasAccomplished(string accmp)
    {
        return PlayerAccomplishments.Any(x => x.Equals(accmp, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// The duplicate check is an exact, case-sensitive match, unlike the comparison in
    /// HasAccomplished.
    /// </summary>
    public void AddAccomplishment(string accmp)
    {
        if (PlayerAccomplishments.Contains(accmp))
        {
            return;
        }
        PlayerAccomplishments.Add(accmp);
    }

    /// <summary>
    /// Only grows through AwardPlayerExperience and is replaced by LoadSavedState.
    /// </summary>
    public int PlayerExperiencePoints { get; private set; }

    /// <summary>
    /// Local list of the player's inventory.
    /// </summary>
    public List<InventoryObject> PlayerInventory;

    

    /// <summary>
    /// Track story progress by ids. which parts have been completed.
    /// </summary>
    public Dictionary<long, StoryProgress> StoryProgress = new Dictionary<long, StoryProgress>();

    /// <summary>
    /// Replaced by the saved list as a whole in LoadSavedState.
    /// </summary>
    public List<string> PlayerAccomplishments = new List<string>();

    #endregion

    #region Cache

    /// <summary>
    /// Adds one finished part index to a story and creates the entry on first use. Example:
    /// SetStoryProgress(7, 0) then SetStoryProgress(7, 2) leaves story 7 with indices 0 and 2 and
    /// Completed still false.
    /// </summary>
    public void SetStoryProgress(long storyId, int completedIndex)
    {
        var key = storyId;
        if (StoryProgress.ContainsKey(key))
        {
            StoryProgress[key].CompletedStoryPartIndicies.Add(completedIndex);
        }
        else
        {
            var newProgress = new StoryProgress();
            newProgress.StoryId = key;
            newProgress.CompletedStoryPartIndicies.Add(completedIndex);
            StoryProgress.Add(key, newProgress);
        }
    }

    public void SetStoryComplete(long storyId)
    {
        var key = storyId;
        if (StoryProgress.ContainsKey(key))
        {
            StoryProgress[key].Completed = true;
        }
        else
        {
            var newProgress = new StoryProgress();
            newProgress.StoryId = key;
            newProgress.Completed = true;
           
            StoryProgress.Add(key, newProgress);
        }
        // Runs after both branches, so a completed story keeps no part indices once Completed is
        // set.
        StoryProgress[key].CompletedStoryPartIndicies.Clear();
    }

    /// <summary>
    /// There is no bounds check, so a negative xp lowers the total.
    /// </summary>
    public void AwardPlayerExperience(int xp)
    {
        PlayerExperiencePoints += xp;
    }

    /// <summary>
    /// Item definitions keyed by id and filled by LoadInventory; GetItem and GiveItemToPlayer only
    /// know the ids registered here.
    /// </summary>
    private Dictionary<long, InventoryObject> loadedInventory = new Dictionary<long, InventoryObject>();

    private Dictionary<long, Texture2D> loadedInventoryImages = new Dictionary<long, Texture2D>();

    public InventoryObject GetItem(long itemId)
    {
        if (loadedInventory.ContainsKey(itemId))
        {
            return loadedInventory[itemId];
        }
        return null;
    }

    /// <summary>
    /// Copies titles into the public DEBUG arrays so they can be seen in the Unity inspector.
    /// </summary>
    private void RefreshDebug()
    {
        DEBUG_Inventory = PlayerInventory.Select(x => x.Title).ToArray();
        DEBUG_LoadedInventory = loadedInventory.Select(x => x.Value.Title).ToArray();
    }

    /// <summary>
    /// Ids never registered through LoadInventory are ignored silently. The shared definition
    /// object is what gets added, so giving the same id twice puts two references to one object
    /// into the inventory.
    /// </summary>
    public void GiveItemToPlayer(long itemId)
    {
        if (loadedInventory.ContainsKey(itemId))
        {
            PlayerInventory.Add(loadedInventory[itemId]);
        }
        RefreshDebug();
    }

    public bool PlayerHasItem(long itemId)
    {
        return PlayerInventory.Any(x => x.Id == itemId);
    }

    /// <summary>
    /// Removes only the first entry with the id and returns it, or returns null when the player has
    /// none. The debug arrays are refreshed only on the null path, because a successful removal
    /// returns first.
    /// </summary>
    public InventoryObject TakeItemFromPlayer(long itemId)
    {
        if (PlayerHasItem(itemId))
        {
            var removeItem = PlayerInventory.Where(x => x.Id == itemId).FirstOrDefault();
            if (removeItem != null)
            {
                PlayerInventory.Remove(removeItem);
                return removeItem;
            }
        }
        RefreshDebug();
        return null;
    }

    public string[] DEBUG_Inventory;
    public string[] DEBUG_LoadedInventory;

    #endregion

    #region User Interface

    private InGameMenuController _menuController;
    /// <summary>
    /// Convenience access to the ingame menu controller
    /// </summary>
    public InGameMenuController MenuController
    {
        // The scene is searched once and the result is cached. If no controller exists, or the
        // cached one was destroyed (Unity's == null is then true), the search runs again on the
        // next access.
        get
        {
            if (_menuController == null)
            {
                _menuController = UnityEngine.Object.FindObjectOfType<InGameMenuController>();
            }
            return _menuController;
        }
    }

    private StoryDisplayController _displayController;
    /// <summary>
    /// Convenience access to the display controller
    /// </summary>
    public StoryDisplayController Displays
    {
        // Uses the same lazy lookup as MenuController; the login check and the save path both call
        // into this controller.
        get
        {
            if (_displayController == null)
            {
                _displayController = UnityEngine.Object.FindObjectOfType<StoryDisplayController>();
            }
            return _displayController;
        }
    }

    #endregion

    #region Data And Context

    /// <summary>
    /// Copied into ServiceUrl.IsLocal once in Start; later changes to this field are not copied
    /// again.
    /// </summary>
    public bool IsLocalDev = true;

    private BelveRio.Core.ActionTimer LoadDelayTimer;
    public Vector3 SceneMapTopLeft;
    public Vector3 SceneMapBottomRight;

    private Evlanix.StoryBuilder.Data.StoryParts.StoryExport delay_story;
    private StoryLoader delay_parent_loader;

    public StoryLoader StoryLoaderPrefab;

    private string ApplicationFolderPath;

    /// <summary>
    /// Order matters: the folder path must be set before LoadSecurityToken and LoadSavedState read
    /// files, and LoginRequest must exist before the first Update polls it.
    /// </summary>
    public void Start()
    {
        ApplicationFolderPath = GetiPhoneDocumentsPath();
        LoginRequest = new UnityXmlService<UserExport>();
        LoadSecurityToken();
        ServiceUrl.IsLocal = IsLocalDev;
        LoadSavedState();
    }

    public void Update()
    {
        // The timer is advanced by hand here, and only while it exists and is enabled.
        if (LoadDelayTimer != null && LoadDelayTimer.Enabled)
        {
            LoadDelayTimer.Update();
        }

        CheckLogInStatus();

        // A queued save starts only when no save is in progress and any earlier thread has ended.
        // Because the flag is a bool, several SaveState calls made before this point collapse into
        // one write.
        if (queuedSave && !wasStarted)
        {
            if (SavingFileThread == null || !SavingFileThread.IsAlive)
            {
                SaveStateInternal();
            }
        }
        // Once the background write has ended, the file IO indicator is stopped and any error from
        // that write is shown once.
        if (wasStarted && SavingFileThread != null && !SavingFileThread.IsAlive)
        {
            Current.Displays.StopFileIO();
            wasStarted = false;
            if (!String.IsNullOrEmpty(lastError))
            {
                Displays.ShowMessage(lastError);
            }
        }
    }

    /// <summary>
    /// Walks every part of the story and registers each inventory item by id; the first definition
    /// for an id wins and later ones are skipped.
    /// </summary>
    public void LoadInventory(Evlanix.StoryBuilder.Data.StoryParts.StoryExport story)
    {
        var imageLoader = WebImageCache.GetCurrent();
        // iterate over all story parts and collect all the inventory objects to load
        foreach (var part in story.StoryParts)
        {
            if (part.Inventory == null || part.Inventory.Count < 1)
            {
                // no items here
                continue;
            }
            foreach (var invItem in part.Inventory)
            {
                if (loadedInventory.ContainsKey(invItem.Id))
                {
                    // already loaded this one
                    continue;
                }
                loadedInventory.Add(invItem.Id, invItem);
                RefreshDebug();
                if (!String.IsNullOrEmpty(invItem.Image))
                {
                    // The texture is requested from the shared WebImageCache, and its return value
                    // is not kept here.
                    imageLoader.GetTexture(invItem.Image);
                }
            }
        }
    }

    /// <summary>
    /// Creates a loader from the prefab, starts loading the story from the url and queues a save of
    /// the current player state.
    /// </summary>
    public void LoadStoryFromUrl(string url)
    {
        var loader = Instantiate(StoryLoaderPrefab) as StoryLoader;
        loader.StoryURL = url;
        
        loader.LoadStory();
        SaveState();
    }

    /// <summary>
    /// Works like LoadStoryFromUrl, but hands an already loaded story and its parent loader to the
    /// new loader.
    /// </summary>
    public void LoadStoryObject(Evlanix.StoryBuilder.Data.StoryParts.StoryExport story, StoryLoader parentLoader)
    {
        var loader = Instantiate(StoryLoaderPrefab) as StoryLoader;
        loader.LoadPrimaryStory(story, parentLoader);
        SaveState();
    }

    #endregion

    #region State Persistence

    [NonSerialized]
    private bool queuedSave;
    [NonSerialized]
    private Thread SavingFileThread;
    /// <summary>
    /// Stays true from thread start until Update has seen the thread finish, and blocks new saves
    /// meanwhile.
    /// </summary>
    [NonSerialized]
    private bool wasStarted = false;

    /// <summary>
    /// Records the part index and queues a save; the write itself happens on a later Update.
    /// </summary>
    public void AutoSavePlayerState(long storyId, int completedIndex)
    {
        SetStoryProgress(storyId, completedIndex);
        SaveState();
    }

    public void AutoSavePlayerStoryComplete(long storyId)
    {
        SetStoryComplete(storyId);
        SaveState();
    }

    /// <summary>
    /// Only sets a flag; nothing is written until Update runs.
    /// </summary>
    public void SaveState()
    {
        queuedSave = true;
    }

    [NonSerialized]
    private PlayerState state;
    [NonSerialized]
    private string lastError = String.Empty;

    /// <summary>
    /// Runs on the main thread. The snapshot is built here because it reads the player's transform,
    /// which Unity only allows on the main thread, and because it copies the lists so the
    /// background thread serializes its own copies. lastError is cleared first so that only this
    /// write's error is reported.
    /// </summary>
    private void SaveStateInternal()
    {
        lastError = String.Empty;
        queuedSave = false;
        wasStarted = true;
        state = GetCurrentPlayerState();
        SavingFileThread = new Thread(SaveAsynch);
        SavingFileThread.IsBackground = true;
        Current.Displays.StartFileIO();
        SavingFileThread.Start();
    }

    private void SaveAsynch()
    {
        // Any write error lands in lastError, and Update shows it once the thread has finished.
        try
        {
            WriteFile("playerstate.xml", UnityXmlService<PlayerState>.Serialize(state));
        }
        catch (Exception e)
        {
            lastError = e.Message;
        }
    }

    private void LoadSavedState()
    {
        // Any read or parse failure leaves the current values in place, whether the deserializer
        // throws or returns null; this is also what happens on first launch, when playerstate.xml
        // does not exist.
        PlayerState state = null;
        try
        {
            var xml = ReadFile("playerstate.xml");
            state = UnityXmlService<PlayerState>.Deserialize(xml);
        }
        catch
        {
        }
        if (state != null)
        {
            PlayerExperiencePoints = state.ExperiencePoints;
            // The saved lists replace the live ones directly.
            PlayerInventory = state.Inventory;
            // The saved position is written to the file but not restored here.
            PlayerAccomplishments = state.Accomplishments;
            // Rebuilds the map keyed by StoryId. ToDictionary throws on a repeated StoryId, and
            // this line is outside the try.
            StoryProgress = state.StoryStatus.ToDictionary(x => x.StoryId);
        }
    }

    public void WriteFile(string fileName, string contents)
    {
        try
        {
            var path = ApplicationFolderPath + "/" + fileName;
            File.WriteAllText(path, contents);
        }
        catch (Exception e)
        {
            // Failures are recorded and thrown on, so callers such as SaveSecurityToken reach
            // their own catch for IO errors.
            lastError = e.Message;
            throw;
        }
    }

    /// <summary>
    /// Returns an empty string when the file is missing or reading fails; a failure is also
    /// recorded in lastError.
    /// </summary>
    public string ReadFile(string filename)
    {
        try
        {
            var path = ApplicationFolderPath + "/" + filename;

            if (File.Exists(path))
            {
                return File.ReadAllText(path);
            }
        }
        catch (Exception e)
        {
            lastError = e.Message;
        }
        return String.Empty;
    }

    /// <summary>
    /// Inventory and accomplishments are copied into new lists, but the inventory items themselves
    /// are shared with the live list.
    /// </summary>
    private PlayerState GetCurrentPlayerState()
    {
        return new PlayerState
        {
            ExperiencePoints = PlayerExperiencePoints,
            Inventory = PlayerInventory.Select(x => x).ToList(),
            PlayerPosition = new Evlanix.StoryBuilder.Data.StoryParts.VectorF3(BelveRio.Core.PlayerUtility.Current.transform.position.x, BelveRio.Core.PlayerUtility.Current.transform.position.y, BelveRio.Core.PlayerUtility.Current.transform.position.z),
            StoryStatus = GetStoryStats(),
            Accomplishments = PlayerAccomplishments.ToList()
        };
    }

    /// <summary>
    /// Each entry is copied with its own index list, so later SetStoryProgress calls cannot change
    /// the snapshot that is being written.
    /// </summary>
    private List<StoryProgress> GetStoryStats()
    {
        return StoryProgress.Select(kv => new StoryProgress { StoryId = kv.Key, Completed = kv.Value.Completed, CompletedStoryPartIndicies = kv.Value.CompletedStoryPartIndicies.ToList() }).ToList();
    }

    /// <summary>
    /// Returns Application.persistentDataPath on every platform.
    /// </summary>
    public static string GetiPhoneDocumentsPath()
    {
        return Application.persistentDataPath;
    }


    #endregion




}
