/*
 * Empty marker component that xmasCrowdManager collects as crowd destinations.
 */
using UnityEngine;

public class xmasCrowdRunPoint : MonoBehaviour 
{

	public xmasCrowdRunPoint() {}
	void Start () {
	
	}
	
	void Update () {
	
	}
}
