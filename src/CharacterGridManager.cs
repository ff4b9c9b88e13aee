/*
 * Manages grid items, each wrapping an instantiated copy of a character. BindCharacters replaces
 * the whole set; selection, click handling and the selected-ID query then work over it, matching
 * items by the string form of their Value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Selnetor;

public class CharacterGridManager : MonoBehaviour
{
    public CharacterGridItem GridItemPrefab;
    public List<CharacterGridItem> Items = new List<CharacterGridItem>();

    public float ItemScale = .2f;

    /// <summary>
    /// Scans child items, inactive ones included, and skips items that have no Item or Value.
    /// </summary>
    public List<string> GetSelectedCharacterIds()
    {
        List<string> data = new List<string>();

        var items = GetComponentsInChildren<CharacterGridItem>(true);
        foreach (var item in items)
        {
            if (item.Item != null && item.Value != null)
            {
                if (item.IsSelected)
                {
                    data.Add(item.Value.ToString());
                }
            }
        }
        return data;
    }

    /// <summary>
    /// Destroys each previous item along with the character it wraps. The grid shows copies of the
    /// passed characters, not the originals.
    /// </summary>
    public void BindCharacters(List<DynamicCharacter> characters)
    {
        if (Items != null)
        {
            foreach (var item in Items)
            {
                Destroy(item.Item.gameObject);
                Destroy(item.gameObject);
            }
            Items.Clear();
        }

        foreach (var original in characters)
        {
            var character = Instantiate(original) as DynamicCharacter;

            var item = Instantiate(GridItemPrefab) as CharacterGridItem;
            Items.Add(item);
            item.transform.parent = transform;
            // The character's ID and name are passed to the item, which stores the ID as its
            // Value.
            item.SetItem(this, false, character.transform,character.CharacterID,character.CharacterName);
            character.transform.localScale = new Vector3(ItemScale, ItemScale, ItemScale);
            character.gameObject.SetActive(true);
        }
    }

    public void SetItemClickHandler(Action<CharacterGridItem> method)
    {
        foreach (var item in Items)
        {
            item.Clicked = method;
        }
    }

    public void SetSelectedItems(List<string> selected)
    {
        if (selected == null)
        {
            selected = new List<string>();
        }

        foreach (var item in Items)
        {
            // string.Format turns Value into a string so it can be compared with the string IDs.
            item.SetSelected(selected.Contains(string.Format("{0}", item.Value)));
        }
    }


    void Start()
    {

    }


    void Update()
    {

    }
}
