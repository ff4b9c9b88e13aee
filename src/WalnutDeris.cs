/*
 * Gives its rigidbody an upward velocity of InitialVelocity on start.
 */
using UnityEngine;

public class WalnutDeris : MonoBehaviour 
{
    public float InitialVelocity = 5.0f;

	public WalnutDeris() {}

	void Start () 
    {
        rigidbody.velocity = new Vector3(0, InitialVelocity, 0);
	}
	
	void Update ()
    {
	
	}
}
