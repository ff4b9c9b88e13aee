/*
 * On a pointer press, sends the TutorialPanelClicked message to methods of that name on this
 * GameObject and its ancestors. Init only sets a flag, once.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TutorialPanel : MonoBehaviour, IPointerDownHandler
{
    bool hasInitialized = false;

    void Start()
    {
        Init();
    }

    void Update()
    {
    }

    public void Init()
    {
        if (this.hasInitialized)
            return;

        this.hasInitialized = true;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        SendMessageUpwards("TutorialPanelClicked");
    }
}
