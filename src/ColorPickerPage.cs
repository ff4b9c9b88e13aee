/*
 * On Go, converts the HSV picker's color to hex, passes it to the static OnColorChosen callback if
 * one is set, closes the ColorPicker modal and clears the callback, so each opening needs a new
 * one.
 */
using System;
using UnityEngine;
using Selnetor;

public class ColorPickerPage : MonoBehaviour
{
    public HSVPicker Picker;

    public static Action<string> OnColorChosen { get; set; }

    void Start()
    {
        Init();
    }

    SelnetorUI View;
    bool hasInitialized = false;
    public void Init()
    {
        if (hasInitialized)
        {
            return;
        }
        hasInitialized = true;

        View = new SelnetorUI(this);

        View.SetClickHandler("Go", () =>
        {
            var hex = ColorHelper.ColorToHex(Picker.currentColor);
            if (OnColorChosen != null)
            {
                OnColorChosen(hex);
            }
            MobileUIManager.Current.Manager.CloseModalScreen("ColorPicker"); 
            OnColorChosen = null;
        });
        return;
    }

    void Update()
    {
    }

    public void UiActivated()
    {
        Init();
    }

    public void UiDeactivated()
    {

    }
}
