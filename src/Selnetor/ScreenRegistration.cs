/*
 * Serializable settings for one named screen: its RectTransform, its title and whether it shows
 * the menu and back buttons.
 */
using System;
using UnityEngine;

namespace Selnetor
{
    [System.Serializable]
    public class ScreenRegistration
    {
        public string Name;
        public RectTransform Screen;
        public string DisplayTitle = string.Empty;
        public bool SupportsMenuButton = true;
        public bool SupportsBackButton;
    }
}
