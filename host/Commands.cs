// Stand-in for the player's input: the host's commands that read the screen and click, type or send to objects by name.
using System;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Host
{
    public static class Commands
    {
        public static string Run(string line)
        {
            var parts = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return "";
            switch (parts[0])
            {
                case "screen": return Screen();
                case "click":
                    if (parts.Length < 2) break;
                    return Click(Find(line.Trim().Substring(6).Trim(), true));
                case "drag":
                    if (parts.Length < 3) break;
                    string rest = line.Trim().Substring(5).Trim();
                    int last = rest.LastIndexOf(' ');
                    return Drag(Find(rest.Substring(0, last).Trim(), false), Find(rest.Substring(last + 1), false));
                case "type":
                    if (parts.Length < 2) break;
                    return Type(Find(parts[1], true), parts.Length > 2 ? parts[2] : "");
                case "back":
                    EngineHost.Key(KeyCode.Escape);
                    return "pressed back";
                case "submit":
                    if (parts.Length < 2) break;
                    return Submit(Find(parts[1], true));
                case "slide":
                    if (parts.Length < 3) break;
                    return Slide(Find(parts[1], true), parts[2]);
                case "touch":
                    if (parts.Length < 2) break;
                    return Touch(parts[1], parts.Length > 2 ? parts[2] : "");
                case "send":
                    if (parts.Length < 3) break;
                    var message = parts[2].Split(new[] { ' ' }, 2);
                    return Send(Find(parts[1], false), message[0], message.Length > 1 ? message[1] : null);
                case "key":
                    if (parts.Length < 2) break;
                    return Key(line.Trim().Substring(4));
                case "gui":
                    if (parts.Length < 2) break;
                    EngineHost.GuiPress(line.Trim().Substring(4));
                    return "pressed " + line.Trim().Substring(4);
                case "keyboard":
                    return EngineHost.KeyboardEnter(parts.Length < 2 ? "" : line.Trim().Substring(9)) ? "entered on the keyboard" : "no keyboard open";
            }
            return "commands: screen | click NAME | type NAME TEXT | submit NAME | slide NAME VALUE | touch down NAME X Y | touch move X Y [SECONDS] | touch up | drag FROM TO | back | key KEY... | gui TEXT | keyboard TEXT | send NAME METHOD [TEXT] | quit";
        }

        /// <summary>The active panels, each with its labels and buttons.</summary>
        public static string Screen()
        {
            var text = new StringBuilder();
            foreach (BasePanel panel in UnityEngine.Object.FindObjectsOfType(typeof(BasePanel)))
            {
                if (panel.gameObject.GetComponents<UIPanel>().Any(p => p.alpha == 0f)) continue;
                text.AppendLine("panel " + panel.name);
                var inputs = InLayoutOrder<UIInput>(panel.transform);
                foreach (var label in InLayoutOrder<UILabel>(panel.transform))
                    if (!string.IsNullOrEmpty(label.text) && !inputs.Any(i => i.label == label)) text.AppendLine("  label " + label.name + ": " + label.text);
                foreach (var input in inputs)
                    text.AppendLine("  input " + PathBelow(panel.transform, input.transform) + ": " + input.value);
                foreach (var toggle in InLayoutOrder<UIToggle>(panel.transform))
                    text.AppendLine("  toggle " + PathBelow(panel.transform, toggle.transform) + ": " + (toggle.value ? "on" : "off") + (Hittable(toggle.gameObject) ? "" : " (disabled)"));
                foreach (var slider in InLayoutOrder<UISlider>(panel.transform))
                    text.AppendLine("  slider " + PathBelow(panel.transform, slider.transform) + ": " + slider.value.ToString("0.00"));
                foreach (var button in InLayoutOrder<UIButton>(panel.transform))
                    text.AppendLine("  button " + PathBelow(panel.transform, button.transform) + (button.isEnabled ? "" : " (disabled)"));
                foreach (var area in InLayoutOrder<UIEventListener>(panel.transform))
                    if (area.gameObject.GetComponents<UIButton>().Length == 0 && (area.onClick != null || area.onPress != null))
                        text.AppendLine("  area " + PathBelow(panel.transform, area.transform));
            }
            foreach (var control in EngineHost.GuiControls()) text.AppendLine(control);
            return text.Length == 0 ? "no panel" : text.ToString().TrimEnd();
        }

        /// <summary>
        /// The components on the active objects below a panel, in the order the screen shows them: a grid's children
        /// in its layout order (its sort), the others as they stand in the hierarchy.
        /// </summary>
        static System.Collections.Generic.List<T> InLayoutOrder<T>(Transform root)
        {
            var found = new System.Collections.Generic.List<T>();
            Collect(root, found);
            return found;
        }

        static void Collect<T>(Transform t, System.Collections.Generic.List<T> found)
        {
            if (t == null || !t.gameObject.activeSelf) return;
            found.AddRange(t.gameObject.GetComponents<T>());
            var grid = t.gameObject.GetComponents<UIGrid>().FirstOrDefault();
            var children = Enumerable.Range(0, t.childCount).Select(i => t.GetChild(i)).ToList();
            if (grid != null) children = grid.GetChildList().Concat(children.Where(c => !c.gameObject.activeSelf)).ToList();
            foreach (var child in children) Collect(child, found);
        }

        /// <summary>The object's name, led by its parents' names up to (not including) the panel when it is nested.</summary>
        static string PathBelow(Transform panel, Transform target)
        {
            string path = target.name;
            for (var t = target.parent; t != null && t != panel; t = t.parent) path = t.name + "/" + path;
            return path;
        }

        /// <summary>
        /// An active object by name, or by the end of its path ("back/button") where names repeat; of two alike,
        /// the one made last (on top).
        /// </summary>
        static GameObject Find(string name, bool clickable)
        {
            var found = EngineHost.AllObjects().Reverse().Where(go => go.activeInHierarchy && ("/" + PathBelow(null, go.transform)).EndsWith("/" + name));
            if (!found.Any()) found = ByLabel(name);
            if (clickable)
                return found.OrderBy(go => go.GetComponents<UIButton>().Length + go.GetComponents<UIEventListener>().Length + go.GetComponents<UIInput>().Length > 0 ? 0 : 1).FirstOrDefault();
            return found.FirstOrDefault();
        }

        /// <summary>
        /// Where no object has the name: the objects a visible label showing that text belongs to (a list entry named
        /// like its siblings, known by the player's name it shows), the nearest clickable or draggable one first.
        /// </summary>
        static System.Collections.Generic.IEnumerable<GameObject> ByLabel(string text)
        {
            foreach (var label in UnityEngine.Object.FindObjectsOfType(typeof(UILabel)).Cast<UILabel>().Reverse())
            {
                if (label.text != text || !label.gameObject.activeInHierarchy) continue;
                for (var t = label.transform; t != null; t = t.parent)
                    if (t.gameObject.GetComponents<UIButton>().Length + t.gameObject.GetComponents<UIEventListener>().Length + t.gameObject.GetComponents<UIDragDropItem>().Length > 0)
                    {
                        yield return t.gameObject;
                        break;
                    }
            }
        }

        /// <summary>What a touch can hit: an object whose collider is switched off is passed over, as by NGUI's raycast.</summary>
        static bool Hittable(GameObject target)
        {
            return target.GetComponents<Collider2D>().All(c => c.enabled) && target.GetComponents<Collider>().All(c => c.enabled);
        }

        static string Click(GameObject target)
        {
            if (target == null) return "not found";
            if (!Hittable(target)) return "not clickable: " + target.name;
            UICamera.Notify(target, "OnClick", null);
            return "clicked " + target.name;
        }

        /// <summary>
        /// A finger on the screen: "down NAME X Y" puts it down on the named object (the host's stand-in for
        /// NGUI's raycast) at screen point X Y, "move X Y" drags it there, "up" lifts it.
        /// </summary>
        static string Touch(string phase, string rest)
        {
            var args = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            var position = finger;
            float x, y, seconds;
            int at = phase == "down" ? 1 : 0;
            if (args.Length >= at + 2 && float.TryParse(args[at], out x) && float.TryParse(args[at + 1], out y)) position = new Vector2(x, y);
            glideSeconds = 0f;
            switch (phase)
            {
                case "down":
                    var target = args.Length > 0 ? Find(args[0], true) : null;
                    if (target == null) return "not found";
                    UICamera.hoveredObject = target;
                    EngineHost.Touch(0, TouchPhase.Began, finger = position);
                    return "touch down on " + target.name;
                case "move":
                    if (args.Length >= 3 && float.TryParse(args[2], out seconds) && seconds > 0f)
                    {
                        glideFrom = finger;
                        glideTo = position;
                        glideStart = Time.realtimeSinceStartup;
                        glideSeconds = seconds;
                        return "touch moving";
                    }
                    EngineHost.Touch(0, TouchPhase.Moved, finger = position);
                    return "touch moved";
                case "up":
                    EngineHost.Touch(0, TouchPhase.Ended, finger = position);
                    return "touch up";
            }
            return "touch down NAME X Y | touch move X Y [SECONDS] | touch up";
        }

        static Vector2 finger, glideFrom, glideTo;
        static float glideStart, glideSeconds;

        /// <summary>Before each frame: a drag goes on a step, a finger gliding ("touch move X Y SECONDS") moves on a step.</summary>
        public static void BeforeFrame()
        {
            // Input takes a finger's changes a frame each: the press, the move, then the release over the target.
            if (dragFrames > 0 && --dragFrames == 0) UICamera.hoveredObject = dropTarget;
            if (glideSeconds <= 0f) return;
            float t = Mathf.Clamp01((Time.realtimeSinceStartup - glideStart) / glideSeconds);
            EngineHost.Touch(0, TouchPhase.Moved, finger = Vector2.Lerp(glideFrom, glideTo, t));
            if (t >= 1f) glideSeconds = 0f;
        }

        /// <summary>Drags a slider to a value (0 to 1); NGUI reports the end of the drag.</summary>
        static string Slide(GameObject target, string value)
        {
            var slider = target == null ? null : target.GetComponents<UISlider>().FirstOrDefault();
            float v;
            if (slider == null || !float.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out v)) return "no slider";
            slider.value = v;
            if (slider.onDragFinished != null) slider.onDragFinished();
            return "slid " + target.name + " to " + slider.value.ToString("0.00");
        }

        static string Type(GameObject target, string text)
        {
            var input = target == null ? null : target.GetComponents<UIInput>().FirstOrDefault();
            if (input == null) return "no input";
            input.value = text;
            return "typed into " + target.name;
        }

        /// <summary>
        /// Drags an object onto another with a finger, a frame at a time as NGUI sees it: down on the object, moved
        /// sideways past the drag threshold, then lifted over the target (the host's stand-in for the raycast under the
        /// finger), which gets the drop.
        /// </summary>
        static string Drag(GameObject from, GameObject to)
        {
            if (from == null || to == null) return "not found";
            glideSeconds = 0f;
            UICamera.hoveredObject = from;
            EngineHost.Touch(0, TouchPhase.Began, finger = new Vector2(100f, 100f));
            EngineHost.Touch(0, TouchPhase.Moved, finger += new Vector2(100f, 0f));
            EngineHost.Touch(0, TouchPhase.Ended, finger);
            dropTarget = to;
            dragFrames = 3;
            return "dragging " + from.name + " to " + to.name;
        }

        static GameObject dropTarget;
        static int dragFrames;

        /// <summary>Ends an input's entry as the keyboard's return key does (NGUI's UIInput.Submit).</summary>
        static string Submit(GameObject target)
        {
            var input = target == null ? null : target.GetComponents<UIInput>().FirstOrDefault();
            if (input == null) return "no input";
            input.Submit();
            return "submitted " + target.name;
        }

        static string Send(GameObject target, string method, string text)
        {
            if (target == null) return "not found";
            if (text == null) target.SendMessage(method, SendMessageOptions.DontRequireReceiver);
            else target.SendMessage(method, text, SendMessageOptions.DontRequireReceiver);
            return "sent " + method + " to " + target.name;
        }

        /// <summary>Presses keys together (their KeyCode names, e.g. "LeftShift Slash"), held for one frame.</summary>
        static string Key(string names)
        {
            var keys = new System.Collections.Generic.List<KeyCode>();
            foreach (var name in names.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                KeyCode key;
                if (!Enum.TryParse(name, out key)) return "no key " + name;
                keys.Add(key);
            }
            foreach (var key in keys) EngineHost.Key(key);
            return "pressed " + names;
        }
    }
}
