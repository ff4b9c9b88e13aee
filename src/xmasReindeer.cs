/*
 * Holds a single public flag, isInsideStable, and has no behaviour.
 */
using BelveRio.Core;
using UnityEngine;

public class xmasReindeer : MonoBehaviour
{
    public bool isInsideStable = false;

	public xmasReindeer() {}

	void Start () 
    {
	
	}

	void Update () 
    {
	
	}
}
