/*
 * Rebuilds the inventory grid from the player's current inventory. BindInventory removes every
 * existing cell, inactive ones included, then creates one cell per inventory item and parents it
 * under this object.
 */
using UnityEngine;
using TordaVik.StoryBuilder;

public class InventoryMenuController : MonoBehaviour
{
    public InventoryGridUiItem GridItemPrefab;

    public void BindInventory()
    {
        var items = GetComponentsInChildren<InventoryGridUiItem>(true);

        foreach (var item in items)
        {
            GameObject.DestroyImmediate(item.gameObject);
        }

        foreach (var item in StoryContext.Current.PlayerInventory)
        {
            var obj = GameObject.Instantiate(GridItemPrefab) as InventoryGridUiItem;
            obj.SetData(item.Id);

            // Passing false keeps the prefab's local layout values relative to the new parent, so
            // they are not adjusted to hold its world position.
            obj.GetComponent<RectTransform>().SetParent(this.transform, false);
        }
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }
}
