/// <summary>
/// Menu layout of the app: touch menus on phones, mouse-driven menus on desktop.
/// </summary>
public enum MenuMode
{
    Mobile,
    Desktop
}
