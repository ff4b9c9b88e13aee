/*
 * Wraps a Button so that callers can set its label and colour and receive clicks through
 * OnButtonClick, which is hooked up in Start.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class SelnetorFieldButton : MonoBehaviour
{
    public Button Input;
    public System.Action OnButtonClick { get; set; } 

    public void SetButtonText(string button_text)
    {
        // Inactive children are included too; the first Text found gets the label, and if there is
        // none the call does nothing.
        Text[] texts = Input.GetComponentsInChildren<Text>(true);
        if(texts == null || texts.Length == 0)
            return;
        texts[0].text = button_text;
    }

    void Start ()
    {
        Input.onClick.AddListener(_clicked);
    }

    void _clicked()
    {
        if(OnButtonClick != null )
        {
            OnButtonClick();
        }
    }

    // Update is called once per frame
    void Update ()
    {
    
    }

    public void SetButtonColor(Color color)
    {
        Input.GetComponent<Image>().color = color;
    }
}
