/*
 * Sets up the story data layer once when the scene starts, then opens the first screen. Init
 * points the data file at persistent storage and sets logging, the server base URL and JSON
 * serialization. It then organizes routes and loads offline data, falling back to a bundled
 * default when no story part types were loaded. Finally it builds characters, shows the Start
 * screen and registers a play-mode hook that loads the intro story only once.
 */
using Newtonsoft.Json;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Selnetor;
using Selnetor.OfflineData;
using TordaVik.StoryBuilder;

public class SceneLoadedPostScript : MonoBehaviour
{
    private bool hasInitialized;

    void Start()
    {
        Init();
    }

    private string intro = "rsw-intro-story";
    private int storyId = 1;

    public Vector2 ResolutionAndroid =  new Vector2();
    public Vector2 ResolutionIPhone =  new Vector2();
    public Vector2 ResolutionWindows =  new Vector2();

    void Update()
    {


    }

    public void Init()
    {
        // The flag makes repeated Init calls do nothing.
        if (hasInitialized) return;

        hasInitialized = true;

        DataSerializer.DataFilePath = System.IO.Path.Combine(Application.persistentDataPath, "wssb.dat");
        StoryDataManager.LoggingEnabled = true;
        StoryDataManager.LogAction = (x) => Debug.Log(x);
        RouteManager.BaseUrl = ServiceUrl.IsLocal ? "http://story-local.example" : "http://storybuilder.example";

        DataSerializer.DeserializeDataMethod = (x) => JsonConvert.DeserializeObject<OfflineDataStore>(x);
        DataSerializer.SerializeDataMethod = (x) => JsonConvert.SerializeObject(x);

        RouteManager.OrganizeAllRoutes(typeof(StoryDataManager));

        StoryDataManager.LoadOffLineData();

        // An empty StoryPartTypes list is treated as having no usable saved data, so the whole
        // loaded store is replaced with the default_start resource.
        if (StoryDataManager.LoadedData.StoryPartTypes.Count < 1)
        {
            var txt = Resources.Load<TextAsset>("data/default_start").text;
            var offlineData = JsonConvert.DeserializeObject<OfflineDataStore>(txt);
            StoryDataManager.LoadedData = offlineData;
            Debug.Log("Loaded default data from file");
        }

        DynamicCharacterPartOrganizer.Current.BuildAndRegisterCharactersForUser();

        MobileUIManager.Current.Manager.SetScreenImmediately("Start");

        MobileUIManager.Current.Manager.OnStartingPlayMode = () =>
        {
            Debug.Log("starting world mode!!");
            // The intro id is recorded as accomplished right after the load request, so later
            // play-mode starts skip the intro.
            if (!StoryContext.Current.HasAccomplished(intro))
            {
                Debug.Log("starting intro!!!!!!");
                StoryContext.Current.LoadStoryFromUrl(ServiceUrl.Get("/api/story/{0}", storyId));
                StoryContext.Current.AddAccomplishment(intro);
            }
        };
    }
}
