using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Represents a CharacterGridItem.
/// </summary>

public class CharacterGridItem : MonoBehaviour, IPointerDownHandler
{
    /// <summary>
    /// Gets or sets the reference camera to use.
    /// </summary>
    public static Camera ReferenceCamera { get; set; }

    private RectTransform rect;

    /// <summary>
    /// Gets or sets the Action to perform.
    /// </summary>
    public Action<CharacterGridItem> Clicked { get; set; }

    /// <summary>
    /// Gets or sets the object Value.
    /// </summary>
    public object Value { get; set; }

    /// <summary>
    /// Gets a value indicating whether this item is selected.
    /// </summary>
    public bool IsSelected { get; private set; }

    /// <summary>
    /// The item transform that is placed in front of this grid cell.
    /// </summary>
    public Transform Item;
    /// <summary>
    /// The overlay object whether the object is selected or unselected.
    /// </summary>
    public RectTransform SelectedOverlay;
    /// <summary>
    /// The title label.
    /// </summary>
    public Text Title;

    private CharacterGridManager _gridManager;
    /// <summary>
    /// Sets the item.
    /// </summary>
    /// <param name="gridManager">Grid manager.</param>
    /// <param name="isSelected">If set to <c>true</c> is selected.</param>
    /// <param name="item">Item.</param>
    /// <param name="value">Value the this item represents.</param>
    /// <param name="name">Title or name of the item.</param>
    public void SetItem(CharacterGridManager gridManager, bool isSelected, Transform item, object value, string name)
    {
        _gridManager = gridManager;
        Item = item;
        // The overlay is not updated here; only SetSelected shows or hides it.
        IsSelected = isSelected;
        Value = value;
        Title.text = name;
    }

    /// <summary>
    /// Sets the selection state.
    /// </summary>
    /// <param name="selected">If set to <c>true</c> selected.</param>
    public void SetSelected(bool selected)
    {
        IsSelected = selected;
        SelectedOverlay.gameObject.SetActive(IsSelected);
    }

    /// <summary>
    /// Raises the pointer down event.
    /// </summary>
    /// <param name="data">Data.</param>
    public void OnPointerDown(PointerEventData data)
    {
        // Clicked runs before the toggle, so the listener still sees the previous IsSelected.
        if (Clicked != null)
        {
            Clicked(this);
        }

        SetSelected(!IsSelected);
        if (IsSelected)
        {
            OnSelected();
        }
        else
        {
            OnUnSelected();
        }
    }

    /// <summary>
    /// Call this method when an item is selected.
    /// </summary>
    protected void OnSelected()
    {
    }

    /// <summary>
    /// Call this method when an item ins unselected.
    /// </summary>
    protected void OnUnSelected()
    {
    }

    private void Start()
    {
        rect = GetComponent<RectTransform>();
    }

    private void Update()
    {
        if (Item != null)
        {
            if (ReferenceCamera == null)
            {
                // The camera is static, so the first item to run Update sets it for all items.
                ReferenceCamera = Camera.main;
            }

            Vector3 point = rect.TransformPoint(rect.rect.center);
            // Point x and y are read as screen pixels, which holds when canvas world units equal
            // pixels, as on a Screen Space Overlay canvas. The z of 0.3 puts the item 0.3 world
            // units in front of the camera, on the ray through the tile centre.
            Vector3 centerWorldSpace = ReferenceCamera.ScreenToWorldPoint(new Vector3(point.x, point.y, 0.3f));
            // The item's forward follows that ray away from the camera, and its roll follows the
            // camera's up.
            Vector3 forward = Vector3.Normalize(centerWorldSpace - ReferenceCamera.transform.position);
            Quaternion angleCenter = Quaternion.LookRotation(forward, ReferenceCamera.transform.up);

            Item.position = centerWorldSpace;
            Item.rotation = angleCenter;
        }
    }

}
