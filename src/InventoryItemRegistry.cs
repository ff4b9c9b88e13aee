/*
 * Maps inventory item IDs and names to prefab Transforms and spawns them at world positions.
 * Lookups by ID or by case-insensitive name fall back to the first entry in Items when nothing
 * matches. The spawn path clones the chosen prefab and returns its InventoryItemInfo component.
 * Init, run from Start or called directly, trims every registered name once and publishes the
 * instance through Current.
 */
using System;
using System.Linq;

using UnityEngine;

public class InventoryItemRegistry : MonoBehaviour
{
    /// <summary>
    /// Stays null until Init has run on some instance; a later instance's Init replaces it.
    /// </summary>
    public static InventoryItemRegistry Current { get; private set; }

    public InventoryRegistration[] Items;

    private bool hasInitialized;
        


    public InventoryItemInfo InstantiateInventoryItem(int id, Vector3 position)
    {
        return createInventoryItem(GetItem(id), position);
    }

    public InventoryItemInfo InstantiateInventoryItem(string name, Vector3 position)
    {
        return createInventoryItem(GetItem(name), position);
    }

    private InventoryItemInfo createInventoryItem(InventoryRegistration registration, Vector3 position)
    {
        if (registration != null)
        {
            // The clone is spawned with no rotation; a failed cast to Transform or a clone without
            // an InventoryItemInfo both yield null.
            var objTransform = Instantiate(registration.Object, position, Quaternion.identity) as Transform;
            if (objTransform != null)
            {
                return objTransform.GetComponent<InventoryItemInfo>();
            }
        }

        return null;
    }

    public InventoryRegistration GetItem(int id)
    {
        // An unknown ID returns Items[0] rather than null, so Items must hold at least one entry;
        // the name lookup below falls back the same way.
        var regItem = Items.Where(x => x.ID == id).FirstOrDefault();
        if (regItem == null)
        {
            regItem = Items[0];
        }
        return regItem;
    }

    public InventoryRegistration GetItem(string name)
    {
        var regItem = Items.Where(x => x.Name.Equals(name, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
        if (regItem == null)
        {
            regItem = Items[0];
        }
        return regItem;
    }


    /// <summary>
    /// Start is called once before the first execution of Update after the MonoBehaviour is created.
    /// </summary>
    private void Start()
    {
        Init();
    }

    /// <summary>
    /// Update is called every frame, if the MonoBehaviour is enabled.
    /// </summary>
    void Update()
    {
    }
    
    public void Init()
    {
        if (hasInitialized == true)
            return;

        foreach (var item in Items)
        {
            // Only the stored names are trimmed; the name given to GetItem(string) is compared as
            // passed.
            item.Name = item.Name.Trim();
        }

        Current = this;

        hasInitialized = true;
    }

    [System.Serializable]
    public class InventoryRegistration
    {
        public String Name;
        public int ID;
        public Transform Object;
    }
}
