// Part of the Host, which plays Unity's part: a player's input (clicks, typing, taps, waiting), used by Program and tests.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class HostInput
{
    // Clicks the visible button or toggle whose label or object name matches, once the objects shown since the
    // last frame have started; then one frame runs.
    public static bool Click(string label)
    {
        EngineHost.RunStarts();
        Component c = Find<Component>(label, x => x is Button || x is Toggle, x => new[] { HostScreen.Label(x), x.gameObject.name });
        if (c == null)
        {
            return false;
        }
        if (c is Toggle toggle)
        {
            toggle.OnPointerClick(new PointerEventData());
        }
        else
        {
            ((Button)c).OnPointerClick(new PointerEventData());
        }
        Step();
        return true;
    }

    // Fills the first visible input field.
    public static bool Type(string text)
    {
        EngineHost.RunStarts();
        InputField field = Visible().OfType<InputField>().FirstOrDefault();
        if (field == null)
        {
            return false;
        }
        field.text = text;
        Step();
        return true;
    }

    // A mouse click on the playing field at a world point.
    public static void Tap(float x, float y)
    {
        EngineHost.Click(new Vector3(x, y, 0));
        Step();
    }

    // Sets the visible slider with that object name.
    public static bool Slide(string name, float value)
    {
        Slider slider = Find<Slider>(name, x => x is Slider, x => new[] { x.gameObject.name });
        if (slider == null)
        {
            return false;
        }
        slider.value = value;
        Step();
        return true;
    }

    // One frame; after a scene load one more, so that the scene has started when the screen shows it.
    static void Step()
    {
        if (EngineHost.Frame())
        {
            EngineHost.Frame();
        }
    }

    public static void Wait(float seconds)
    {
        EngineHost.RunFor(seconds);
    }

    public static void Load(string scene)
    {
        EngineHost.LoadScene(scene);
        Step();
    }

    public static string Look()
    {
        return HostScreen.Render();
    }

    // Components of active objects, in hierarchy order.
    public static IEnumerable<Component> Visible()
    {
        foreach (GameObject root in EngineHost.RootObjects.ToList())
        {
            if (root != null && root.activeSelf)
            {
                foreach (Component c in Walk(root))
                {
                    yield return c;
                }
            }
        }
    }

    static IEnumerable<Component> Walk(GameObject go)
    {
        foreach (Component c in go.GetComponents<Component>())
        {
            yield return c;
        }
        for (int i = 0; i < go.transform.childCount; i++)
        {
            GameObject child = go.transform.GetChild(i).gameObject;
            if (child.activeSelf)
            {
                foreach (Component c in Walk(child))
                {
                    yield return c;
                }
            }
        }
    }

    // An exact (case-insensitive) match first, then a prefix; the first in hierarchy order.
    static T Find<T>(string wanted, Func<Component, bool> kind, Func<Component, string[]> names) where T : Component
    {
        List<Component> candidates = Visible().Where(kind).ToList();
        wanted = wanted.Trim();
        Component c = candidates.FirstOrDefault(x => names(x).Any(n => string.Equals(n, wanted, StringComparison.OrdinalIgnoreCase)))
            ?? candidates.FirstOrDefault(x => names(x).Any(n => n.StartsWith(wanted, StringComparison.OrdinalIgnoreCase)));
        return (T)c;
    }
}
