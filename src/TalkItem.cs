/*
 * Shows one talk line: an optional speaker name, the text, and a character image loaded from a
 * URL. The image is applied at once if the cache already has it; otherwise Update retries each
 * frame until it is set. A pointer press hands this item to CloseTalk.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Selnetor.Scripts.Utility;

public class TalkItem : MonoBehaviour, IPointerDownHandler
{
    public Action<TalkItem> CloseTalk { get; set; }

    Selnetor.Scripts.Utility.WebImageHelper ImageHelper;

    string _imageUrl;

    bool hasSetImage = false;

    public Image ImageCharacter;
    public Text TextCharacter;
    public Text TextText;

    public void SetTalk(string characterName, string text, string imageUrl)
    {
        // An empty name leaves the previous speaker text in place.
        if (!string.IsNullOrEmpty(characterName))
            TextCharacter.text = string.Format("{0} :", characterName);

        TextText.text = text;

        if (!string.IsNullOrEmpty(imageUrl))
        {
            ImageHelper = new Selnetor.Scripts.Utility.WebImageHelper(imageUrl);
            if (ImageHelper.IsReady)
                ImageHelper.SetSprite(ImageCharacter);
        }
    }

    void Start()
    {
    }

    void Update()
    {
        if (ImageHelper != null && !ImageHelper.HasSet && ImageHelper.IsReady)
            ImageHelper.SetSprite(ImageCharacter);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (CloseTalk != null)
            CloseTalk(this);
    }
}
