// The start: Unity's player's part. It builds the StartScreen and Level scenes in code, as the
// scene files would, and plays them at 50 steps a second from typed keys.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Scenes
{
    public static void Register()
    {
        Engine.AddScene("StartScreen", BuildStartScreen);
        Engine.AddScene("Level", BuildLevel);
    }

    /// <summary>
    /// Holds the keys for that many steps of Unity's fixed time step.
    /// </summary>
    public static void Run(int steps, params KeyCode[] keys)
    {
        Engine.Hold(keys);
        for (int i = 0; i < steps; i++)
        {
            Engine.Step(0.02f);
        }
    }

    public static void Play(string scene)
    {
        Application.LoadLevel(scene);
        Run(1);
    }

    public static IEnumerable<T> Find<T>() where T : Component
    {
        return Engine.Objects.Select(o => o.GetComponent<T>()).Where(c => c != null).ToList();
    }

    /// <summary>
    /// The sprite's flag whose frame range holds the frame it shows, and that frame.
    /// </summary>
    public static string Shown(LwfSprite sprite)
    {
        if (sprite.lwf == null)
        {
            return "-";
        }
        int frame = sprite.lwf.rootMovie.currentFrame;
        return sprite.lwfFlags.First(f => f.Value[0] <= frame && frame <= f.Value[1]).Key + ":" + frame;
    }

    public static string Show()
    {
        if (Engine.Scene != "Level" || !Find<PlayerController>().Any())
        {
            return Engine.Scene;
        }
        IEnumerable<string> players = Find<PlayerController>().Select(p => string.Format("P{0} ({1:F2}, {2:F2}) {3:F0} {4}",
            p.PlayerIndex, p.transform.position.x, p.transform.position.y, p.transform.eulerAngles.z, Shown(p.GetComponent<LwfSprite>())));
        string owners = string.Concat(Find<TileController>().Select(t => t.ownedBy < 0 ? "-" : t.ownedBy.ToString()));
        return string.Join("  ", players) + "  ball " + Find<BallController>().First().GetComponent<SpriteRenderer>().color + "  tiles " + owners;
    }

    static void BuildStartScreen()
    {
        new GameObject { tag = "MainCamera" }.AddComponent<Camera>();
        new GameObject().AddComponent<StartScreenController>();
    }

    static void BuildLevel()
    {
        // The ring spans 38 by 22 units about the origin.
        Camera camera = new GameObject { tag = "MainCamera" }.AddComponent<Camera>();
        camera.orthographicSize = 11;
        camera.aspect = 16f / 9;

        GameObject levelObject = new GameObject();
        Level level = levelObject.AddComponent<Level>();
        AddSprite(levelObject, "Countdown");
        level.player = MakePlayer();
        level.tile = Engine.Prefab();
        level.tile.tag = "Tile";
        level.tile.AddComponent<TileController>();
        AddSprite(level.tile, "Tile");
        level.tile.AddComponent<BoxCollider2D>();
        level.tile.AddComponent<MeshRenderer>();

        GameObject ball = new GameObject { tag = "Ball" };
        ball.AddComponent<BallController>();
        ball.AddComponent<SpriteRenderer>();
        ball.AddComponent<Rigidbody2D>();
        ball.AddComponent<CircleCollider2D>();
        GameObject glow = new GameObject();
        glow.AddComponent<BallGlowController>();
        glow.AddComponent<SpriteRenderer>();
        glow.transform.parent = ball.transform;
    }

    static GameObject MakePlayer()
    {
        // PlayerController comes before the sprite, so that it adds the index to the image path
        // before the sprite loads.
        GameObject player = Engine.Prefab();
        PlayerController controller = player.AddComponent<PlayerController>();
        AddSprite(player, "Flyer");
        player.AddComponent<Rigidbody2D>().gravityScale = 4;
        player.AddComponent<CircleCollider2D>();
        controller.Thrust = 35;
        controller.ThrustOffsetX = 0.25f;
        controller.ThrustOffsetY = -0.5f;
        controller.leftThruster = controller.rightThruster = Engine.Prefab();
        AddSprite(controller.leftThruster, "Thruster");
        controller.trail = Engine.Prefab();
        controller.trail.AddComponent<TrailController>();
        return player;
    }

    static void AddSprite(GameObject obj, string name)
    {
        LwfSprite sprite = obj.AddComponent<LwfSprite>();
        sprite.lwfBytes = name + ".lwf";
        sprite.lwfImagePath = name + "/";
        sprite.csvFile = (TextAsset)Resources.Load(name + "Flags");
    }
}

public static class Program
{
    /// <summary>
    /// One command a line: "N KEY…" holds those keys for N steps, then prints what the scene shows.
    /// </summary>
    public static void Main()
    {
        Scenes.Register();
        Scenes.Play("StartScreen");
        Console.WriteLine(Scenes.Show());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            int steps;
            if (words.Length == 0 || !int.TryParse(words[0], out steps) || steps < 0 || !words.Skip(1).All(Enum.GetNames<KeyCode>().Contains))
            {
                Console.WriteLine("? type: steps then held keys, e.g. 60 Z X");
                continue;
            }
            Scenes.Run(steps, words.Skip(1).Select(Enum.Parse<KeyCode>).ToArray());
            Console.WriteLine(Scenes.Show());
        }
    }
}
