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
                    return Click(Find(parts[1], true));
                case "type":
                    if (parts.Length < 2) break;
                    return Type(Find(parts[1], true), parts.Length > 2 ? parts[2] : "");
                case "send":
                    if (parts.Length < 3) break;
                    return Send(Find(parts[1], false), parts[2]);
            }
            return "commands: screen | click NAME | type NAME TEXT | send NAME METHOD | quit";
        }

        /// <summary>The active panels, each with its labels and buttons.</summary>
        public static string Screen()
        {
            var text = new StringBuilder();
            foreach (BasePanel panel in UnityEngine.Object.FindObjectsOfType(typeof(BasePanel)))
            {
                text.AppendLine("panel " + panel.name);
                foreach (var label in panel.GetComponentsInChildren<UILabel>())
                    if (!string.IsNullOrEmpty(label.text)) text.AppendLine("  label " + label.name + ": " + label.text);
                foreach (var button in panel.GetComponentsInChildren<UIButton>())
                    text.AppendLine("  button " + PathBelow(panel.transform, button.transform) + (button.isEnabled ? "" : " (disabled)"));
            }
            return text.Length == 0 ? "no panel" : text.ToString().TrimEnd();
        }

        /// <summary>The object's name, led by its parents' names up to (not including) the panel when it is nested.</summary>
        static string PathBelow(Transform panel, Transform target)
        {
            string path = target.name;
            for (var t = target.parent; t != null && t != panel; t = t.parent) path = t.name + "/" + path;
            return path;
        }

        /// <summary>An active object by name, or by the end of its path ("back/button") where names repeat.</summary>
        static GameObject Find(string name, bool clickable)
        {
            var found = EngineHost.AllObjects().Where(go => go.activeInHierarchy && ("/" + PathBelow(null, go.transform)).EndsWith("/" + name));
            if (clickable)
                return found.OrderBy(go => go.GetComponent<UIButton>() != null || go.GetComponent<UIEventListener>() != null || go.GetComponent<UIInput>() != null ? 0 : 1).FirstOrDefault();
            return found.FirstOrDefault();
        }

        static string Click(GameObject target)
        {
            if (target == null) return "not found";
            UICamera.Notify(target, "OnClick", null);
            return "clicked " + target.name;
        }

        static string Type(GameObject target, string text)
        {
            var input = target == null ? null : target.GetComponent<UIInput>();
            if (input == null) return "no input";
            input.value = text;
            return "typed into " + target.name;
        }

        static string Send(GameObject target, string method)
        {
            if (target == null) return "not found";
            target.SendMessage(method, SendMessageOptions.DontRequireReceiver);
            return "sent " + method + " to " + target.name;
        }
    }
}
