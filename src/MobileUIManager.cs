using UnityEngine;
using Selnetor;

/// <summary>
/// Scene entry point of the app UI: the screen manager beside it, the app background and the parent
/// of the 3D game world.
/// </summary>
public class MobileUIManager : MonoBehaviour
{
    public static MobileUIManager Current { get; private set; }

    public Transform ApplicationBackground;
    public Transform GameSceneParent;

    private UIScreenManager manager;

    public MobileUIManager()
    {
        // Set on construction so pages can reach it before any Start has run.
        Current = this;
    }

    public UIScreenManager Manager
    {
        get
        {
            if (manager == null)
            {
                manager = GetComponent<UIScreenManager>();
            }
            return manager;
        }
    }
}
