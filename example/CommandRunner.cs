/*
 * Turns each typed line into a lowercased command word and its arguments, dispatches it to a
 * handler that acts on the objects EngineHost reports, and returns the text to print. Controls are
 * found among active objects by name or by shown text, with later objects winning, the way the
 * topmost one would take a touch. The tap, key, move, mapclick and scene handlers call
 * EngineHost.Step afterwards, so their effect runs before the next command; type, swipe and color
 * do not step. Log lines from EngineHost pile up from construction until "show" prints and clears
 * them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The typed command language of the example (the README's table): each line drives the engine host
    /// and answers with the text to print. No console I/O here, so tests can use it too.
    /// </summary>
    public class CommandRunner
    {
        /// <summary>
        /// Lines EngineHost logged since the last "show"; Show appends them to its output and then
        /// empties the list.
        /// </summary>
        private readonly List<string> log = new List<string>();

        public CommandRunner()
        {
            // Only lines logged after this runner exists are captured.
            EngineHost.Logged += line => log.Add(line);
        }

        public string Execute(string line)
        {
            // Only spaces separate words, and empty entries are dropped, so a blank or all-space
            // line yields no words and returns "".
            string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return "";
            try
            {
                // The command is lowercased, so "TAP" and "tap" match; the trimmed line goes along
                // so Rest can count words from its start.
                return Run(words[0].ToLowerInvariant(), words.Skip(1).ToArray(), line.Trim());
            }
            catch (Exception ex)
            {
                // Bad input ends here as text: a missing argument throws IndexOutOfRangeException
                // on args[0], and an unparsable number throws FormatException.
                return "error: " + ex.Message;
            }
        }

        private string Run(string command, string[] args, string line)
        {
            switch (command)
            {
                case "tap":
                    // Rest keeps the whole remainder, so a name with spaces such as "Start Game"
                    // stays one name, unlike args[0].
                    return Tap(Rest(line, 1));
                case "type":
                    // The first argument is the input's object name and must be one word; the text
                    // after it may hold spaces.
                    return Type(args[0], Rest(line, 2));
                case "key":
                    // Parsing ignores case, so "key escape" gives KeyCode.Escape.
                    EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), args[0], true));
                    EngineHost.Step();
                    return "";
                case "frames":
                    // Frames run back to back, with no real time between them.
                    EngineHost.RunFrames(int.Parse(args[0]));
                    return "";
                case "wait":
                    Wait(Number(args[0]));
                    return "";
                case "move":
                    return Move(args);
                case "mapclick":
                    return MapClick(Number(args[0]), Number(args[1]));
                case "swipe":
                    return Swipe(args);
                case "color":
                    return PickColor(args[0]);
                case "show":
                    return Show();
                case "dump":
                    return Dump(Rest(line, 1));
                case "scene":
                    int index;
                    // A numeric argument loads by build index ("scene 2"), anything else by scene
                    // name.
                    if (int.TryParse(args[0], out index))
                        EngineHost.LoadScene(index);
                    else
                        EngineHost.LoadScene(args[0]);
                    EngineHost.Step();
                    return "";
                default:
                    return "unknown command: " + command;
            }
        }

        /// <summary>
        /// Frames of 1/30 s, paced to the clock: real time passes too, so downloads the scripts
        /// started can arrive. "frames" runs frames without waiting.
        /// </summary>
        private static void Wait(float seconds)
        {
            Stopwatch clock = Stopwatch.StartNew();
            // The 0.01 absorbs float error: 1 s gives ceil(29.99) = 30 frames and 0.5 s gives 15,
            // while 0 or a negative time gives no frames.
            int frames = (int)Math.Ceiling(seconds * 30 - 0.01f);
            for (int i = 1; i <= frames; i++)
            {
                EngineHost.Step();
                // Frame i is due i/30 s after the start; at frame 3 (100 ms) with 60 ms gone it
                // sleeps 40 ms. A late frame does not sleep, and nothing catches up.
                int ahead = (int)(i * 1000 / 30f - clock.ElapsedMilliseconds);
                if (ahead > 0)
                    Thread.Sleep(ahead);
            }
        }

        /// <summary>The line after its first count words (names and texts may hold spaces).</summary>
        private static string Rest(string line, int count)
        {
            // For "type Name hello world" with count 2, "type" and then "Name" are cut, leaving
            // "hello world"; fewer words than count leaves "".
            string rest = line;
            for (int i = 0; i < count; i++)
            {
                rest = rest.TrimStart();
                int space = rest.IndexOf(' ');
                rest = space < 0 ? "" : rest.Substring(space + 1);
            }
            return rest.Trim();
        }

        private static float Number(string s)
        {
            // Invariant culture makes "1.5" parse the same whatever the machine's locale.
            return float.Parse(s, CultureInfo.InvariantCulture);
        }

        private static List<GameObject> Visible()
        {
            return EngineHost.SceneObjects(false).Where(o => o.activeInHierarchy).ToList();
        }

        private static bool IsTappable(GameObject o)
        {
            // A Button, or any component taking pointer down or up, counts as something a tap can
            // reach.
            return o.GetComponent<Button>() != null
                || o.GetComponents<Component>().Any(c => c is IPointerDownHandler || c is IPointerUpHandler);
        }

        /// <summary>
        /// The control a user would hit: by object name, else a row or button whose text shows
        /// the name. Later objects lie on top, so the last match wins.
        /// </summary>
        private static GameObject FindControl(string name)
        {
            List<GameObject> visible = Visible();
            // An exact object name wins over shown text, but only on a tappable object.
            GameObject byName = visible.LastOrDefault(o => o.name == name && IsTappable(o));
            if (byName != null)
                return byName;
            foreach (GameObject o in Enumerable.Reverse(visible))
            {
                Text text = o.GetComponent<Text>();
                // Shown text is trimmed and compared without case, so "ok" finds a label reading "
                // OK ".
                if (text == null || !string.Equals((text.text ?? "").Trim(), name, StringComparison.OrdinalIgnoreCase))
                    continue;
                // Climbs from the text to the nearest tappable object, itself included, so tapping
                // a label's words presses its button.
                for (Transform t = o.transform; t != null; t = t.parent)
                {
                    if (IsTappable(t.gameObject))
                        return t.gameObject;
                }
            }
            return null;
        }

        private string Tap(string name)
        {
            GameObject control = FindControl(name);
            if (control == null)
                return "no visible control: " + name;
            EngineHost.Tap(control);
            EngineHost.Step();
            return "";
        }

        private string Type(string name, string text)
        {
            // The named object may carry the InputField on itself or on a child; the last match is
            // used.
            InputField input = Visible().Where(o => o.name == name)
                .Select(o => o.GetComponentInChildren<InputField>()).LastOrDefault(i => i != null);
            if (input == null)
                return "no visible input: " + name;
            // "\n" types a line break, so pasted lines fit on one command line.
            input.text = text.Replace("\\n", "\n");
            return "";
        }

        private static GameObject FindObject(string name)
        {
            // Unlike the tap and type lookups, this also reaches inactive objects, preferring the
            // last active match and falling back to the last match of all.
            List<GameObject> all = EngineHost.SceneObjects(true).Where(o => o.name == name).ToList();
            return all.LastOrDefault(o => o.activeInHierarchy) ?? all.LastOrDefault();
        }

        private string Move(string[] args)
        {
            GameObject target = FindObject(args[0]);
            if (target == null)
                return "no object: " + args[0];
            // Arguments 1 to 3 are x, y and z of the new world position.
            target.transform.position = new Vector3(Number(args[1]), Number(args[2]), Number(args[3]));
            EngineHost.Step();
            return "";
        }

        /// <summary>
        /// Projects the world point through the camera the map raycasts with, puts the pointer
        /// there and presses the map.
        /// </summary>
        private string MapClick(float x, float z)
        {
            MapNavigator map = UnityEngine.Object.FindObjectOfType<MapNavigator>();
            if (map == null)
                return "no visible map";
            // The map's camera sits in a private field read by reflection; if the field is not
            // found, GetField returns null and the NullReferenceException reaches Execute as an
            // error line.
            var map3D = (MapNavigator3DObject)typeof(MapNavigator)
                .GetField("_map3DInstance", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(map);
            if (map3D == null)
                return "the map is not shown";
            // The point lies on the ground plane y = 0; the screen depth is dropped next.
            Vector3 screen = map3D.MapCamera.WorldToScreenPoint(new Vector3(x, 0, z));
            var pointer = new Vector2(screen.x, screen.y);
            EngineHost.SetPointer(pointer);
            // EngineHost.Tap would press at the map's own position, so the press is sent here.
            map.OnPointerDown(new PointerEventData { position = pointer });
            EngineHost.Step();
            return "";
        }

        private string Swipe(string[] args)
        {
            GameObject target = Visible().LastOrDefault(o => o.name == args[0]);
            if (target == null)
                return "no visible object: " + args[0];
            // The two numbers go to EngineHost.Drag as one Vector2, and no frame is stepped
            // afterwards.
            EngineHost.Drag(target, new Vector2(Number(args[1]), Number(args[2])));
            return "";
        }

        private string PickColor(string hex)
        {
            HSVPicker picker = UnityEngine.Object.FindObjectOfType<HSVPicker>();
            if (picker == null)
                return "no visible colour picker";
            // "#FF8000" parses to 0xFF8000, giving red 255, green 128, blue 0, always at full
            // alpha.
            uint rgb = Convert.ToUInt32(hex.TrimStart('#'), 16);
            picker.currentColor = new Color32((byte)(rgb >> 16), (byte)(rgb >> 8), (byte)rgb, 255);
            return "";
        }

        private string Show()
        {
            var output = new StringBuilder();
            Selnetor.UIScreenManager manager = UnityEngine.Object.FindObjectOfType<Selnetor.UIScreenManager>();
            if (manager != null)
            {
                // Lists the names of screens whose objects are active in the hierarchy.
                List<string> open = manager.Screens
                    .Where(s => s.Screen != null && s.Screen.gameObject.activeInHierarchy)
                    .Select(s => s.Name).ToList();
                output.AppendLine("screens: " + string.Join(", ", open));
            }
            // Holds Texts already shown as part of a control, so they are skipped when the walk
            // reaches them.
            var done = new HashSet<GameObject>();
            foreach (GameObject o in Visible())
            {
                if (done.Contains(o))
                    continue;
                InputField input = o.GetComponent<InputField>();
                bool button = IsTappable(o);
                Text text = o.GetComponent<Text>();
                if (input != null || button)
                {
                    // Texts inside a control belong to it and are not listed again.
                    foreach (Text inner in o.GetComponentsInChildren<Text>(true))
                        done.Add(inner.gameObject);
                }
                // An input outranks a button, and a plain text prints only when it is non-empty.
                if (input != null)
                    output.AppendLine(string.Format("input {0}: \"{1}\"", o.name, input.text));
                else if (button)
                    output.AppendLine(string.Format("button {0}: \"{1}\"", o.name, Label(o)));
                else if (text != null && !string.IsNullOrEmpty(text.text))
                    output.AppendLine(string.Format("text {0}: \"{1}\"", o.name, text.text));
            }
            foreach (string line in log)
                output.AppendLine("log: " + line);
            // Each log line is printed once; a second "show" lists only newer lines.
            log.Clear();
            return output.ToString().TrimEnd();
        }

        private static string Label(GameObject button)
        {
            // Joins every active, non-empty Text on the button and its children, so a label with
            // two parts reads as one.
            return string.Join(" ", button.GetComponentsInChildren<Text>()
                .Where(t => t.gameObject.activeInHierarchy && !string.IsNullOrEmpty(t.text)).Select(t => t.text));
        }

        private string Dump(string name)
        {
            GameObject target = FindObject(name);
            if (target == null)
                return "no object: " + name;
            var output = new StringBuilder();
            output.AppendLine(string.Format("{0}: active {1} (self {2}), position {3}", target.name,
                target.activeInHierarchy, target.activeSelf, Format(target.transform.position)));
            foreach (Component c in target.GetComponents<Component>())
            {
                output.AppendLine("[" + c.GetType().Name + "]");
                // Stops at Component, Behaviour and MonoBehaviour so engine base members are not
                // listed; DeclaredOnly lists each member at the level that declares it.
                for (Type type = c.GetType(); type != typeof(Component) && type != typeof(Behaviour)
                    && type != typeof(MonoBehaviour) && type != null; type = type.BaseType)
                {
                    foreach (MemberInfo member in type.GetMembers(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                    {
                        string value = Read(c, member);
                        if (value != null)
                            output.AppendLine(string.Format("  {0} = {1}", member.Name, value));
                    }
                }
            }
            return output.ToString().TrimEnd();
        }

        /// <summary>A field's or readable property's value as text; null for other members.</summary>
        private static string Read(Component c, MemberInfo member)
        {
            try
            {
                var field = member as FieldInfo;
                if (field != null)
                    return Format(field.GetValue(c));
                var property = member as PropertyInfo;
                if (property != null && property.CanRead && property.GetIndexParameters().Length == 0)
                    return Format(property.GetValue(c));
                return null;
            }
            catch (Exception ex)
            {
                // Reflection wraps a getter's exception in TargetInvocationException, so the inner
                // message says what failed.
                return "(" + (ex.InnerException ?? ex).Message + ")";
            }
        }

        private static string Format(object value)
        {
            // Checked before the general engine object case, so a material shows its colour and
            // not only its name.
            var material = value as Material;
            if (material != null)
                return material.name + " " + material.color;
            var unityObject = value as UnityEngine.Object;
            // A destroyed engine object is a live reference that compares equal to null, so "null"
            // is printed instead of reading its name.
            if (value is UnityEngine.Object)
                return unityObject == null ? "null" : unityObject.name;
            if (value == null)
                return "null";
            if (value is Vector3)
            {
                Vector3 v = (Vector3)value;
                return string.Format(CultureInfo.InvariantCulture, "({0:0.###}, {1:0.###}, {2:0.###})", v.x, v.y, v.z);
            }
            // Strings are enumerable too and are excluded here; only the first 10 items are shown,
            // each formatted the same way.
            if (value is IEnumerable && !(value is string))
                return "[" + string.Join(", ", ((IEnumerable)value).Cast<object>().Take(10).Select(Format)) + "]";
            string text = Convert.ToString(value, CultureInfo.InvariantCulture);
            // Text other than the type name means ToString is overridden and is used as is; a
            // delegate prints its type name.
            if (text != value.GetType().ToString() || value is Delegate)
                return text;
            // A plain data object: its public fields and properties, one level deep.
            return "{" + string.Join(", ", value.GetType().GetMembers(BindingFlags.Public | BindingFlags.Instance)
                .Where(m => m is FieldInfo || (m is PropertyInfo && ((PropertyInfo)m).GetIndexParameters().Length == 0))
                .Select(m => m.Name + "=" + Convert.ToString(m is FieldInfo ? ((FieldInfo)m).GetValue(value) : ((PropertyInfo)m).GetValue(value), CultureInfo.InvariantCulture))) + "}";
        }
    }
}
