/*
 * Spins a pickup item about its vertical axis. When a collider tagged "Player" enters its trigger,
 * it reports itself through OnItemPickedUp.
 */
using UnityEngine;

using System;

public class InventoryItemInfo : MonoBehaviour
{
	public float degreesPerSecond = 100;
	public string ItemName = string.Empty;

	// Use this for initialization
	void Start()
	{
		Init();
	}
	
	// Update is called once per frame
	void Update()
	{
		// Scaled by frame time: at 100 degrees per second, a 0.02 s frame turns 2 degrees.
		transform.rotation *= Quaternion.Euler(new Vector3(0, Time.deltaTime * degreesPerSecond, 0));
	}

	bool hasInitialized = false;

	public void Init()
	{
		if (hasInitialized)
		{
			return;
		}
		hasInitialized = true;
	}

    public Action<InventoryItemInfo> OnItemPickedUp { get; set; }

	public void OnTriggerEnter(Collider other)
	{
	
		// Other tags are ignored. The item itself is left in place here.
		if (other.gameObject.tag == "Player")
		{
            if (OnItemPickedUp != null)
            {
                OnItemPickedUp(this);
            }
		}
	}
}
