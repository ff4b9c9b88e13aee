using System;
using System.Collections.Generic;
using UnityEngine;

namespace Selnetor
{
    /// <summary>
    /// Reaches a page's controls by name: a control is a child object (any depth) of the owner whose
    /// GameObject name is the control name and which carries a SelnetorFieldButton, SelnetorInputField
    /// or SelnetorFieldView.
    /// </summary>
    public class SelnetorUI
    {
        private readonly MonoBehaviour owner;

        public SelnetorUI(MonoBehaviour owner)
        {
            this.owner = owner;
        }

        public UIScreenManager UI
        {
            get { return MobileUIManager.Current.Manager; }
        }

        /// <summary>
        /// Every button under the owner by name, inactive ones included.
        /// </summary>
        public IDictionary<string, SelnetorFieldButton> Button
        {
            get
            {
                var buttons = new Dictionary<string, SelnetorFieldButton>();
                foreach (var button in owner.GetComponentsInChildren<SelnetorFieldButton>(true))
                {
                    if (!buttons.ContainsKey(button.gameObject.name))
                    {
                        buttons.Add(button.gameObject.name, button);
                    }
                }
                return buttons;
            }
        }

        /// <summary>
        /// Only active buttons are searched; use the overload below for buttons that may be hidden.
        /// </summary>
        public void SetClickHandler(string name, Action handler)
        {
            SetClickHandler(name, false, handler);
        }

        public void SetClickHandler(string name, bool includeInactive, Action handler)
        {
            Find<SelnetorFieldButton>(name, includeInactive).OnButtonClick = handler;
        }

        public string GetInputText(string name)
        {
            return Find<SelnetorInputField>(name, true).GetValue();
        }

        public void SetInputText(string name, string value)
        {
            Find<SelnetorInputField>(name, true).SetValue(value);
        }

        public int GetInputInt(string name)
        {
            return Find<SelnetorInputField>(name, true).GetValueInt();
        }

        public void SetViewText(string name, string value)
        {
            Find<SelnetorFieldView>(name, true).SetValue(value);
        }

        private T Find<T>(string name, bool includeInactive) where T : Component
        {
            foreach (var control in owner.GetComponentsInChildren<T>(includeInactive))
            {
                if (control.gameObject.name == name)
                {
                    return control;
                }
            }
            throw new ArgumentException(string.Format("{0} has no {1} named \"{2}\"", owner.gameObject.name, typeof(T).Name, name));
        }
    }
}
