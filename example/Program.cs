// The start: does the engine's part for the scripts in src/. It builds the scenes and prefabs that
// the scripts look up, feeds keyboard and mouse from standard input, runs the frames and prints
// what the screen shows. The input format is in README.md.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Prints the screen after one frame with no input, then one block per standard-input line,
    /// stopping when input ends or a script has set Engine.quit through Application.Quit.
    /// </summary>
    public static void Main()
    {
        Setup();
        Console.Write(Run(""));
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            Console.Write(Run(line));
        }
    }

    // A fresh world on the first scene, with "Main" and the prefabs registered.
    public static void Setup()
    {
        // Engine.Reset empties objects, prefabs, scenes, input and network state, so each call to
        // Setup starts from nothing.
        Engine.Reset();

        GameObject player = Make("Player", 0, 0, "Player");
        player.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        player.AddComponent<Rigidbody>();
        player.AddComponent<SphereCollider>();
        player.AddComponent<SpriteRenderer>().enabled = false;
        PlayerController controller = player.AddComponent<PlayerController>();
        // Engine.Frame calls Start, FixedUpdate and Update only on enabled scripts, so this
        // controller gets none of them until some script enables it, and clones copy the flag.
        controller.enabled = false;
        controller.kirby = Art("kirby");
        controller.jiggly = Art("jiggly");
        controller.shyguy = Art("shyguy");
        controller.kitty = Art("kitty");
        player.AddComponent<PlayerSelect>();
        player.AddComponent<SpellBook>();
        // AddParts must come before AddPrefab, because AddPrefab takes the object and its children
        // out of Engine.objects by walking the transform; parts attached later would stay live in
        // the scene.
        AddParts(player);
        Engine.AddPrefab("Player", player);

        GameObject sync = Make("PlayerSync", 0, 0);
        sync.AddComponent<SpriteRenderer>();
        sync.AddComponent<PlayerSync>();
        AddParts(sync);
        Engine.AddPrefab("PlayerSync", sync);

        Skill<SphereCollider>("Bullet", 0.05f).AddComponent<scrBullet>();
        // Without a trigger and with a Rigidbody, Physics.Simulate bounces this body off what it
        // meets and sends OnCollisionEnter instead of OnTriggerEnter.
        GameObject bounce = Skill<SphereCollider>("Bounce", 0.05f, trigger: false);
        bounce.AddComponent<scrBounce>();
        bounce.AddComponent<Rigidbody>();
        // on: false leaves the collider disabled, and Physics skips disabled colliders for
        // overlaps and raycasts.
        Skill<SphereCollider>("Grenade", 0.5f, on: false).AddComponent<scrGrenade>();
        Skill<SphereCollider>("Snipe", 0.05f).AddComponent<scrSnipe>();
        Skill<CapsuleCollider>("Surprise", 0.4f, on: false).AddComponent<scrSurprise>();
        Skill<SphereCollider>("Flask", 0.5f, on: false).AddComponent<scrFlask>();
        Skill<SphereCollider>("Slash", 0.55f).AddComponent<scrSlash>();
        Skill<SphereCollider>("Whip", 0.5f).AddComponent<scrWhip>();

        // Pressing H makes the NetworkManagerHUD call StartHost, which keeps NetMan across loads,
        // loads "Main" at the end of the frame and then calls OnServerAddPlayer for the host's
        // connection.
        Engine.AddScene("Offline", () =>
        {
            GameObject net = Make("NetMan", 0, 0, "NetMan");
            scrNetworkManager manager = net.AddComponent<scrNetworkManager>();
            manager.playerPrefab = player;
            manager.onlineScene = "Main";
            net.AddComponent<NetworkManagerHUD>();
            net.AddComponent<HideNetHUD>();
            Make("IPDisplay", 0, 0).AddComponent<TextMesh>();
        });

        Engine.AddScene("Main", () =>
        {
            GameObject camera = Make("Main Camera", 0, 50, "MainCamera");
            camera.transform.position = new Vector3(0, 50, -10);
            camera.AddComponent<Camera>();
            camera.AddComponent<CameraFollow>();
            Make("SelectText", 0, 0).AddComponent<Text>().text = "CHOOSE A CLASS";
            Make("CDText", 0, 0).AddComponent<Text>();
            string[] classes = { "selectKirby", "selectJiggly", "selectShy", "selectKitty" };
            // With i from 0 to 3, the class pickers sit at x -4.5, -1.5, 1.5 and 4.5 on y 50 and
            // the team pickers at the same x on y 70; by i % 2 and integer i / 2, the start
            // positions are (-2,0), (2,0), (-2,-3) and (2,-3).
            for (int i = 0; i < 4; ++i)
            {
                Make(classes[i], 3 * i - 4.5f, 50).AddComponent<SphereCollider>().radius = 1;
                Make("selectTeam" + (i + 1), 3 * i - 4.5f, 70).AddComponent<SphereCollider>().radius = 1;
                Make("Start" + (i + 1), i % 2 * 4 - 2, i / 2 * -3).AddComponent<NetworkStartPosition>();
            }
            GameObject wall = Make("Wall", 0, 4, "Wall");
            // Raycast tests a mask against 1 << layer, so only a mask with bit 8 (value 256) sees
            // this wall.
            wall.layer = 8;
            wall.AddComponent<SphereCollider>().radius = 1;
            Make("Border", 0, -8, "Border").AddComponent<SphereCollider>().radius = 3;
        });

        Engine.LoadScene("Offline");
    }

    /// <summary>
    /// The GameObject constructor adds the object to Engine.objects, so it is live and findable as
    /// soon as it is made.
    /// </summary>
    static GameObject Make(string name, float x, float y, string tag = "Untagged")
    {
        GameObject go = new GameObject(name) { tag = tag };
        go.transform.position = new Vector3(x, y, 0);
        return go;
    }

    // A blank placeholder: the art is missing.
    static Sprite Art(string name) => new Sprite { name = name };

    /// <summary>
    /// As children, the two hidden sprites move with the body and are copied with it by
    /// Instantiate.
    /// </summary>
    static void AddParts(GameObject body)
    {
        foreach (string part in new[] { "Consume", "Splat" })
        {
            GameObject child = Make(part, 0, 0);
            SpriteRenderer look = child.AddComponent<SpriteRenderer>();
            look.sprite = Art(part.ToLower());
            look.enabled = false;
            child.transform.parent = body.transform;
        }
    }

    // A skill's prefab, tagged with its name; its script switches on a collider that starts off.
    static GameObject Skill<T>(string name, float radius, bool trigger = true, bool on = true) where T : Collider, new()
    {
        GameObject go = Make(name, 0, 0, name);
        go.AddComponent<SpriteRenderer>().sprite = Art(name.ToLower());
        T shape = go.AddComponent<T>();
        shape.radius = radius;
        shape.isTrigger = trigger;
        shape.enabled = on;
        Engine.AddPrefab(name, go);
        return go;
    }

    // One input line: runs its frames and returns what the screen then shows.
    public static string Run(string line)
    {
        List<string> tokens = line.Split(' ', StringSplitOptions.RemoveEmptyEntries).ToList();
        int frames = 1;
        if (tokens.Count > 0 && int.TryParse(tokens[0], out int count))
        {
            frames = count;
            tokens.RemoveAt(0);
        }

        HashSet<KeyCode> keys = new HashSet<KeyCode>();
        HashSet<int> clicks = new HashSet<int>();
        if (tokens.FirstOrDefault() == "join") NetworkServer.Join();
        else if (tokens.FirstOrDefault()?.StartsWith("@") == true)
        {
            NetworkServer.Deliver(int.Parse(tokens[0].Substring(1)), tokens[1], (type, i) => Read(tokens[i + 2], type));
        }
        else foreach (string token in tokens)
        {
            if (token.StartsWith("mouse")) clicks.Add(token[5] - '0');
            else if (token.Contains(',')) Input.mousePosition = (Vector2)Read(token, typeof(Vector2));
            else if (Enum.TryParse(token, out KeyCode key)) keys.Add(key);
        }

        // Held keys stay set through every frame of this line and are cleared after it.
        // Engine.Frame clears pressed keys and clicks at the end of each frame, so they reach only
        // the first frame.
        Input.held.UnionWith(keys);
        // A count of 0 runs no frame but still prints the screen; a quit skips the remaining
        // frames.
        for (int f = 0; f < frames && !Engine.quit; ++f)
        {
            if (f == 0)
            {
                Input.pressed.UnionWith(keys);
                Input.clicked.UnionWith(clicks);
            }
            Engine.Frame();
        }
        Input.held.Clear();
        return Screen();
    }

    // A number, or x,y for a Vector2.
    static object Read(string arg, Type type)
    {
        if (type != typeof(Vector2)) return Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
        float[] xy = arg.Split(',').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
        return new Vector2(xy[0], xy[1]);
    }

    // The active scene, the camera, each non-empty text and each enabled sprite.
    public static string Screen()
    {
        // Walks Engine.objects in creation order, so prefabs never show.
        StringBuilder screen = new StringBuilder();
        Camera camera = Camera.main;
        screen.AppendLine($"== {SceneManager.GetActiveScene().name}, camera {(camera == null ? "none" : camera.transform.position.ToString())}");
        foreach (GameObject go in Engine.objects)
        {
            NetworkManagerHUD hud = go.GetComponent<NetworkManagerHUD>();
            if (hud != null && hud.enabled) screen.AppendLine("hud: H hosts a game");
            string text = go.GetComponent<Text>()?.text ?? go.GetComponent<TextMesh>()?.text;
            if (!string.IsNullOrEmpty(text)) screen.AppendLine($"text {go.name}: {text}");
            SpriteRenderer look = go.GetComponent<SpriteRenderer>();
            if (look != null && look.enabled) screen.AppendLine($"sprite {go.name} {look.sprite?.name} {(Vector2)go.transform.position} {look.color}");
        }
        return screen.ToString();
    }
}
