/*
 * Story custom actions for a build-and-shoot mini game. A controller spawns targets at the
 * action's locations, and each spawned target is linked back to it through a SetupTarget message.
 * Targets call the controller on trigger or collision contact. The controller counts the remaining
 * targets, updates the story counter and timer displays, and reports the story part complete when
 * the count drops below one. In the build variant the player carries supplies one at a time from
 * pickup targets to a single build site, and each delivery shows one build stage. The sparkles
 * action shows visuals for five seconds and then completes.
 */
using UnityEngine;
using BelveRio.Core;
using Evlanix.StoryBuilder;
using Evlanix.StoryBuilder.StoryParts;
using Selnetor;

namespace BelveRio.Core
{
    /// <summary>
    /// Passes a null completion callback to ActionTimer, so only the duration is set here.
    /// </summary>
    public class TimedInterpolation : Core.ActionTimer
    {
        public TimedInterpolation(float time)
            : base(time, null)
        {
        }
    }
}

/// <summary>
/// Marker component; CustomActionBuildStuff collects these under StatesContainer and, after each
/// delivery, hides them all and shows exactly one.
/// </summary>
public class BuildSiteState : MonoBehaviour
{
}

/// <summary>
/// Trigger on the spawned build site that forwards a player touch to its controller, but only while
/// supplies are being carried.
/// </summary>
public class BuildSiteTarget : MonoBehaviour
{
    private CustomActionBuildStuff ParentAction;

    /// <summary>
    /// Called through SendMessage from MakeBuildSite right after instantiation; OnTriggerEnter
    /// dereferences ParentAction, so this has to run first.
    /// </summary>
    public void SetupTarget(CustomActionBuildStuff action)
    {
        this.ParentAction = action;
    }


    public void OnTriggerEnter(Collider col)
    {
        // The site is never destroyed, so this check is what stops contacts between deliveries
        // from counting.
        if (!ParentAction.IsHoldingItem)
        {
            return;
        }

        if (col.HasTag("player"))
        {
            ParentAction.OnBuildSiteHit();           
        }
    }
}

/// <summary>
/// Supply pickup that marks the controller as holding and removes itself, so each pickup can count
/// only once.
/// </summary>
public class BuildStuffTarget : MonoBehaviour
{
    private CustomActionBuildStuff ParentAction;

    public void SetupTarget(CustomActionBuildStuff action)
    {
        this.ParentAction = action;
    }

    public void OnTriggerEnter(Collider col)
    {
        // While something is already held the pickup stays in place for a later trip, which limits
        // the player to one carried item.
        if (ParentAction.IsHoldingItem)
        {
            return;
        }

        if (col.HasTag("player"))
        {
            ParentAction.OnSuppliesPickedUp();
            Destroy(gameObject);
        }
    }
}

/// <summary>
/// Two-state target that swaps its InitialState visual for ChangedState the first time a player
/// touches it, reporting to a CustomActionGetStuff once.
/// </summary>
public class ChangingTarget : MonoBehaviour
{
    public Transform InitialState;
    public Transform ChangedState;
    public bool HasChanged { get; private set; }

    private CustomActionGetStuff ParentAction;

    /// <summary>
    /// Resets to the unchanged visual so the object starts as not yet hit.
    /// </summary>
    public void SetupTarget(CustomActionGetStuff action)
    {
        HasChanged = false;
        ParentAction = action;
        this.InitialState.gameObject.SetActive(true);
        this.ChangedState.gameObject.SetActive(false);
    }


    public void OnTriggerEnter(Collider col)
    {
        // Makes the report one-shot; without this, every re-entry would decrement the controller's
        // remaining count again.
        if (HasChanged)
        {
            return;
        }

        if (col.HasTag("player"))
        {
            HasChanged = true;
            ParentAction.OnTargetShot();
            this.InitialState.gameObject.SetActive(false);
            this.ChangedState.gameObject.SetActive(true);
        }
    }
}

public class CustomActionBuildStuff : MonoBehaviour
{
    public Transform TargetPrefab;
    public Transform BuildSitePrefab;
    public BuildSiteState[] States { get; private set; }
    public float TimerDuration = 30f;
    public bool IsTimed = false;
    public StoryCustomAction StoryAction { get; private set; }
    public int TotalTargets { get; private set; }
    public int TotalTargetsOriginal { get; private set; }
    public int TotalStates { get; private set; }
    /// <summary>
    /// True from a supply pickup until the next build-site hit; both target types read it to decide
    /// whether to react.
    /// </summary>
    public bool IsHoldingItem = false;

    public Transform StatesContainer;
    /// <summary>
    /// Pickups and deliveries alternate, so on each delivery this equals the number of deliveries,
    /// including the current one.
    /// </summary>
    int pickUpIndex = 0;
    /// <summary>
    /// Set to TotalTargets / TotalStates in StartCustomAction; when it is non-zero it cancels out
    /// of PercentComplete.
    /// </summary>
    float SuppliesIncrement = 0;
    float SuppliesAmount = 0;

    // Use this for initialization
    public void Start()
    {
    }

    public void OnSuppliesPickedUp()
    {
        Debug.Log("OnSuppliesPickedUp ");
        IsHoldingItem = true;
        this.pickUpIndex++;
    }

    public void OnBuildSiteHit()
    {
        Debug.Log("BuildSiteHit ");
        if (!IsHoldingItem)
        {
            return;
        }
        Debug.Log("BuildSiteHit holding");

        IsHoldingItem = false;
        foreach(var st in States)
        {
            st.gameObject.SetActive(false);
        }
        TotalTargets--;
        // PercentComplete reduces to pickUpIndex / TotalTargetsOriginal. With 4 targets and 3
        // stages, the second delivery gives 0.5, overallPercent is 1.5, GetHeighestAbove returns
        // 1, and States[1] is shown.
        SuppliesAmount = ((pickUpIndex) * SuppliesIncrement);
        float PercentComplete = SuppliesAmount==0? 0: SuppliesAmount / (TotalTargetsOriginal * SuppliesIncrement); 
        float overallPercent = PercentComplete * TotalStates;
        int stateIndex = GetHeighestAbove(overallPercent, TotalStates);

        // The last delivery gives overallPercent equal to TotalStates (for example 3), which the
        // clamp below maps to index 2.
        stateIndex = stateIndex<0? 0: stateIndex;
        stateIndex = stateIndex >= States.Length ? States.Length - 1 : stateIndex;
        //never finish until it is the last target
        if (stateIndex == States.Length - 1 && TotalTargets>0)
        {
            // With 3 targets and 3 stages, the second delivery computes index 2 but shows index 1,
            // because one target still remains.
            stateIndex--;
            if (stateIndex < 0)
            {
                stateIndex = 0;
            }
        }
        States[stateIndex].gameObject.SetActive(true);

        StoryContext.Current.Displays.CounterDisplay.Increment();
        // The last delivery clears the displays and reports the story part complete to its
        // StoryCustomAction.
        if (TotalTargets < 1)
        {
            if (this.IsTimed)
            {
                StoryContext.Current.Displays.TimerDisplay.Clear();
            }
            StoryContext.Current.Displays.CounterDisplay.Clear();
            StoryAction.OnStoryPartComplete(StoryAction);
        }
    }

    /// <summary>
    /// Locations[0] becomes the build site and every later location becomes a supply target.
    /// </summary>
    public void StartCustomAction(StoryCustomAction action)
    {
        this.StoryAction = action;
        for (int i = 0; i < action.Locations.Count; i++)
        {
            if (i == 0)
            {
                MakeBuildSite(action.Locations[i]);
            }
            else
            {
                MakeTarget(action.Locations[i]);
            }
        }

        if (IsTimed)
        {
            StoryContext.Current.Displays.TimerDisplay.SetUp(TimerDuration);
        }
        StoryContext.Current.Displays.CounterDisplay.SetUp(0, TotalTargets, action.ActionName);

        this.gameObject.SetActive(true);
        // Fetched after the targets are made, because SuppliesIncrement needs the final
        // TotalTargets; passing true also finds stages that start disabled.
        States = this.StatesContainer.GetComponentsInChildren<BuildSiteState>(true);
        TotalStates = States.Length;
        SuppliesIncrement = (float)TotalTargets/(float)TotalStates;
        foreach(var st in States)
        {
            st.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Returns the largest whole number from num down to 0 that amount reaches. For example, 1.5
    /// with num 3 tests 3, 2, then 1 and returns 1; negative amounts fall through to 0.
    /// </summary>
    private int GetHeighestAbove(float amount, int num)
    {
        for (float i = num; i > -1; i--)
        {
            if (amount >= i)
            {
                return (int)i;
            }
        }
        return 0;
    }

    /// <summary>
    /// SendMessage links the new instance to this controller. Both counters rise together, but only
    /// TotalTargets is decremented later.
    /// </summary>
    public void MakeTarget(MeetingLocation loc)
    {
        Transform t = Instantiate(TargetPrefab, loc.ToVector3(), Quaternion.identity) as Transform;
        t.SendMessage("SetupTarget", this);
        TotalTargets++;
        TotalTargetsOriginal++;
    }

    public void MakeBuildSite(MeetingLocation loc)
    {
        Transform t = Instantiate(BuildSitePrefab, loc.ToVector3(), Quaternion.identity) as Transform;
        t.SendMessage("SetupTarget", this);
        // Moves the stage visuals onto the site where deliveries happen.
        this.StatesContainer.position = t.position;
    }
}

/// <summary>
/// Collectable target for CustomActionGetStuff that reports to its controller and destroys itself
/// on the first player contact.
/// </summary>
public class CustomActionGatherStuffTarget : MonoBehaviour
{
    private CustomActionGetStuff ParentAction;

    public void SetupTarget(CustomActionGetStuff action)
    {
        this.ParentAction = action;
    }

    public void OnTriggerEnter(Collider col)
    {
        if (col.HasTag("player"))
        {
            ParentAction.OnTargetShot();
            Destroy(gameObject);
        }
    }
}

/// <summary>
/// Spawns one registry-chosen target per location and completes the story part once that many
/// reports have arrived.
/// </summary>
public class CustomActionGetStuff : MonoBehaviour
{
    public Transform TargetPrefab;
    public float TimerDuration = 60f;
    public bool IsTimed = false;

    public StoryCustomAction StoryAction { get; private set; }
    public int TotalTargets { get; private set; }
    private Selnetor.ShootTargetRegistry _targetsLookup;

    public void OnTargetShot()
    {
        TotalTargets--;
        StoryContext.Current.Displays.CounterDisplay.Increment();
        if (TotalTargets < 1)
        {
            if (this.IsTimed)
            {
                StoryContext.Current.Displays.TimerDisplay.Clear();
            }
            StoryContext.Current.Displays.CounterDisplay.Clear();
            StoryAction.OnStoryPartComplete(StoryAction);
        }
    }

    public void StartCustomAction(StoryCustomAction action)
    {
        _targetsLookup = FindObjectOfType<Selnetor.ShootTargetRegistry>();
        // Must be set before MakeTarget, which reads StoryAction.Data; _targetsLookup is likewise
        // found first.
        this.StoryAction = action;
        foreach (var met in action.Locations)
        {
            MakeTarget(met);
        }

        if (IsTimed)
        {
            StoryContext.Current.Displays.TimerDisplay.SetUp(TimerDuration);
        }
        StoryContext.Current.Displays.CounterDisplay.SetUp(0, TotalTargets, action.ActionName);

        this.gameObject.SetActive(true);
    }

    public void MakeTarget(MeetingLocation loc)
    {
        // Every location uses the same target id, taken from the action's "target" property.
        string targetId = StoryAction.Data.GetProperty("target");
        int id;
        // A missing or non-numeric "target" looks up id 1.
        if (!int.TryParse(targetId, out id))
        {
            id = 1;
        }

        var target = _targetsLookup.GetTarget(id);
        Transform t = Instantiate(target.TargetPrefab, loc.ToVector3(), Quaternion.identity) as Transform;
        t.SendMessage("SetupTarget", this);
        TotalTargets++;
    }
}

/// <summary>
/// Spinning target that, when hit by a bullet, reports to its controller if it has one, removes
/// itself, and throws physics pieces outward.
/// </summary>
public class CustomActionShootStuffTarget : MonoBehaviour
{
    public Transform ExplosionPart; //piece that comes out of particle exp
    public Transform InnerSpehere; //little sphere rotating 
    public float DegreesPerSecond = 120f;
    public float ExplosionForce = 10f;
    public int ExplosionPartCount = 15;

    private CustomActionGetStuff ParentAction;

    // Update is called once per frame
    public void Update()
    {
        // Rotation is scaled by frame time so speed does not depend on frame rate; the inner
        // sphere turns the opposite way.
        transform.localRotation *= Quaternion.Euler(new Vector3(0, DegreesPerSecond * Time.deltaTime, 0));
        if (InnerSpehere != null)
        {
            InnerSpehere.localRotation *= Quaternion.Euler(new Vector3(0, -DegreesPerSecond * Time.deltaTime, 0));
        }
    }

    public void SetupTarget(CustomActionGetStuff action)
    {
        this.ParentAction = action;
    }

    public void OnCollisionEnter(Collision col)
    {
        if (col.HasTag("bullet"))
        {
            // Without SetupTarget the target still explodes but counts toward nothing.
            if (ParentAction != null)
            {
                ParentAction.OnTargetShot();
            }
            // Unity's Destroy takes effect after the current frame's update, so transform.position
            // is still readable for the pieces below.
            Destroy(gameObject);

            Vector3 forw = Vector3.forward;

            if (ExplosionPartCount > 0)
            {
                // Pieces are spread evenly around the Y axis, for example 24 degrees apart for 15
                // pieces, each 2 to 4 units up and 1 to 3 units out.
                float angle = 360f / ExplosionPartCount;
                for (int i = 0; i < ExplosionPartCount; i++)
                {
                    Vector3 dirAround = Quaternion.Euler(new Vector3(0, angle * i, 0)) * forw;
                    Vector3 position = transform.position + Vector3.up * UnityEngine.Random.Range(2f, 4f) + dirAround * UnityEngine.Random.Range(1f, 3f);
                    Transform t = Instantiate(ExplosionPart, position, Quaternion.identity) as Transform;
                    Vector3 dirfromCenter = Vector3.Normalize(position - transform.position);
                    // The impulse points from the centre through the spawn point, so pieces fly
                    // outward and upward with magnitude ExplosionForce.
                    Vector3 forceDir = dirfromCenter * ExplosionForce;

                    t.gameObject.rigidbody.AddForce(forceDir, ForceMode.Impulse);
                }
            }
        }
    }
}

/// <summary>
/// Places visual at each location and keeps this object four units in front of the main camera
/// until a five-second timer hides it and completes the story part.
/// </summary>
public class CustomActionSparkles : MonoBehaviour
{
    ActionTimer timer;
    public Transform visual;

    public void StartCustomAction(StoryCustomAction action)
    {
        string name = action.ActionName;
        var props = action.Properties;
        var locations = action.Locations;
        string colorProp = props.GetValue("color");
        int? maxItems = props.GetValueInt("maxItems");
        float? percent = props.GetValueFloat("percnt");

        this.timer = new ActionTimer(5f, delegate()
        {
            this.gameObject.SetActive(false);
            action.OnStoryPartComplete(action);
        });

        this.timer.Start();

        this.gameObject.SetActive(true);

        if (action.Locations!=null)
        foreach (var loc in action.Locations)
        {
            Instantiate(visual, loc.ToVector3(), Quaternion.identity);
        }
    }
	// Use this for initialization
    void Start()
    {
	}
	
	// Update is called once per frame
    void Update()
    {
        if (this.timer != null)
        {
            this.timer.Update();
            if (timer.Enabled)
            {
                // Follows the camera only while the timer is enabled.
                Vector3 targetPos = Camera.main.transform.position + Camera.main.transform.forward * 4f;
                this.transform.position = targetPos;
            }
        }
    }
}
