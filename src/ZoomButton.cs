/*
 * Forwards UI pointer down and up events on this object to the OnDown and OnUp actions. Nothing
 * happens when the matching action is unset.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ZoomButton : MonoBehaviour,  IPointerDownHandler, IPointerUpHandler
{
    private bool hasInitialized;


    public Action OnDown { get; set; }
    public Action OnUp { get; set; }


    // Use this for initialization
    void Start()
    {
        Init();
    }

    // Update is called once per frame
    void Update()
    {
    }


    /// <summary>
    /// Only the first call sets hasInitialized. Later calls, including the one from Start, return
    /// at once.
    /// </summary>
    public void Init()
    {
        if (hasInitialized)
        {
            return;
        }

        hasInitialized = true;
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        if (OnUp != null)
        {
            OnUp();
        }
    }
    public void OnPointerDown(PointerEventData eventData)
    {
        if (OnDown != null)
        {
            OnDown();
        }
    }
}
