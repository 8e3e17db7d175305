// Part of the Host, which plays Unity's part: the start; loads a scene and turns typed commands into input.
using System;
using System.Globalization;

public static class Program
{
    /// <summary>
    /// The first argument names the start scene, Splash when absent; unlike the load command, it is
    /// not checked against Scenes.Names.
    /// </summary>
    public static int Main(string[] args)
    {
        // The game formats money with "C0" for a US player.
        CultureInfo us = new CultureInfo("en-US");
        // Set before any scene is registered or loaded, so all game code formats with it.
        CultureInfo.CurrentCulture = us;
        CultureInfo.DefaultThreadCurrentCulture = us;

        Scenes.Register();
        Console.Write(Run(() => HostInput.Load(args.Length > 0 ? args[0] : "Splash")));

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0)
            {
                continue;
            }
            int space = line.IndexOf(' ');
            // Only the command word is lowercased; rest keeps its case and inner spaces, as labels
            // and names need.
            string command = (space < 0 ? line : line.Substring(0, space)).ToLowerInvariant();
            string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
            if (command == "quit")
            {
                break;
            }
            Console.Write(Command(command, rest));
        }
        return 0;
    }

    // Runs one command; returns the screen, or a one-line message.
    static string Command(string command, string rest)
    {
        string[] words = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (command)
        {
            case "look":
                return HostInput.Look();
            case "click":
                return Run(() => HostInput.Click(rest), "no visible button or toggle \"" + rest + "\"");
            case "type":
                return Run(() => HostInput.Type(rest), "no visible input field");
            case "tap":
                if (words.Length != 2 || !TryNum(words[0], out float x) || !TryNum(words[1], out float y))
                {
                    return "usage: tap <x> <y>\n";
                }
                return Run(() => HostInput.Tap(x, y));
            case "slide":
                if (words.Length < 2 || !TryNum(words[words.Length - 1], out float value))
                {
                    return "usage: slide <name> <value>\n";
                }
                // The value is the last word and the name is everything before it: "slide Music
                // Volume 0.5" gives "Music Volume" and 0.5.
                string name = rest.Substring(0, rest.LastIndexOf(' ')).Trim();
                return Run(() => HostInput.Slide(name, value), "no visible slider \"" + name + "\"");
            case "wait":
                if (words.Length != 1 || !TryNum(words[0], out float seconds))
                {
                    return "usage: wait <seconds>\n";
                }
                return Run(() => HostInput.Wait(seconds));
            case "load":
                // Matched ignoring case; the registered spelling is what gets loaded.
                string scene = Array.Find(Scenes.Names, n => n.Equals(rest, StringComparison.OrdinalIgnoreCase));
                if (scene == null)
                {
                    return "no scene \"" + rest + "\" (" + string.Join(", ", Scenes.Names) + ")\n";
                }
                return Run(() => HostInput.Load(scene));
            default:
                return "unknown command \"" + command + "\" (look, click, type, tap, slide, wait, load, quit)\n";
        }
    }

    static string Run(Action action)
    {
        return Run(() => { action(); return true; }, null);
    }

    // The screen after the action, a message when it found nothing, or the error it threw.
    static string Run(Func<bool> action, string notFound)
    {
        // An exception is written in full to standard error and as one line to the output, so the
        // command loop goes on.
        try
        {
            return action() ? HostInput.Look() : notFound + "\n";
        }
        catch (Exception e)
        {
            Console.Error.WriteLine(e);
            return "error: " + e.GetType().Name + ": " + e.Message + "\n";
        }
    }

    static bool TryNum(string s, out float f)
    {
        // Invariant culture, so "." is always the decimal point; exponent forms such as "1e2" are
        // accepted too.
        return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f);
    }
}
