using UnityEngine;
using UnityEngine.UI;

public class ModalCloseButton : MonoBehaviour
{
    public string ModalName;

    private bool hasInitialized;
    private Selnetor.SelnetorUI View;

    /// <summary>
    /// Start is called once before the first execution of Update after the MonoBehaviour is created.
    /// </summary>
    private void Start()
    {
        Init();
    }

    /// <summary>
    /// Update is called every frame, if the MonoBehaviour is enabled.
    /// </summary>
    private void Update()
    {

    }

    private void CloseModal()
    {
        // ModalName must match the name the modal screen is registered under.
        View.UI.CloseModalScreen(ModalName);
    }

    public void Init()
    {
        // The guard adds the click listener only once, even if Init is called again.
        if (hasInitialized == true)
            return;

        hasInitialized = true;

        View = new Selnetor.SelnetorUI(this);
        // A Button is required on the same GameObject.
        var closeButton = GetComponent<Button>();
        closeButton.onClick.AddListener(CloseModal);
    }
}
