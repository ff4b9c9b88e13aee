using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Short scene-building helpers: what the editor's scene files hold, made in code.
    /// </summary>
    public static class Build
    {
        /// <summary>An object under parent (a root when parent is null).</summary>
        public static GameObject Obj(string name, Transform parent = null)
        {
            var go = new GameObject(name);
            if (parent != null)
                go.transform.SetParent(parent, false);
            return go;
        }

        /// <summary>An object under parent holding component T.</summary>
        public static T Add<T>(string name, Transform parent = null) where T : Component
        {
            return Obj(name, parent).AddComponent<T>();
        }

        /// <summary>An object with component T at a world position.</summary>
        public static T At<T>(string name, Transform parent, Vector3 position) where T : Component
        {
            var c = Add<T>(name, parent);
            c.transform.position = position;
            return c;
        }

        /// <summary>A UI object: its transform is a RectTransform.</summary>
        public static RectTransform Ui(string name, Transform parent)
        {
            return Obj(name, parent).AddComponent<RectTransform>();
        }

        /// <summary>A screen: a UI object, inactive until the screen manager shows it.</summary>
        public static RectTransform Screen(string name, Transform parent)
        {
            var rt = Ui(name, parent);
            rt.gameObject.SetActive(false);
            return rt;
        }

        /// <summary>A screen holding page component T.</summary>
        public static T Page<T>(string name, Transform parent) where T : Component
        {
            return Screen(name, parent).gameObject.AddComponent<T>();
        }

        /// <summary>A Button with a Text label; field adds the SelnetorFieldButton a page looks up by name.</summary>
        public static Button Button(string name, Transform parent, string label = null, bool field = true)
        {
            var rt = Ui(name, parent);
            rt.gameObject.AddComponent<Image>();
            var button = rt.gameObject.AddComponent<Button>();
            Label("Text", rt, label ?? name);
            if (field)
                rt.gameObject.AddComponent<SelnetorFieldButton>().Input = button;
            return button;
        }

        /// <summary>A Text; field adds the SelnetorFieldView a page looks up by name.</summary>
        public static Text View(string name, Transform parent, string text = "", bool field = true)
        {
            var t = Label(name, parent, text);
            if (field)
                t.gameObject.AddComponent<SelnetorFieldView>().Input = t;
            return t;
        }

        /// <summary>A plain Text.</summary>
        public static Text Label(string name, Transform parent, string text = "")
        {
            var t = Ui(name, parent).gameObject.AddComponent<Text>();
            t.text = text;
            return t;
        }

        /// <summary>An InputField with its SelnetorInputField.</summary>
        public static InputField Input(string name, Transform parent, string text = "")
        {
            var input = Ui(name, parent).gameObject.AddComponent<InputField>();
            input.text = text;
            input.gameObject.AddComponent<SelnetorInputField>().Input = input;
            return input;
        }

        /// <summary>A BindableList with an inactive row template (Button, Text, BindableListItem).</summary>
        public static BindableList List(string name, Transform parent)
        {
            var list = Ui(name, parent).gameObject.AddComponent<BindableList>();
            var row = Button("Row", list.transform, "", false);
            list.ItemTemplate = row.gameObject.AddComponent<BindableListItem>();
            row.gameObject.SetActive(false);
            return list;
        }

        /// <summary>A BindableList with the ScrollableItemList that pages hold it by.</summary>
        public static ScrollableItemList Scroll(string name, Transform parent)
        {
            var list = List(name, parent);
            var scroll = list.gameObject.AddComponent<ScrollableItemList>();
            scroll.BindableList = list;
            return scroll;
        }

        /// <summary>An inactive row template: a Button with a Text label, holding component T.</summary>
        public static T Template<T>(string name, Transform parent) where T : Component
        {
            var row = Button(name, parent, "", false);
            row.gameObject.SetActive(false);
            return row.gameObject.AddComponent<T>();
        }

        /// <summary>A prefab root (kept out of the scene) holding component T.</summary>
        public static T Prefab<T>(string name) where T : Component
        {
            return EngineHost.CreatePrefab(name).AddComponent<T>();
        }

        /// <summary>A camera at position looking at target; tag "MainCamera" makes it Camera.main.</summary>
        public static Camera Camera(string name, Transform parent, Vector3 position, Vector3 target, string tag = null)
        {
            var cam = At<Camera>(name, parent, position);
            cam.transform.LookAt(target);
            if (tag != null)
                cam.gameObject.tag = tag;
            return cam;
        }
    }
}
