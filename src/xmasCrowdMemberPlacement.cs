using UnityEngine;

using BelveRio.Core;

/// <summary>
/// Position marker: the placement manager hides it and spawns a crowd member there.
/// </summary>
public class xmasCrowdMemberPlacement : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
