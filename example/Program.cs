// Unity's part: starts OUTRACE's scene, runs the player loop and turns typed commands into taps and keys.
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using FantomLib;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Printed once at start-up and again as the answer to any word that is not a known command.
    /// </summary>
    const string Help = "commands: tap NAME, back, crash, pause, resume, wait SECONDS, screen\n";

    // what `screen` names when it is in view: panels, popups, dialogs and buttons
    const string Shown = " startPanel skinPanel skinPopup gameOverPanel bestScore newBestScore gamePlayPanel levelCompletePanel levelCompleteBestScore "
        + "secondChancePanel settingsButton soundButton soundButtonIconDisable vibrationButton vibrationButtonIconDisable socialButton facebookButton "
        + "instagramButton twetterButton rateUsButton skinButton shareButton homeButton noAdsButton newSkinPopup noAdsPopup rateUsDialog quitDialog "
        + "tapdaqLarge finishLine ";

    // a fixed frame time, for tests; 0 runs frames in real time
    public static float frameTime;
    /// <summary>
    /// Times one frame in real time. Command restarts it, so time spent waiting for typed input is
    /// not counted as frame time.
    /// </summary>
    static readonly Stopwatch clock = Stopwatch.StartNew();

    static void Main()
    {
        Scene.Load();
        Frame();
        Console.Write(Help);
        for (string line; !Engine.quit && (line = Console.ReadLine()) != null;)
        {
            Console.Write(Command(line));
        }
    }

    // Carries out one typed command, then runs a frame; returns what it prints.
    public static string Command(string line)
    {
        clock.Restart();
        // The line splits into at most two parts, the command and the rest, so a name keeps its
        // spaces. With no argument, words.Last() is the command word itself; a bare wait parses
        // "wait", and float.Parse throws a FormatException.
        string[] words = line.Trim().Split(' ', 2);
        string output = "";
        switch (words[0])
        {
            case "tap":
                output = Tap(words.Last());
                break;
            case "back":
                Engine.Press(KeyCode.Escape);
                break;
            case "crash":
                // Sends the obstacle's collider to the player's OnTriggerEnter as a collision
                // would; PlayerController ignores it when it is not driving.
                Scene.Get<GameObject>("playerController").SendMessage("OnTriggerEnter", Scene.Get<Collider>("obstacle"));
                break;
            case "pause":
            case "resume":
                Engine.Pause(words[0] == "pause");
                break;
            case "wait":
                // Runs frames until their times add up to the seconds asked, parsed again each
                // pass with a dot as the decimal point. For example, with frameTime 0.25, wait 1
                // runs four frames (0.25, 0.5, 0.75, 1.0), and the frame after the switch makes
                // five.
                for (float waited = 0; waited < float.Parse(words.Last(), CultureInfo.InvariantCulture) && !Engine.quit; waited += Frame())
                {
                }
                break;
            case "screen":
                output = Screen();
                break;
            default:
                output = Help;
                break;
        }
        Frame();
        return output;
    }

    /// <summary>
    /// With frameTime set, each frame lasts exactly that. Otherwise it sleeps 16 ms and uses the
    /// real time since the clock's last restart, so a frame is at least about 16 ms. The time is
    /// returned so wait can add it up.
    /// </summary>
    static float Frame()
    {
        float time = frameTime;
        if (time == 0)
        {
            Thread.Sleep(16);
            time = (float)clock.Elapsed.TotalSeconds;
            clock.Restart();
        }
        Engine.Frame(time);
        return time;
    }

    // A tap on a button calls the public method of that name on the scene's scripts; a tap closes an open dialog.
    static string Tap(string name)
    {
        foreach (YesNoDialogController dialog in UnityEngine.Object.FindObjectsOfType<YesNoDialogController>())
        {
            dialog.gameObject.SetActive(false);
        }
        string[] names = name == "Taptoplay" ? new[] { name, "Play" } : new[] { name };
        // GetMethod with empty types finds only a public parameterless method of exactly that
        // name. Every script in the scene that has one is called, so tap Taptoplay calls each
        // public Taptoplay() and each public Play().
        var taps = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>()
            .SelectMany(script => names.Select(n => (script, method: script.GetType().GetMethod(n, Type.EmptyTypes))))
            .Where(tap => tap.method != null).ToList();
        foreach (var tap in taps)
        {
            try
            {
                tap.method.Invoke(tap.script, null);
            }
            catch (TargetInvocationException e)
            {
                // Only the exception thrown inside the method is logged, and the remaining taps
                // still run.
                UnityEngine.Debug.LogException(e.InnerException);
            }
        }
        return taps.Count == 0 ? "no button calls " + name + "\n" : "";
    }

    static string Screen()
    {
        var visible = Engine.objects.Where(Visible).ToList();
        // Text lines drop "(Clone)", so an instantiated popScore reads as popScore. Any visible
        // object whose name ends in Fill adds its Image fill to two places, such as "levelBarFill:
        // 0.12" at the level's start.
        var lines = visible.SelectMany(go => go.GetComponents<Text>()).Where(t => t.text != "").Select(t => t.name.Replace("(Clone)", "") + ": " + t.text)
            .Concat(visible.Where(go => go.name.EndsWith("Fill")).Select(go => go.name + ": " + go.GetComponent<Image>().fillAmount.ToString("0.00", CultureInfo.InvariantCulture)));
        // The padding spaces make Contains match whole names only, so skinPanel in Shown does not
        // also list skinPanelBackground.
        return string.Join(" ", visible.Where(go => Shown.Contains(" " + go.name + " ")).Select(go => go.name)) + "\n" + string.Concat(lines.Select(l => l + "\n"));
    }

    /// <summary>
    /// Walks from the object up through its parents. The object counts as hidden when it or any
    /// parent is slid out, such as tapdaqLarge at x -120; otherwise it is visible when active in
    /// the hierarchy.
    /// </summary>
    static bool Visible(GameObject go)
    {
        for (var t = (RectTransform)go.transform; t != null; t = (RectTransform)t.parent)
        {
            if (SlidOut(t.name, t.anchoredPosition))
            {
                return false;
            }
        }
        return go.activeInHierarchy;
    }

    // where the game slides these out of view instead of hiding them
    static bool SlidOut(string name, Vector2 position) => name switch
    {
        "buttonsLayout" => position.y < 0,
        "gameOverComplete" => position.y >= 230,
        "tapdaqLarge" => position.x <= -120,
        "startPanel" => position.x < 0 || position.y < 0,
        _ => false
    };
}
