using System;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ModalDisplay : MonoBehaviour, IPointerDownHandler
{
    public Action OnClosing { get; set; }

    public Transform DisplayContainer;
    public Text TextItem;

    /// <summary>
    /// Start is called once before the first execution of Update after the MonoBehaviour is created.
    /// </summary>
    private void Start()
    {

    }

    /// <summary>
    /// Update is called every frame, if the MonoBehaviour is enabled.
    /// </summary>
    private void Update()
    {

    }

    public void ShowMessage(string text)
    {
        // Null or empty text leaves the display as it was, hidden or still showing the previous
        // message.
        if (!string.IsNullOrEmpty(text))
        {
            TextItem.text = text;
            DisplayContainer.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Any pointer down hides the container and raises OnClosing, even if no message was showing.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        DisplayContainer.gameObject.SetActive(false);
        if (OnClosing != null)
            OnClosing();
    }
}
