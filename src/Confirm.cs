using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A yes/no box. Show displays the message; OK hides the box and runs the callback, Cancel only
/// hides it.
/// </summary>
public class Confirm : MonoBehaviour
{
    public Text Message;
    public Button OkButton;
    public Button CancelButton;

    private Action onConfirmed;
    private bool hasInitialized;

    void Start()
    {
        Init();
    }

    public void Init()
    {
        if (hasInitialized)
        {
            return;
        }
        hasInitialized = true;

        OkButton.onClick.AddListener(() =>
        {
            gameObject.SetActive(false);
            onConfirmed();
        });
        CancelButton.onClick.AddListener(() => gameObject.SetActive(false));
    }

    public void Show(string message, Action onConfirmed)
    {
        Init();
        this.onConfirmed = onConfirmed;
        Message.text = message;
        gameObject.SetActive(true);
    }
}
