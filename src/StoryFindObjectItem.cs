/*
 * Shows one collectible item in the world. BindData sets its size from the item's width and
 * height, places it and starts loading its image. Update spins the visual and applies the texture
 * once it is ready. Touching it with an object tagged PlayerTag reports the item through the
 * callback.
 */
using System;
using UnityEngine;
using Selnetor.Scripts.Utility;
using TordaVik.StoryBuilder;

public class StoryFindObjectItem : MonoBehaviour
{
    public InventoryObject InventoryItem { get; private set; }

    private WebImageHelper ImageHelper;

    public Transform ItemVisualObject;

    public MeshRenderer[] Renderers;

    public string PlayerTag = "Player";

    /// <summary>
    /// Degrees per second about the up axis; 0.5 turns the visual once every 720 seconds.
    /// </summary>
    public float RotationSpeed = 0.5f;

    private Action<StoryFindObjectItem> ItemFoundCallback;

    public void BindData(InventoryObject item, Vector3 position, Action<StoryFindObjectItem> foundCallback)
    {
        ItemFoundCallback = foundCallback;
        InventoryItem = item;
        ItemVisualObject.transform.localScale = new Vector3((float)item.Width, (float)item.Height, 1);
        transform.position = position;
        if (!String.IsNullOrEmpty(item.Image))
        {
            ImageHelper = new WebImageHelper(item.Image);
            if (ImageHelper.IsReady)
            {
                // If the image is not ready yet, Update keeps checking and applies it later.
                ImageHelper.SetRenderTexture(Renderers);
            }
        }

    }

	// Use this for initialization
	void Start ()
	{
	    foreach (var renderer in Renderers)
	    {
	        // Each renderer gets its own material copy, so setting this item's texture does not
	        // change other objects that share the original material.
	        renderer.sharedMaterial = new Material(renderer.sharedMaterial);
	    }
	}
	
	// Update is called once per frame
	void Update ()
	{
        ItemVisualObject.transform.Rotate(Vector3.up * (RotationSpeed * Time.deltaTime));

        if (ImageHelper != null && !ImageHelper.HasSet && ImageHelper.IsReady)
        {
            ImageHelper.SetRenderTexture(Renderers);
        }
	}

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == PlayerTag)
        {
            // BindData must have run first to set the callback, and every new entry by the player
            // fires it again.
            ItemFoundCallback(this);
        }
    }
}
