// Part of the Host, which plays Unity's part: prints what a person sees on the screen.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Vectrosity;

public static class HostScreen
{
    // Sibling leaf items (texts, buttons) share a line up to this width.
    const int Width = 100;

    /// <summary>
    /// The header shows the active scene and game time, e.g. "== Level1 t=12.5s ==", followed by
    /// every active root and then every drawn vector line.
    /// </summary>
    public static string Render()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("== ").Append(SceneManager.GetActiveScene().name).Append(" t=").Append(Num(Time.time, "0.0")).Append("s ==\n");
        // Collects the Texts already shown as a control's label, so they are not printed a second
        // time as plain text.
        HashSet<Text> labels = new HashSet<Text>();
        foreach (GameObject root in EngineHost.RootObjects.ToList())
        {
            if (root != null && root.activeSelf)
            {
                foreach (string line in Lines(root, labels, out _))
                {
                    sb.Append(line).Append('\n');
                }
            }
        }
        foreach (VectorLine line in VectorLine.drawnLines)
        {
            sb.Append("line ").Append(line.name).Append(": ").Append(string.Join(" -> ", line.points3.Select(Point))).Append('\n');
        }
        return sb.ToString();
    }

    // The lines of an active object and its active children; leaf is true when no child shows anything.
    static List<string> Lines(GameObject go, HashSet<Text> labels, out bool leaf)
    {
        // Items runs before the children are walked, so a control's label Text is already in
        // labels when the child holding it is reached.
        List<string> own = Items(go, labels);
        List<string> lines = new List<string>();
        if (own.Count > 0)
        {
            lines.Add(string.Join(" ", own));
        }
        // Children are indented only under an object that printed something; otherwise they stay
        // at this object's level.
        string indent = own.Count > 0 ? "  " : "";
        string packed = null;
        leaf = true;
        for (int i = 0; i < go.transform.childCount; i++)
        {
            GameObject child = go.transform.GetChild(i).gameObject;
            if (!child.activeSelf)
            {
                continue;
            }
            List<string> sub = Lines(child, labels, out bool childLeaf);
            if (sub.Count == 0)
            {
                continue;
            }
            leaf = false;
            // A child with one line and no visible children of its own joins its siblings on a
            // shared line, separated by " | ".
            if (childLeaf && sub.Count == 1)
            {
                // With 95 characters packed, a 5-character item makes 95 + 3 + 5 = 103 > 100, so
                // the packed line is written and a new one starts. An item longer than Width still
                // gets a line of its own.
                if (packed != null && packed.Length + 3 + sub[0].Length > Width)
                {
                    lines.Add(indent + packed);
                    packed = null;
                }
                packed = packed == null ? sub[0] : packed + " | " + sub[0];
                continue;
            }
            // A child with more lines ends the packed run, and the run is written first so the
            // children keep their order.
            if (packed != null)
            {
                lines.Add(indent + packed);
                packed = null;
            }
            lines.AddRange(sub.Select(s => indent + s));
        }
        if (packed != null)
        {
            lines.Add(indent + packed);
        }
        return lines;
    }

    // What one object shows by itself.
    static List<string> Items(GameObject go, HashSet<Text> labels)
    {
        List<string> items = new List<string>();
        // Each component gives at most one item, and items follow component order.
        foreach (Component c in go.GetComponents<Component>())
        {
            if (c is Toggle toggle)
            {
                items.Add("[" + Label(toggle, labels) + "]" + (toggle.isOn ? " (on)" : "") + (toggle.interactable ? "" : " (disabled)"));
            }
            else if (c is Button button)
            {
                items.Add("[" + Label(button, labels) + "]" + (button.interactable ? "" : " (disabled)"));
            }
            else if (c is InputField input)
            {
                items.Add("<input: " + input.text + ">");
            }
            else if (c is Slider slider)
            {
                items.Add(go.name + ": " + Num(slider.value, "0.##"));
            }
            else if (c is Text text && text.enabled && !string.IsNullOrEmpty(text.text) && text.color.a > 0 && !labels.Contains(text))
            {
                items.Add(text.text.Replace("\r", "").Replace("\n", " "));
            }
            else if (c is UnityEngine.Video.VideoPlayer video && video.isPlaying)
            {
                items.Add("(video playing)");
            }
            else if (c is AudioSource audio && audio.isPlaying)
            {
                items.Add("(sound " + audio.clip.name + " " + Num(audio.volume, "0.##") + ")");
            }
            else if (c is ParticleSystem particles && particles.isPlaying)
            {
                items.Add(go.name + " (particles) @ " + Position(go));
            }
            else if (c is SpriteRenderer sr && sr.sprite != null && sr.color.a > 0)
            {
                items.Add(go.name + " (" + sr.sprite.name + ") @ " + Position(go));
            }
        }
        return items;
    }

    // A control's label: its child Text, else its object name. The Text is then not printed again.
    public static string Label(Component control, HashSet<Text> labels = null)
    {
        // Any child Text is marked as a label, even an empty one, so an empty label shows the
        // object name and never its own blank text.
        Text t = control.GetComponentInChildren<Text>();
        if (t != null)
        {
            labels?.Add(t);
            if (!string.IsNullOrEmpty(t.text))
            {
                return t.text;
            }
        }
        return control.gameObject.name;
    }

    static string Position(GameObject go)
    {
        return Num(go.transform.position.x, "0.##") + "," + Num(go.transform.position.y, "0.##");
    }

    static string Point(Vector3 p)
    {
        return "(" + Num(p.x, "0.##") + "," + Num(p.y, "0.##") + ")";
    }

    /// <summary>
    /// Invariant culture keeps "." as the decimal point; "0.##" gives "2" for 2.0 and "0.33" for
    /// 0.333.
    /// </summary>
    static string Num(float f, string format)
    {
        return f.ToString(format, CultureInfo.InvariantCulture);
    }
}
