/*
 * Wires up a UI Button so each click plays the shared "Button" sound and toggles the level's pause
 * state. Outside the editor, the button's object is deactivated at startup.
 */
using UnityEngine;
using BelveRio.Core;

public class MobilePauseButton : MonoBehaviour
{
    private SharedSoundManager sharedSound;

    // Use this for initialization
    void Start()
    {
        sharedSound = SharedSoundManager.GetCurrent();
        GetComponent<UnityEngine.UI.Button>().onClick.AddListener(Cliked);



        if (Application.isEditor == false)
        {
            this.gameObject.SetActive(false);
        }
    }

    public void Cliked()
    {
        sharedSound.Play("Button");
        LevelContext.Current.TogglePaused();
    }
}
