using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Selnetor
{
    /// <summary>
    /// Sits on one object with MobileUIManager. Screens lists every screen and modal by name, each an
    /// inactive RectTransform carrying its page component (UiActivated/UiDeactivated) itself; screens
    /// are not nested. Header is the MobileUIHeader; Menu or ShoppingMenu the app menu, built inactive
    /// outside the screens. Controls found by a one-argument SetClickHandler must be active when the
    /// page first initializes.
    /// </summary>
    public class UIScreenManager : MonoBehaviour
    {
        public enum UiMode
        {
            StoryBuilder,
            GamePlay
        }

        public List<ScreenRegistration> Screens = new List<ScreenRegistration>();
        public MobileUIHeader Header;
        public AppMenu Menu;
        public ShoppingListAppMenu ShoppingMenu;

        /// <summary>
        /// Visited screens, the current one on top.
        /// </summary>
        public Stack<string> History { get; private set; }
        public UiMode Mode { get; set; }
        public MenuMode MenuLayout { get; set; }
        public Action OnStartingPlayMode { get; set; }

        private bool hasInitialized;
        private ScreenRegistration currentScreen;
        private string pendingScreen;
        private readonly List<ScreenRegistration> openModals = new List<ScreenRegistration>();
        private readonly Dictionary<string, object> viewData = new Dictionary<string, object>();

        public UIScreenManager()
        {
            History = new Stack<string>();
        }

        void Start()
        {
            Init();
        }

        void Update()
        {
            if (pendingScreen != null)
            {
                var name = pendingScreen;
                pendingScreen = null;
                ShowScreen(name);
            }
        }

        public void Init()
        {
            if (hasInitialized)
                return;

            hasInitialized = true;
            if (Header != null)
            {
                Header.BackButton.onClick.AddListener(Back);
                var menuButton = Header.MenuButton.GetComponent<Button>();
                if (menuButton == null)
                {
                    menuButton = Header.MenuButton.gameObject.AddComponent<Button>();
                }
                menuButton.onClick.AddListener(OpenAppMenu);
            }
        }

        #region Screens
        public void SetScreenImmediately(string name)
        {
            pendingScreen = null;
            History.Push(name);
            ShowScreen(name);
        }

        /// <summary>
        /// The screen opens on the next Update, so view data set right after this call still reaches
        /// its page.
        /// </summary>
        public void SwitchToScreen(string name)
        {
            History.Push(name);
            pendingScreen = name;
        }

        /// <summary>
        /// Closes the top modal if one is open, otherwise returns to the previous screen.
        /// </summary>
        public void Back()
        {
            if (openModals.Count > 0)
            {
                CloseModalScreen(openModals[openModals.Count - 1].Name);
                return;
            }
            if (History.Count < 2)
                return;

            History.Pop();
            pendingScreen = History.Peek();
        }

        public GameObject GetScreenByName(string name)
        {
            return FindScreen(name).Screen.gameObject;
        }

        private void ShowScreen(string name)
        {
            var next = FindScreen(name);
            CloseModals();
            if (currentScreen != null)
            {
                Deactivate(currentScreen);
            }
            if (Mode == UiMode.GamePlay)
            {
                Mode = UiMode.StoryBuilder;
                SetGameVisible(false);
            }
            foreach (var screen in Screens)
            {
                screen.Screen.gameObject.SetActive(false);
            }

            currentScreen = next;
            SetHeader(next.DisplayTitle, next.SupportsBackButton, next.SupportsMenuButton);
            Activate(next);
        }

        private ScreenRegistration FindScreen(string name)
        {
            foreach (var screen in Screens)
            {
                if (screen.Name == name)
                    return screen;
            }
            throw new ArgumentException("No screen registered as " + name);
        }

        private void Activate(ScreenRegistration screen)
        {
            screen.Screen.gameObject.SetActive(true);
            screen.Screen.SendMessage("UiActivated", null, SendMessageOptions.DontRequireReceiver);
        }

        private void Deactivate(ScreenRegistration screen)
        {
            screen.Screen.SendMessage("UiDeactivated", null, SendMessageOptions.DontRequireReceiver);
            screen.Screen.gameObject.SetActive(false);
        }

        private void SetHeader(string title, bool showBack, bool showMenu)
        {
            if (Header == null)
                return;

            Header.Title.text = title;
            Header.BackButton.gameObject.SetActive(showBack);
            Header.MenuButton.gameObject.SetActive(showMenu);
        }
        #endregion

        #region Modals
        /// <summary>
        /// A modal opens over the current screen, which stays shown.
        /// </summary>
        public void OpenModalScreen(string name)
        {
            OpenModalScreen(name, false);
        }

        /// <summary>
        /// With keepOpenModals the modal stacks over those already open; otherwise they close first.
        /// </summary>
        public void OpenModalScreen(string name, bool keepOpenModals)
        {
            if (!keepOpenModals)
            {
                CloseModals();
            }
            var modal = FindScreen(name);
            openModals.Remove(modal);
            openModals.Add(modal);
            Activate(modal);
        }

        public void CloseModalScreen(string name)
        {
            var modal = openModals.Find(x => x.Name == name);
            if (modal == null)
                return;

            openModals.Remove(modal);
            Deactivate(modal);
        }

        /// <summary>
        /// Opens a modal over the running world; the app pages stay hidden.
        /// </summary>
        public void OpenModalOverGame(string name)
        {
            HidePages();
            Mode = UiMode.GamePlay;
            OpenModalScreen(name);
        }

        private void CloseModals()
        {
            for (int i = openModals.Count - 1; i >= 0; i--)
            {
                Deactivate(openModals[i]);
            }
            openModals.Clear();
        }
        #endregion

        #region View Data
        public void SetViewData(string key, object value)
        {
            viewData[key] = value;
        }

        /// <summary>
        /// Missing keys give default(T); other value types are converted, so "12" reads as 12L.
        /// </summary>
        public T GetViewData<T>(string key)
        {
            object value;
            if (!viewData.TryGetValue(key, out value) || value == null)
                return default(T);
            if (value is T)
                return (T)value;
            if (value is IConvertible)
                return (T)Convert.ChangeType(value, typeof(T));
            return (T)value;
        }
        #endregion

        #region App Menu
        public bool IsMenuOpen
        {
            get
            {
                if (Menu != null)
                    return Menu.gameObject.activeSelf && Menu.IsMenuTransitionOpen;
                return ShoppingMenu != null && ShoppingMenu.gameObject.activeSelf && ShoppingMenu.IsMenuTransitionOpen;
            }
        }

        public void OpenAppMenu()
        {
            if (IsMenuOpen)
                return;

            if (Menu != null)
                Menu.OpenAppMenu();
            else if (ShoppingMenu != null)
                ShoppingMenu.OpenAppMenu();
        }

        /// <summary>
        /// Only an open menu is told to close: a closed one would wait forever for its slide to end.
        /// </summary>
        public void CloseAppMenu()
        {
            if (!IsMenuOpen)
                return;

            if (Menu != null)
                Menu.CloseAppMenu();
            else
                ShoppingMenu.CloseAppMenu();
        }
        #endregion

        #region Play Mode
        /// <summary>
        /// Clears the app UI away before a story plays: the menu, modals and the current screen.
        /// </summary>
        public void ClosePageRequirements()
        {
            CloseAppMenu();
            HidePages();
        }

        /// <summary>
        /// An open app menu stays open and is refreshed to show its game options.
        /// </summary>
        public void StartPlayMode()
        {
            Mode = UiMode.GamePlay;
            HidePages();
            if (Menu != null && IsMenuOpen)
            {
                Menu.UiActivated();
            }
            if (OnStartingPlayMode != null)
            {
                OnStartingPlayMode();
            }
        }

        private void HidePages()
        {
            pendingScreen = null;
            CloseModals();
            if (currentScreen != null)
            {
                Deactivate(currentScreen);
                currentScreen = null;
            }
            SetGameVisible(true);
            // In the world only the menu button is left, to get back to the app.
            SetHeader(string.Empty, false, true);
        }

        private void SetGameVisible(bool visible)
        {
            MobileUIManager.Current.ApplicationBackground.gameObject.SetActive(!visible);
            MobileUIManager.Current.GameSceneParent.gameObject.SetActive(visible);
        }
        #endregion
    }
}
