/*
 * Shows an end-of-story panel with a main text and optional inventory and experience values, and
 * closes it on a pointer press. SetDisplay hides every part first and then turns on only the parts
 * that have content. When there is no content at all it hides the whole panel. OnPointerDown uses
 * that empty case to close the panel and then invokes the closed callback.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EndDisplay : MonoBehaviour, IPointerDownHandler {

    public Text MainText;
    public Text ExperienceText;
    public Text InventoryText;

    public Transform ValuesContainer;
    public Transform ExperienceContainer;
    public Transform InventoryContainer;
    

    public Action OnEndDisplayClosedCallback { get; set; }

    public void OnPointerDown(PointerEventData eventData)
    {
        SetDisplay(null, null, 0);

        if (OnEndDisplayClosedCallback != null)
        {
            OnEndDisplayClosedCallback();
        }
    }

    public void SetDisplay(string displayText, string inventory, int experiencePoints)
    {
        
        // Hiding every part first stops parts from an earlier call from staying visible.
        ValuesContainer.gameObject.SetActive(false);
        ExperienceContainer.gameObject.SetActive(false);
        InventoryContainer.gameObject.SetActive(false);
        MainText.gameObject.SetActive(false);

        // Experience below 1 counts as nothing, so a call with null text, null inventory and 0
        // hides the panel and returns.
        if(
            string.IsNullOrEmpty(displayText) &&
            string.IsNullOrEmpty(inventory) &&
            experiencePoints < 1
            )
        {
            gameObject.SetActive(false);
            return;
        }

        if (!string.IsNullOrEmpty(displayText))
        {
            MainText.text = displayText;
            MainText.gameObject.SetActive(true);
        }

        // The shared values area appears if either value exists. For example, an empty inventory
        // with 5 experience shows the area with only the experience part inside.
        if(!string.IsNullOrEmpty(inventory) || experiencePoints > 0)
        {
            ValuesContainer.gameObject.SetActive(true);
        }

        if (!string.IsNullOrEmpty(inventory))
        {
            InventoryContainer.gameObject.SetActive(true);
            InventoryText.text = inventory;
        }

        if(experiencePoints > 0)
        {
            ExperienceContainer.gameObject.SetActive(true);
            ExperienceText.text = experiencePoints.ToString();
        }

        gameObject.SetActive(true);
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
