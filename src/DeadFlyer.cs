/*
 * On a collision with an untagged object, spawns and activates an explosion at this object's
 * position and rotation, then destroys this object and logs the other object's name and tag.
 */
using UnityEngine;

public class DeadFlyer : MonoBehaviour 
{
    public NpcExplosionExtender ExplosionPrefab;

	// Use this for initialization
	void Start () 
    {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}

    void OnCollisionEnter(Collision collision)
    {
        // The tag check ignores case and returns false when the other object or its tag is null.
        if (collision.HasTag("Untagged"))
        {
            NpcExplosionExtender ex = Instantiate(ExplosionPrefab, transform.position, transform.rotation) as NpcExplosionExtender;
            ex.gameObject.SetActive(true);
            ex.OnEffectActivating(ex.transform);
            Destroy(gameObject);
            Debug.Log(string.Format("{0} -- {1}", collision.gameObject.name, collision.gameObject.tag));
        }
    }
}
