using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts scenes as the example does and finds what a player would look at.</summary>
public static class Play
{
    public static Host Open(string scene, LevelType mode = LevelType.Arcade, params (string key, int value)[] prefs)
    {
        var host = new Host(Path.GetTempFileName(), 1, null);
        Data.levelType = mode;
        foreach (var (key, value) in prefs) PlayerPrefs.SetInt(key, value);
        SceneManager.LoadScene(scene);
        Engine.Frame();
        return host;
    }

    /// <summary>A round whose board is built and whose feature tutorials are already seen.</summary>
    public static Host Round(LevelType mode = LevelType.Arcade, params (string, int)[] prefs)
    {
        var seen = new[] { "Blank", "Freeze", "Boom", "Skill", "Arrow", "Blackhole" }.Select(t => (t + "Tutorial", 1));
        Host host = Open("Level", mode, prefs.Concat(seen).Append(("FirstEnterGame", 1)).ToArray());
        Ready(host);
        return host;
    }

    public static void Ready(Host host)
    {
        do Engine.Run(0.5f); while (Board.nextLevelLock || !Board.canCheckBlock);
        Xunit.Assert.Empty(Engine.errors);
        host.Show();
    }

    public static LoadData Data => ((GameObject)Resources.Load("Data", typeof(GameObject))).GetComponent<LoadData>();
    public static GameObject Controller => GameObject.FindGameObjectWithTag("GameController");
    public static SceneControl Scene => Controller.GetComponent<SceneControl>();
    public static InitializeBoard Board => Controller.GetComponent<InitializeBoard>();
    public static DataRecord Record => Controller.GetComponent<DataRecord>();
    public static Edge Edge => GameObject.FindGameObjectWithTag("Edge").GetComponent<Edge>();
    public static AudioPlay Audio => GameObject.FindGameObjectWithTag("Audio").GetComponent<AudioPlay>();
    public static string Text(string name) => GameObject.Find(name)?.GetComponent<Text>().text;
    public static bool Shown(string name) => GameObject.Find(name) != null;

    public static string State(int layer, string objectName = "Canvas")
    {
        Animator anim = GameObject.Find(objectName).GetComponent<Animator>();
        return anim.layers[layer].FirstOrDefault(n => anim.GetCurrentAnimatorStateInfo(layer).IsName(n));
    }

    static readonly (string name, Vector2 way)[] ways = { ("up", Vector2.up), ("down", Vector2.down), ("left", Vector2.left), ("right", Vector2.right) };

    /// <summary>The number and way of a plain ball with a clear path to a border segment of its own colour (or of another, for a miss).</summary>
    public static (int ball, string way) Shot(Host host, bool match = true, Type kind = null)
    {
        for (int i = 0; i < host.balls.Count; i++)
        {
            BlockInfo b = host.balls[i];
            if (b.GetType() != (kind ?? typeof(BlockInfo))) continue;
            foreach (var (name, way) in ways)
                if ((Edge.GetEdgeColor(b.transform.position, way) == b.blockColor) == match && Clear(host, b, way))
                    return (i + 1, name);
        }
        return (0, null);
    }

    public static bool Clear(Host host, BlockInfo b, Vector2 way) => !host.balls.Any(o => o != b &&
        (way.x == 0 ? Math.Abs(o.transform.position.x - b.transform.position.x) < 1 && (o.transform.position.y - b.transform.position.y) * way.y > 0
                    : Math.Abs(o.transform.position.y - b.transform.position.y) < 1 && (o.transform.position.x - b.transform.position.x) * way.x > 0));

    public static string Swipe(Host host, (int ball, string way) shot) => host.Execute($"swipe {shot.ball} {shot.way}");

    /// <summary>Swipes ball n by hand and tells whether the check held on some frame in the next second.</summary>
    public static bool SwipeAndWatch(Host host, int n, Vector2 way, System.Func<bool> check)
    {
        Vector2 at = Camera.main.WorldToScreenPoint(host.balls[n - 1].transform.position);
        Engine.PointerDown(at);
        Engine.Frame();
        Engine.PointerMove(at + way * 160);
        bool seen = false;
        for (int i = 0; i < 60; i++, Engine.Frame()) seen |= check();
        Engine.PointerUp();
        host.Show();
        return seen;
    }

    /// <summary>Puts a copy of one of the game's prefabs in place of ball n, as the board itself places balls.</summary>
    public static T Replace<T>(Host host, int n, GameObject prefab) where T : BlockInfo
    {
        BlockInfo old = host.balls[n - 1];
        old.DestroyBlockNoDetect();
        Scene.DecreaseScore(1);
        Engine.Frame();
        var made = UnityEngine.Object.Instantiate(prefab, old.transform.position, Quaternion.identity);
        Board.liveBlocks.Add(made);
        Engine.Frame();
        host.Show();
        return made.GetComponent<T>();
    }
}
