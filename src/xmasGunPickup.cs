/*
 * A weapon pickup that shows the model and colour for its hurt type, drops into place from above
 * and pulses the range of its light. When the player touches it, it passes its type to the player
 * through SendMessage("SetGun") and then drops in again from SpawnHeight.
 */
using UnityEngine;
using BelveRio.Core;

public class xmasGunPickup : MonoBehaviour 
{
    public enum GunType
    {
        Shooter,
        Flame,
        Freeze,
        Canon
    }

    public NpcHurtType Type = NpcHurtType.GunShot;
    public Transform[] GunModels;
    public Light AnimatedLight;

    public float SpawnHeight = 10.0f;
    public float minLightRange = 2;
    public float maxLightRange = 10;
    public float expandTime = 2.0f;
    public Color[] GunColors;
    public ParticleSystem Particles;

    private ActionTimer ExpandTimer;
    private float _dropSpeed = 4.0f;
    private float droppedY;
    private bool isDropping = false;
    private bool HasExpired = false;
    private bool direction;

    private string IGNORE_TAG = "Bullet";
    private string PLAYER_TAG = "Player";
    private NpcHurtType[] ValidTypes = new NpcHurtType[]
    {
        NpcHurtType.Explode, 
        NpcHurtType.Fire, 
        NpcHurtType.Freeze, 
        NpcHurtType.GunShot
    };

	public xmasGunPickup() {}

    void Start()
    {
        if (Type == NpcHurtType.Unknown)
        {
            // Unknown picks one of the four valid types at random; the int Random.Range excludes
            // its upper bound.
            Type = ValidTypes[Random.Range(0, ValidTypes.Length)];
        }

        // Each expiry flips direction, so the light grows over one expandTime and shrinks over the
        // next: with the defaults it goes from 2 to 10 and back every 4 seconds.
        ExpandTimer = new ActionTimer(expandTime, () => {
            ExpandTimer.TimeLimit = expandTime;
            direction = !direction;
        });
        ExpandTimer.Loop = true;
        ExpandTimer.Start();

        
        // The placed height becomes the resting height, and StartDrop then lifts the pickup
        // SpawnHeight above it.
        droppedY = transform.position.y;
        SetActiveGun(Type);
        StartDrop();
    }

    public void SetActiveGun(NpcHurtType t)
    {
        Type = t;

        // The enum's numeric value indexes both GunModels and GunColors, so both arrays must
        // follow the order of NpcHurtType; empty model slots are skipped.
        int i = (int)t;
        for (int j = 0; j < GunModels.Length; j++)
        {
            if (GunModels[j] == null) continue;
            GunModels[j].gameObject.SetActive(j == i);
        }
        Particles.startColor = GunColors[i];
        AnimatedLight.color = GunColors[i];
    }
	void Update () 
    {
        ExpandTimer.Update();

        AnimatedLight.range =
        direction ? Mathf.Lerp(minLightRange, maxLightRange, ExpandTimer.Ratio) :
        Mathf.Lerp(maxLightRange, minLightRange, ExpandTimer.Ratio);




        if (isDropping)
        {
            transform.position += Vector3.down * (_dropSpeed * Time.deltaTime);

            // At 4 units per second the default 10-unit drop takes 2.5 seconds, and any overshoot
            // is snapped back to droppedY.
            if (transform.position.y < droppedY)
            {
                isDropping = false;
                transform.position = new Vector3(transform.position.x, droppedY, transform.position.z);
            }
        }
	}

    public void StartDrop()
    {

        transform.position = new Vector3(transform.position.x, droppedY + SpawnHeight, transform.position.z);

        isDropping = true;
        HasExpired = false;
    }

	public void OnTriggerEnter (Collider col) 
    {
	    // Contact with a collider matching IGNORE_TAG does nothing.
	    if (HasExpired || col.HasTag(IGNORE_TAG)) return;
        if (col.HasTag(PLAYER_TAG))
        {
            HasExpired = true;
            PlayerUtility.Current.SendMessage("SetGun", Type);
            StartDrop();
        }
	}
}
