// The host's commands: frames, keys, buttons, typed text and device settings, as the Unity player
// hands them to the game, and what the screen shows.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Commands
{
    /// <summary>
    /// Reflection flags for Member: public and non-public, instance and static, with
    /// FlattenHierarchy so public and protected static members of base classes are found too.
    /// </summary>
    const BindingFlags Members = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
    /// <summary>
    /// Object and message pairs that Frame sends before every frame until they are released.
    /// </summary>
    static readonly List<KeyValuePair<GameObject, string>> held = new List<KeyValuePair<GameObject, string>>();
    static bool driving;

    // Empties the world, registers the scenes and loads the first one, as the player starts.
    public static void Start()
    {
        EngineHost.Reset();
        held.Clear();
        driving = false;
        Scenes.Register();
        SceneManager.LoadScene("logo");
    }

    /// <summary>
    /// Runs one command line and returns what to print, empty for most commands; no word count is
    /// checked, so a missing word or an unparsable number or enum name throws out of here.
    /// </summary>
    public static string Run(string line)
    {
        List<string> words = new List<string>();
        // Words are quoted runs or runs of non-spaces, with the quotes trimmed: set lap_max
        // UILabel.text "3 laps" gives set, lap_max, UILabel.text and 3 laps.
        foreach (Match m in Regex.Matches(line, "\"[^\"]*\"|\\S+")) words.Add(m.Value.Trim('"'));
        string[] a = words.ToArray();
        if (a.Length == 0 || a[0].StartsWith("#")) return "";
        // Words from the fourth on, joined by single spaces, as the value for set, click and
        // mouse.
        string rest = a.Length > 3 ? string.Join(" ", a, 3, a.Length - 3) : "";
        switch (a[0])
        {
            case "wait":
                // Sixty frames a simulated second: wait 1.5 runs 90 frames, and wait 0 runs none.
                for (int i = 0; i < Mathf.RoundToInt(Number(a[1]) * 60); i++) Frame();
                return "";
            case "press":
                EngineHost.keysDown.Add(Enum.Parse<KeyCode>(a[1]));
                Frame();
                return "";
            case "hold":
                // A numeric third word sets the input axis named by the second, as in hold
                // Horizontal -0.5; any other word makes the named object get that message before
                // every frame.
                if (float.TryParse(a[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float v)) EngineHost.axes[a[1]] = v;
                else held.Add(new KeyValuePair<GameObject, string>(Find(a[1]), a[2]));
                return "";
            case "release":
                held.RemoveAll(h => h.Key.name == a[1] && h.Value == a[2]);
                return "";
            case "click":
                // Words from the fourth on go as one argument typed by Parse; without them the
                // message gets null.
                Find(a[1]).SendMessage(a[2], a.Length > 3 ? Parse(rest) : null);
                return "";
            case "open":
            case "close":
                Find(a[1]).SetActive(a[0] == "open");
                return "";
            case "set":
            case "get":
                return Member(Find(a[1]), a[2], a[0] == "set", rest);
            case "mouse":
                EngineHost.mousePosition = new Vector3(Number(a[1]), Number(a[2]), 0);
                UICamera.hoveredObject = a.Length > 3 ? Find(a[3]) : null;
                return "";
            case "device":
                // Any first word other than platform and network sets the tilt along x, as in
                // device tilt 0.4; a network value other than on means unreachable.
                if (a[1] == "platform") Application.platform = Enum.Parse<RuntimePlatform>(a[2]);
                else if (a[1] == "network") Application.internetReachability = a[2] == "on" ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
                else EngineHost.acceleration = new Vector3(Number(a[2]), 0, 0);
                return "";
            case "drive":
                driving = a[1] == "on";
                EngineHost.axes["Horizontal"] = EngineHost.axes["Vertical"] = 0;
                return "";
            case "show":
                return Show();
            default:
                return "unknown command: " + line;
        }
    }

    static void Frame()
    {
        // Held messages go first, from a copy of the list and skipping destroyed objects, then
        // Drive sets the axes, so the engine frame that follows sees both.
        foreach (KeyValuePair<GameObject, string> h in held.ToArray())
            if (h.Key) h.Key.SendMessage(h.Value);
        if (driving) Drive();
        EngineHost.Frame();
    }

    // Steers and accelerates the player's truck towards its next waypoint, as a player would.
    static void Drive()
    {
        GameObject player = GameObject.FindWithTag("Player");
        if (!player) return;
        truckClass truck = player.GetComponent<Vehicle>().truckClassReference;
        Vector3 to = Singleton<game_manager_script>.Instance.waypoints[truck.curvePoint].position - player.transform.position;
        // Atan2(x, z) is the waypoint's heading measured from +z towards +x, as the y euler angle
        // is; DeltaAngle gives the signed difference between -180 and 180.
        float turn = Mathf.DeltaAngle(player.transform.eulerAngles.y, Mathf.Atan2(to.x, to.z) * Mathf.Rad2Deg);
        // Full steer from 30 degrees off: 15 gives 0.5 and -45 gives -1; beyond 60 degrees off the
        // throttle drops to 0.3.
        EngineHost.axes["Horizontal"] = Mathf.Clamp(turn / 30, -1, 1);
        EngineHost.axes["Vertical"] = Mathf.Abs(turn) > 60 ? 0.3f : 1;
    }

    // Finds an object by name among all live objects, hidden ones too.
    static GameObject Find(string name)
    {
        // Where names repeat, the first object in EngineHost.GameObjects wins.
        foreach (GameObject g in EngineHost.GameObjects) if (g.name == name) return g;
        throw new ArgumentException("no object " + name);
    }

    static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    static object Parse(string s)
    {
        // Tried in this order, so true stays bool, 3 becomes int rather than float, 2.5 becomes
        // float and anything else stays the string.
        if (bool.TryParse(s, out bool b)) return b;
        if (int.TryParse(s, out int i)) return i;
        if (float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) return f;
        return s;
    }

    // COMPONENT.MEMBER[.MEMBER...]: a field or property, or an index into a list.
    static string Member(GameObject g, string path, bool set, string value)
    {
        string[] parts = path.Split('.');
        // The first part is a component's short type name, or GameObject for the object itself;
        // with several components of that type the last one found is used.
        object target = parts[0] == "GameObject" ? g : null;
        foreach (Component c in g.GetComponents<Component>()) if (c.GetType().Name == parts[0]) target = c;
        if (target == null) throw new ArgumentException(g.name + " has no " + parts[0]);
        for (int i = 1; i < parts.Length; i++)
        {
            // A numeric part indexes a list or array, as in
            // GUI_fin_functions_script.msgTab.4.text; otherwise a field is looked up before a
            // property.
            if (target is IList list && int.TryParse(parts[i], out int index)) { target = list[index]; continue; }
            FieldInfo f = target.GetType().GetField(parts[i], Members);
            PropertyInfo p = f == null ? target.GetType().GetProperty(parts[i], Members) : null;
            Type type = f != null ? f.FieldType : p.PropertyType;
            // Only the last part is set, the text converted to the member's type in the invariant
            // culture, so 3 set on an int field stores the int 3.
            if (set && i == parts.Length - 1)
            {
                object v = type == typeof(string) ? value : Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
                if (f != null) f.SetValue(target, v);
                else p.SetValue(target, v);
                return "";
            }
            target = f != null ? f.GetValue(target) : p.GetValue(target);
        }
        return path + " = " + Format(target);
    }

    static string Format(object value)
    {
        // Strings print whole rather than as characters; other collections print item by item,
        // recursively, as [a, b].
        if (value is IEnumerable items && !(value is string))
        {
            List<string> shown = new List<string>();
            foreach (object item in items) shown.Add(Format(item));
            return "[" + string.Join(", ", shown) + "]";
        }
        return value is truckClass t ? t.Name + " total " + t.totalTime + " best " + t.bestLap + " points " + t.totalPoints : Convert.ToString(value, CultureInfo.InvariantCulture);
    }

    static string Show()
    {
        // The first line lists the loaded scenes and the root objects EngineHost.IsKept reports;
        // then come active labels, gauge clip positions to three decimals, drawn textures, the
        // cursor and the time scale.
        StringBuilder s = new StringBuilder("scenes: " + string.Join(", ", EngineHost.loadedScenes) + " (kept:");
        foreach (GameObject g in EngineHost.GameObjects)
            if (EngineHost.IsKept(g) && g.transform.parent == null) s.Append(" " + g.name);
        s.AppendLine(")");
        foreach (GameObject g in EngineHost.GameObjects)
        {
            UILabel label = g.GetComponent<UILabel>();
            if (label && g.activeInHierarchy) s.AppendLine("label " + g.name + ": " + label.text);
            PackedSprite gauge = g.GetComponent<PackedSprite>();
            if (gauge && g.activeInHierarchy) s.AppendLine("gauge: " + gauge.GetAnim("AnimationSpeed").clipPosition.ToString("F3", CultureInfo.InvariantCulture));
        }
        foreach (KeyValuePair<Rect, Texture> d in EngineHost.drawn) s.AppendLine("drawn: " + d.Value.name + " " + d.Key);
        s.AppendLine("Cursor.visible: " + Cursor.visible);
        s.Append("Time.timeScale: " + Time.timeScale);
        return s.ToString();
    }
}
