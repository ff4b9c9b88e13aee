/*
 * Sends a NavMeshAgent toward the current player every frame and lowers the object as it closes
 * in. Beyond 70 units it stays at its starting height. Nearer than that it drops in a straight
 * line, by up to 9 units at zero distance, and the agent's height shrinks by the same amount.
 */
using UnityEngine;

public class PlayerSeekingMissle : MonoBehaviour 
{
    private NavMeshAgent agent;

    private float startY;
    private float startHeight;

    private float maxDistance = 70;
    private float dip = 9f;
	// Use this for initialization
	void Start () 
    {
        agent = GetComponent<NavMeshAgent>();
        startY = transform.position.y;
        startHeight = agent.height;
	}
	
	// Update is called once per frame
	void Update () 
    {
        rigidbody.velocity = Vector3.zero;   
        agent.SetDestination(BelveRio.Core.PlayerUtility.Current.transform.position);

        float dist = Vector3.Distance(transform.position, BelveRio.Core.PlayerUtility.Current.transform.position);

        if (dist > maxDistance)
        {
            transform.position = new Vector3(transform.position.x, startY, transform.position.z);
        }
        else
        {
            // At 35 units the ratio is 0.5, so y is startY minus 4.5 and the agent height drops by
            // 4.5.
            float y = Mathf.Lerp(startY - dip, startY, dist/maxDistance);

            transform.position = new Vector3(transform.position.x, y, transform.position.z);

            agent.height = startHeight - (startY - y);
        }
 	}
}
