// The host's part: starts the game at Logo, runs the frame loop, turns typed lines into touches,
// clicks and keys, and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Drives the game from typed commands. The constructor resets the engine with a prefs file and a
/// seed, registers the built scenes and runs one frame of the first scene. Execute turns a line
/// into pointer, key, pause or click input, steps Engine frames, then appends Show's report. Show
/// rebuilds the numbered ball list each time it runs, and Press reads that list, so a touch or
/// swipe number refers to the balls of the latest report. Shown and Panels decide what counts as
/// visible from the canvas animator's current states and the panelStates table.
/// </summary>
public class Host
{
    /// <summary>
    /// Returned for an unknown command word and for a swipe with a missing or unknown direction;
    /// Program also prints it once at start.
    /// </summary>
    public const string Help = "wait N | tap NAME | swipe N up|down|left|right | touch N | back | background | foreground | show | quit | help";
    /// <summary>The balls of the last listing, numbered from 1.</summary>
    public List<BlockInfo> balls = new List<BlockInfo>();

    public Host(string prefsFile, int seed, string scene = "Logo")
    {
        Engine.Reset(prefsFile);
        // Seeding UnityEngine.Random means runs with the same seed and the same typed lines draw
        // the same random sequence.
        UnityEngine.Random.InitState(seed);
        Scenes.Register();
        // A null scene leaves nothing loaded and runs no frame, so the caller has to load a scene
        // before Execute reports anything useful.
        if (scene == null) return;
        SceneManager.LoadScene(scene);
        // One frame is stepped so the loaded scene has run once before the first report.
        Engine.Frame();
    }

    /// <summary>Carries out one typed line and answers with what it did and what the screen shows.</summary>
    public string Execute(string line)
    {
        // RemoveEmptyEntries makes runs of spaces harmless, so "tap  X" reads like "tap X"; a
        // blank line only reports the screen.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return Show();
        string said = "";
        switch (words[0])
        {
            // Seconds are parsed with the invariant culture, so "wait 2.5" uses a dot whatever the
            // machine's locale.
            case "wait": Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
            case "tap": said = Tap(words[1]); break;
            case "swipe": said = Swipe(words); break;
            case "touch":
                // A touch is a press on the ball with zero drag; swipe reaches the same Press with
                // a drag vector.
                said = Press(words[1], new Vector2(0, 0));
                break;
            // Back is sent as the Escape key, followed by one frame so the game reacts before the
            // report.
            case "back": Engine.PressKey(KeyCode.Escape); Engine.Frame(); break;
            case "background": Engine.ApplicationPause(true); Engine.Frame(); break;
            case "foreground": Engine.ApplicationPause(false); Engine.Frame(); break;
            case "show": break;
            case "quit": Application.Quit(); break;
            // An unknown word answers with the help text only, without a screen report.
            default: return Help + "\n";
        }
        // Once the game has quit, no screen report is appended.
        if (Application.quit) return said + "The game quit.\n";
        return said + Show();
    }

    string Tap(string name)
    {
        // Only objects that pass Shown count, so a button inside a slid-away panel, or under Game
        // while the results cover it, is reported as not shown; the first name match wins.
        GameObject target = Shown().FirstOrDefault(g => g.name == name && (g.GetComponent<Button>() != null || g.GetComponent<Toggle>() != null));
        if (target == null) return "No button or toggle " + name + " is shown.\n";
        bool done = false;
        // The click goes through Engine.Later, and done is read only after two frames; a false
        // result from Click is reported as the control being disabled.
        Engine.Later(() => done = target.GetComponent<Button>() != null ? target.GetComponent<Button>().Click() : target.GetComponent<Toggle>().Click());
        Engine.Frame();
        Engine.Frame();
        return done ? "" : name + " is disabled.\n";
    }

    string Swipe(string[] words)
    {
        var directions = new Dictionary<string, Vector2> { ["up"] = Vector2.up, ["down"] = Vector2.down, ["left"] = Vector2.left, ["right"] = Vector2.right };
        if (words.Length < 3 || !directions.ContainsKey(words[2])) return Help + "\n";
        // The drag is half the screen's dots per inch in pixels, e.g. dpi 160 moves the pointer 80
        // pixels in the chosen direction.
        return Press(words[1], directions[words[2]] * (Screen.dpi / 2));
    }

    /// <summary>Presses on ball N, moves the pointer by drag pixels, lets go, and lets a second pass.</summary>
    string Press(string number, Vector2 drag)
    {
        // N is 1-based into the list built by the last Show; a ball that now compares equal to
        // null is refused as well.
        if (!int.TryParse(number, out int n) || n < 1 || n > balls.Count || balls[n - 1] == null) return "No ball " + number + ".\n";
        Vector2 at = Camera.main.WorldToScreenPoint(balls[n - 1].transform.position);
        // Down, then a move one frame later, then two frames before release, so the move is seen
        // while the pointer is held; Run(1) lets the board settle before the report.
        Engine.PointerDown(at);
        Engine.Frame();
        Engine.PointerMove(at + drag);
        Engine.Frame();
        Engine.Frame();
        Engine.PointerUp();
        Engine.Run(1);
        return "";
    }

    public string Show()
    {
        var s = new StringBuilder();
        GameObject controller = GameObject.FindGameObjectWithTag("GameController");
        SceneControl sc = controller?.GetComponent<SceneControl>();
        // The header gives scene name, SceneControl's level type and clock (current over play
        // time) when there is one, game time and the Coin pref.
        s.Append($"== {SceneManager.GetActiveScene().name}{(sc != null ? $" ({sc.levelType}) clock {sc.currentTime:0.0}/{sc.playTime:0}" : "")}  time {Time.time:0.0}s  coins {PlayerPrefs.GetInt("Coin")}\n");
        // Only shown Text components with non-empty text are listed, each as "name: text".
        var texts = Shown().Select(g => g.GetComponent<Text>()).Where(t => t != null && t.text != "").Select(t => t.name + ": " + t.text);
        s.Append("texts: " + string.Join(" | ", texts) + "\n");
        s.Append("panels: " + string.Join(", ", Panels()) + "\n");
        // Toggles show on or off, and buttons are marked disabled when not interactable.
        s.Append("buttons: " + string.Join(", ", Shown().Where(g => g.GetComponent<Button>() != null || g.GetComponent<Toggle>() != null)
            .Select(g => g.name + (g.GetComponent<Toggle>() is Toggle t ? (t.isOn ? " (on)" : " (off)") : g.GetComponent<Button>().interactable ? "" : " (disabled)"))) + "\n");
        if (Application.openedURL != null) s.Append("opened URL: " + Application.openedURL + "\n");
        ColorControl cc = controller?.GetComponent<ColorControl>();
        // Balls sort by height rounded to whole units, top first, then left to right: y 10.2 and
        // 9.8 both round to 10, so those two are ordered by x. This list replaces the one Press
        // numbers into.
        balls = Engine.Live().Where(g => g.tag == "Block").Select(g => g.GetComponent<BlockInfo>()).Where(b => b != null)
            .OrderByDescending(b => Math.Round(b.transform.position.y)).ThenBy(b => b.transform.position.x).ToList();
        for (int i = 0; i < balls.Count; i++)
        {
            BlockInfo b = balls[i];
            s.Append($"  ball {i + 1}: {Kind(b)} {ColorName(cc, b.blockColor)} at {(Vector2)b.transform.position}{(b.beFreezed ? " frozen" : "")}\n");
        }
        Edge edge = GameObject.FindGameObjectWithTag("Edge")?.GetComponent<Edge>();
        // The border and background need both an Edge and a ColorControl, so the menu prints
        // neither.
        if (edge != null && cc != null)
        {
            var sides = new[] { ("top", Vector2.up), ("right", Vector2.right), ("bottom", Vector2.down), ("left", Vector2.left) };
            // Each side is sampled at three points: offsets -0.35, 0 and 0.35 times 50 along top
            // and bottom (-17.5, 0, 17.5) and times 75 along left and right. Repeated names
            // collapse, so a one-colour side prints one name and a split side prints them joined
            // by slashes.
            s.Append("border: " + string.Join(", ", sides.Select(side => side.Item1 + " " + string.Join("/",
                new[] { -0.35f, 0, 0.35f }.Select(f => ColorName(cc, edge.GetEdgeColor(
                    side.Item2.x == 0 ? new Vector2(f * 50, 0) : new Vector2(0, f * 75), side.Item2))).Distinct()))) + "\n");
            BackgroundColor bg = GameObject.FindGameObjectWithTag("Background").GetComponent<BackgroundColor>();
            s.Append("background: " + BackgroundName(cc, bg.spriteRenderer.color) + "\n");
        }
        return s.ToString();
    }

    /// <summary>The panels that the canvas animator slides in, by the state that shows each.</summary>
    static readonly Dictionary<string, string> panelStates = new Dictionary<string, string>
    {
        ["PauseMenu"] = "PauseMenuEnter", ["FinishMenu"] = "FinishMenuEnter", ["ContinueMenu"] = "ContinueMenuEnter",
        ["ErrorPanel"] = "ErrorEnter", ["Store"] = "EnterStore", ["InfoPanel"] = "AfterDoubleCoin", ["BuyCoinPanel"] = "SkillToCoin",
        ["ColorPanel"] = "SkillToTheme", ["LockPanel"] = "LockPanel", ["SettingPanel"] = "SettingPanel",
        ["TranslatorPanel"] = "Translator", ["QuitPanel"] = "Quit"
    };

    /// <summary>The active objects that are on screen: none inside a panel that is slid away, and none of
    /// the round's own (under "Game") while the continue offer or the results cover it.</summary>
    static IEnumerable<GameObject> Shown()
    {
        var open = Panels().ToHashSet();
        bool covered = open.Contains("ContinueMenuEnter") || open.Contains("FinishMenuEnter");
        return Engine.Live().Where(g =>
        {
            // The walk covers the object and every ancestor, so a panel nested in another needs
            // both states open: BuyCoinPanel under Store shows only while EnterStore and
            // SkillToCoin are both current.
            for (Transform t = g.transform; t != null; t = t.parent)
                if ((panelStates.TryGetValue(t.name, out string state) && !open.Contains(state)) || (covered && t.name == "Game")) return false;
            return true;
        }).ToList();
    }

    static IEnumerable<string> Panels()
    {
        Animator canvas = GameObject.Find("Canvas")?.GetComponent<Animator>();
        for (int layer = 0; canvas != null && layer < canvas.layers.Length; layer++)
        {
            // The current state is looked up among the names listed for that layer; a layer whose
            // current state isn't listed gives null and yields nothing.
            string state = canvas.layers[layer].FirstOrDefault(n => canvas.GetCurrentAnimatorStateInfo(layer).IsName(n));
            // A panel counts as closed when a speed parameter is negative, read as "Speed_" plus
            // the state or the state without "Enter" plus "Speed"; PauseMenuEnter checks
            // Speed_PauseMenuEnter and PauseMenuSpeed.
            bool closed = canvas.GetFloat("Speed_" + state) < 0 || canvas.GetFloat(state?.Replace("Enter", "") + "Speed") < 0;
            if (state != null && !closed && panelStates.ContainsValue(state)) yield return state;
        }
        Animator camera = Camera.main?.GetComponent<Animator>();
        if (camera != null && camera.GetCurrentAnimatorStateInfo(0).IsName("CameraExit")) yield return "camera away";
        // Objects named with a Lock ending, and Tutorial-ending objects holding a button, are
        // listed as panels by their own names.
        foreach (GameObject g in Engine.Live().Where(g => g.name.EndsWith("Lock") || (g.name.EndsWith("Tutorial") && g.GetComponentsInChildren<Button>().Length > 0)))
            yield return g.name;
    }

    static string Kind(BlockInfo b)
    {
        switch (b)
        {
            case BoomBlockInfo boom: return boom.colorBoom ? "colour bomb" : "bomb";
            case ArrowBlockInfo arrow:
                Vector3 up = arrow.transform.FindChild("Arrow").up;
                // The Arrow child's up vector gives the direction: y above 0.5 is up, below -0.5
                // is down, otherwise the sign of x decides. A child turned 90 degrees about z has
                // up along -x and reads left.
                return "arrow " + (up.y > 0.5f ? "up" : up.y < -0.5f ? "down" : up.x > 0 ? "right" : "left");
            case CoinBlockInfo _: return "coin";
            case TimeBlockInfo _: return "time";
            case FreezeBlockInfo _: return "freeze";
            case BlankBlockInfo _: return "blank";
            case BlackholeInfo _: return "blackhole";
            default: return "ball";
        }
    }

    static string ColorName(ColorControl cc, Color c)
    {
        if (cc == null) return "";
        var names = new[] { (cc.red, "red"), (cc.green, "green"), (cc.blue, "blue"), (cc.yellow, "yellow") };
        // A colour has to equal a palette entry exactly; white or black balls match none and read
        // "plain", and with no ColorControl the name is empty.
        return names.FirstOrDefault(n => n.Item1 == c).Item2 ?? "plain";
    }

    static string BackgroundName(ColorControl cc, Color c)
    {
        var names = new[] { (cc.bgRed, "red"), (cc.bgGreen, "green"), (cc.bgBlue, "blue"), (cc.bgYellow, "yellow"), (cc.grey, "grey") };
        // Grey is matched through cc.grey, and any other colour reads "changing".
        return names.FirstOrDefault(n => n.Item1 == c).Item2 ?? "changing";
    }
}
