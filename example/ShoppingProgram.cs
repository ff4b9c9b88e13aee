/*
 * Registers scene 0 as "ShoppingList" and builds it in code: a MobileUIManager root with a
 * background and a hidden world parent, a UIScreenManager holding the one "List" page, a header
 * with back and menu buttons, and an inactive slide-in menu. The page, header and menu are created
 * as objects and then assigned to the manager's fields, so the manager finds them through those
 * fields. A UiAppStartUp names "List" as the first screen to show.
 */
using Selnetor;
using Selnetor.StoryBuilder.Views;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The shopping-list app: one screen "List" with its rows, and the slide-in menu whose "load"
    /// downloads the list from the list service (stubs/ShoppingListServer).
    /// </summary>
    public static class ShoppingProgram
    {
        public static void Register()
        {
            // BuildScene is passed as a delegate here, not called, so none of the scene exists
            // until EngineHost runs it.
            EngineHost.RegisterScene(0, "ShoppingList", BuildScene);
        }

        static void BuildScene()
        {
            var ui = Build.Add<MobileUIManager>("UI");
            var manager = ui.gameObject.AddComponent<UIScreenManager>();
            ui.ApplicationBackground = Build.Ui("Background", ui.transform);
            ui.ApplicationBackground.gameObject.AddComponent<Image>();
            ui.GameSceneParent = Build.Obj("World", ui.transform).transform;
            // Deactivating the world parent also deactivates every child put under it later.
            ui.GameSceneParent.gameObject.SetActive(false);

            var page = Build.Page<ShoppingListPage>("List", Build.Ui("Screens", ui.transform));
            // Shown when the list has no rows. The cast expects a RectTransform and throws
            // InvalidCastException if the label's transform is a plain Transform.
            page.EmptyDataLine = (RectTransform)Build.Label("Empty", page.transform, "the list is empty").transform;
            page.scrollList = Build.Scroll("Items", page.transform);
            // Ticked rows show a mark.
            BindableListItem row = page.scrollList.BindableList.ItemTemplate;
            row.SelectedMark = Build.Label("Tick", row.transform, "(ticked)").gameObject;
            // Set up once on the list's ItemTemplate row and starts hidden.
            row.SelectedMark.SetActive(false);
            // The registration name "List" is the same string that StartUp's InitialScreen is set
            // to below, so the two must change together.
            manager.Screens.Add(new ScreenRegistration { Name = "List", Screen = (RectTransform)page.transform, DisplayTitle = "Shopping list" });

            var header = Build.Ui("Header", ui.transform).gameObject.AddComponent<MobileUIHeader>();
            header.BackButton = Build.Button("Back", header.transform, "back", false);
            header.Title = Build.Label("Title", header.transform);
            header.MenuButton = (RectTransform)Build.Button("Menu", header.transform, "menu", false).transform;
            manager.Header = header;
            // Menu returns the menu already deactivated.
            manager.ShoppingMenu = Menu(ui.transform);

            Build.Add<UiAppStartUp>("StartUp").InitialScreen = "List";
        }

        /// <summary>Slides in from the left over the list; built inactive.</summary>
        static ShoppingListAppMenu Menu(Transform parent)
        {
            var menu = Build.Ui("ShoppingMenu", parent).gameObject.AddComponent<ShoppingListAppMenu>();
            menu.Background = Build.Ui("MenuShade", menu.transform).gameObject.AddComponent<Image>();
            menu.MenuBacking = Build.Button("MenuBacking", menu.transform, "", false);
            menu.MenuScreen = Build.Ui("MenuPanel", menu.transform);
            // 600 wide by 1920 high, the full height of a 1920-pixel-tall screen.
            menu.MenuScreen.sizeDelta = new Vector2(600, 1920);
            menu.StoryBuilderOptions = Build.Ui("ListOptions", menu.MenuScreen);
            menu.GameOptions = Build.Ui("GameOptions", menu.MenuScreen);
            // This button is the only entry in the list options; GameOptions stays empty.
            Build.Button("load", menu.StoryBuilderOptions, "load list");
            menu.gameObject.SetActive(false);
            return menu;
        }
    }
}
