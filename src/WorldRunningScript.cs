/*
 * Each frame, when the controls are desktop-only, the menu layout is desktop and the hero has a
 * LockMouse, it enables LockMouse while no menu or game display is open and disables it otherwise.
 * In any other case the lock state is left as it is.
 */
using UnityEngine;

public class WorldRunningScript : MonoBehaviour 
{

    private LockMouse _lockMouse;
    public MobileController MobileControls;

	// Use this for initialization
	void Start () 
    {
        _lockMouse = BelveRio.Core.PlayerUtility.Hero.GetComponent<LockMouse>();
	}
	
	// Update is called once per frame
	void Update () 
    {
        if (MobileControls.Mode == MobileController.MobileControllerMode.DesktopOnly && _lockMouse != null && MobileUIManager.Current.Manager.MenuLayout == MenuMode.Desktop)
        {
            if (!MobileUIManager.Current.Manager.IsMenuOpen && !StoryContext.Current.Displays.AreAnyGameDisplaysOpen)
            {
                _lockMouse.SetActive(true);
            }
            else
            {
                _lockMouse.SetActive(false);
            }
        }
	}
}
