/*
 * Replaces a dying snowmobile NPC with a thrown rider, an explosion and a tumbling copy of the
 * snowmobile.
 */
using UnityEngine;
using BelveRio.Core;

public class SnowmobileDeathHandler : NpcDeathHandler 
{
   

	public SnowmobileDeathHandler() {}

    public Transform ElfRiderPrefab;
    public Transform ExplosionPrefab;
    public Transform SnowmobileObject;

    public float MaxRotationalForce = 40.0f;
    public float MaxUpwardForce = 30.0f;

	void Start () 
    {
	
	}
	
	void Update () 
    {
	
	}

    public override bool OnDied(NpcCore npc)
    {
        // Three units up and four units back against the direction of travel: with velocity
        // (10,0,0) at the origin the rider appears at (-4,3,0). A zero velocity normalizes to
        // zero, so the rider then appears straight above.
        Vector3 dudePosition = (transform.position + Vector3.up * 3.0f) - (Vector3.Normalize(npc.MovementManager.Velocity) * 4.0f);
        Vector3 vLaunch = npc.MovementManager.Velocity + (Vector3.up * MaxUpwardForce);

        // Turns the NPC itself 90 degrees about Y and gives the spawned wreck that same rotation.
        Quaternion snowmobileRotation = (npc.transform.rotation *= Quaternion.Euler(0, 90, 0));

        Transform dude = Instantiate(ElfRiderPrefab, dudePosition, transform.rotation) as Transform;
        Instantiate(ExplosionPrefab, transform.position, transform.rotation);

        Transform snowmobile = Instantiate(SnowmobileObject, transform.position, snowmobileRotation) as Transform;
        snowmobile.gameObject.SetActive(true);

        snowmobile.rigidbody.angularVelocity = RandomAngle(MaxRotationalForce);
        snowmobile.rigidbody.velocity = vLaunch;

        FlipOnSpawn fos = dude.GetComponent<FlipOnSpawn>();
        if (fos != null) fos.IsFlipping = true;

        return true;
    }
    public Vector3 RandomAngle(float max)
    {
        // The int overload excludes 3, so one of the three axes gets a spin between 0 and max and
        // the other two get none.
        int which = Random.Range(0, 3);
        switch (which)
        {
            case 0:
                return new Vector3(Random.Range(0, max), 0, 0);
            case 1:
                return new Vector3(0, Random.Range(0, max), 0);
            default:
                return new Vector3(0, 0, Random.Range(0, max));
        }
    }
}
