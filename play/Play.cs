// The start program: plays the game's Play scene in place of Unity's player. It builds the scene
// in code (blank named objects, no art), steps the engine stand-in's frames, takes one command a
// line from standard input and prints what each command changed on screen.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Start and Command are public so the tests drive the same scene and the same command handling as
/// Main does.
/// </summary>
public static class Play
{
    // 1/32 s adds up exactly in floats, so `wait 7` reaches a 7-second timer.
    public const float Frame = 1f / 32;

    // The command words that stand for a button that the scripts turn on and off, and that button.
    static readonly Dictionary<string, string> Buttons = new Dictionary<string, string>
    {
        { "Fever", "ColaBtnImage" },
        { "ShowRewardedAd", "MovieButton" },
    };

    static void Main()
    {
        Start();
        string line;
        // Stops at the end of input, or once Application.Quit has set QuitRequested; the flag is
        // checked before the read, so no line after the quitting one is taken.
        while (Engine.QuitRequested == false && (line = Console.ReadLine()) != null)
        {
            Command(line);
        }
    }

    public static void Start()
    {
        // Registered so that loading the level named Play rebuilds the scene: Engine.Step calls
        // this after it has removed every object not kept by DontDestroyOnLoad.
        Engine.Scenes["Play"] = BuildScene;
        // Made once, before the scene and outside BuildScene: AddComponent runs Awake at once,
        // which sets Instance and keeps the object through scene loads, so a rebuild does not make
        // a second one.
        new GameObject("MainManager").AddComponent<MainManager>();
        new GameObject("GoogleManager").AddComponent<GoogleManager>();
        BuildScene();
        // Runs one frame (wait 0 rounds up to one), so every script's Start has run and its
        // changes are printed before the first typed command.
        Command("wait 0");
    }

    public static void Command(string line)
    {
        // Runs of spaces give no empty words, so "wait   7" is still two words.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        var before = Look();
        int frames = 1;
        // A bad command, such as a missing argument, an unparsable number or an unknown object
        // name, is printed by Guard and still costs one frame, because frames stays 1.
        Engine.Guard(() =>
        {
            switch (words[0])
            {
                case "wait":
                    // Seconds become whole frames, rounded up and at least one: 0.1 / (1/32) = 3.2
                    // gives 4 frames (0.125 s), 7 gives exactly 224, and 0 or a negative time
                    // gives 1.
                    frames = Math.Max(1, (int)Math.Ceiling(float.Parse(words[1]) / Frame));
                    break;
                case "key":
                    // Engine.Step clears Keys after the frame's Updates, so the key counts as held
                    // for exactly the one frame that follows.
                    Engine.Keys.Add(words[1]);
                    break;
                case "touch":
                    // Looked up first so that, once the shop object is gone, the command fails
                    // before it creates the body object.
                    var shop = Find("GiveMePoint");
                    // The body is named after the argument; its Destroy is only queued, so it
                    // lives while the message is delivered and is removed at the end of the next
                    // frame.
                    var body = new GameObject(words[1]);
                    Object.Destroy(body);
                    shop.SendMessage("OnTriggerEnter", body.AddComponent<Collider>());
                    break;
                default:
                    // NGUI sends no click from a button that is off.
                    if (Buttons.ContainsKey(words[0]) && Find(Buttons[words[0]]).GetComponent<UIButton>().isEnabled == false)
                    {
                        Console.WriteLine(Buttons[words[0]] + " is off");
                        break;
                    }
                    // Every script on the GameManager object that has a method of this name
                    // receives it, PageManager and FBScript included; a second word goes in as an
                    // int, otherwise null, and a method without a parameter gets none. No receiver
                    // at all throws, and Guard prints that.
                    Find("GameManager").SendMessage(words[0], words.Length > 1 ? int.Parse(words[1]) : null);
                    break;
            }
        });
        // Compared after the frames: a different instance means the frames loaded a new scene.
        var scene = GameManager.Instance;
        for (int i = 0; i < frames; i++)
        {
            Engine.Step(Frame);
        }
        // A scene loaded at the end of the last frame starts on the next.
        if (GameManager.Instance != scene)
        {
            Engine.Step(Frame);
        }

        var after = Look();
        // Keys that are new count as changed, since GetValueOrDefault gives null for them, so a
        // rebuilt scene's objects print in full.
        foreach (var seen in after.Where(s => before.GetValueOrDefault(s.Key) != s.Value))
        {
            Console.WriteLine("  " + seen.Key + ": " + seen.Value);
        }
        // Keys with a space are the derived entries such as "x at" or "x text"; skipping them
        // reports a vanished object once, by its bare name.
        foreach (var name in before.Keys.Where(k => k.Contains(' ') == false && after.ContainsKey(k) == false))
        {
            Console.WriteLine("  " + name + ": gone");
        }
    }

    public static GameObject Find(string name)
    {
        // Gives the first object of that name in creation order; an object removed at the end of a
        // frame is no longer listed, so asking for it throws rather than giving null.
        return Engine.Objects.FirstOrDefault(o => o.name == name) ?? throw new ArgumentException("no object named " + name);
    }

    // What a player would see of each object, by the object's name.
    static Dictionary<string, string> Look()
    {
        // Keyed by name, so when two objects share a name the later one in Engine.Objects
        // overwrites the earlier one's entries.
        var seen = new Dictionary<string, string>();
        foreach (var o in Engine.Objects)
        {
            seen[o.name] = o.activeSelf ? "shown" : "hidden";
            // Only x and y, rounded to one decimal: a move from 8 to 7.96 prints 8.0 both times
            // and so shows no change.
            seen[o.name + " at"] = string.Format("{0:0.0}, {1:0.0}", o.transform.position.x, o.transform.position.y);
            var label = o.GetComponent<UILabel>();
            if (label != null)
            {
                // A disabled label prints (off) instead of its text, so hiding a label shows even
                // when its text stays the same.
                seen[o.name + " text"] = label.enabled ? label.text : "(off)";
            }
            var button = o.GetComponent<UIButton>();
            if (button != null)
            {
                seen[o.name + " button"] = button.isEnabled ? "on" : "off";
            }
            var sprite = o.GetComponent<UISprite>();
            if (sprite != null)
            {
                seen[o.name + " fill"] = sprite.fillAmount.ToString("0.00");
            }
            var animator = o.GetComponent<Animator>();
            if (animator != null)
            {
                // Flags are joined: an enabled animator with neither flag gives an empty value,
                // and a disabled one with Death set gives "stopped Death".
                seen[o.name + " animation"] = (animator.enabled ? "" : "stopped ") + (animator.GetBool("Death") ? "Death" : "")
                    + (animator.GetBool("FeverEnding") ? "FeverEnding" : "");
            }
            var player = o.GetComponent<Player_Ctrl>();
            if (player != null)
            {
                seen[o.name + " invincible"] = player.Invincible.ToString();
            }
        }
        return seen;
    }

    static GameObject Blank(string name, bool shown = true)
    {
        var o = new GameObject(name);
        // Hidden before any component is added, so each Awake already finds the object inactive.
        o.SetActive(shown);
        return o;
    }

    static T Add<T>(string name, bool shown = true) where T : Component, new()
    {
        return Blank(name, shown).AddComponent<T>();
    }

    /// <summary>
    /// One buyable character: all its objects are named after Char plus the index (Char1.Price),
    /// its purchase key is that same prefix, and only the Player1 form starts shown.
    /// </summary>
    static GameManager.PlayerSet Character(int i, int price, int colas, int lives)
    {
        string c = "Char" + i;
        return new GameManager.PlayerSet
        {
            Root = Add<Player_Ctrl>(c).gameObject,
            Player1 = Add<Animator>(c + ".Player1").gameObject,
            Player2 = Add<Animator>(c + ".Player2", false).gameObject,
            Player3 = Add<Animator>(c + ".Player3", false).gameObject,
            PooEffet = Blank(c + ".PooEffet", false),
            PlayerOKSelectBtn = Blank(c + ".SelectBtn", false),
            Text_PooPrice = Add<UILabel>(c + ".Price"),
            PlayerPurchaseKey = c,
            PooPrice = price,
            followingColaImag = Blank(c + ".ColaImag"),
            followingAngelImag = Blank(c + ".AngelImag", false),
            ColaGetEffet = Blank(c + ".ColaGetEffet", false),
            MagnetGetEffect = Blank(c + ".MagnetGetEffect", false),
            NewLifeEffet = Blank(c + ".NewLifeEffet", false),
            InitialColaCount = colas,
            InitialLifeCount = lives,
        };
    }

    // The Play scene, with every Inspector field that the scripts use filled.
    public static void BuildScene()
    {
        // Each AddComponent runs that script's Awake at once, before the fields below are filled;
        // Start runs only in the next Engine.Step, by which time every field is set.
        var manager = new GameObject("GameManager");
        var game = manager.AddComponent<GameManager>();
        game.Sound_BGM = manager.AddComponent<AudioSource>();
        manager.AddComponent<FBScript>().myPlayer = manager;
        var pages = manager.AddComponent<PageManager>();
        pages.Char_Ok_Panel = Blank("Char_Ok_Panel", false);
        pages.OTL_Panel = Blank("OTL_Panel", false);

        game.Text_Score = Add<UILabel>("Text_Score");
        // Only the score label gets starting text; the other labels start empty.
        game.Text_Score.text = "0";
        game.Text_Best_Score = Add<UILabel>("Text_Best_Score");
        game.Text_PooScore = Add<UILabel>("Text_PooScore");
        game.Text_MyPoo = Add<UILabel>("Text_MyPoo");
        game.Text_ColaCount = Add<UILabel>("Text_ColaCount");
        game.FinalUI = Blank("FinalUI", false);
        game.Final_Score = Add<UILabel>("Final_Score");
        game.Final_Best_Score = Add<UILabel>("Final_Best_Score");
        game.Final_PooScore = Add<UILabel>("Final_PooScore");
        game.Block_Manager = Add<Block_Loop>("Block_Manager").gameObject;
        game.M_Bg1 = Add<middleBG_Move>("M_Bg1").gameObject;
        game.M_Bg2 = Add<middleBG_Move>("M_Bg2").gameObject;
        game.M_Bg3 = Add<middleBG_Move>("M_Bg3").gameObject;
        game.Sky = Add<Animator>("Sky").gameObject;
        game.BirdSpawn = Blank("BirdSpawn");
        game.MagnetItemSpawn = Blank("MagnetItemSpawn");
        game.BestEffet = Add<BestIMG>("BestEffet", false).gameObject;
        game.firecracker = Blank("firecracker", false);
        game.MainCamera = Blank("MainCamera");
        game.Ground = Blank("Ground");
        game.ColaBtnImage = Add<UIButton>("ColaBtnImage");
        game.BlueBirdSpawn = Blank("BlueBirdSpawn", false);
        game.Fever_BG = Blank("Fever_BG", false);
        game.PooGetEffet = Add<Animator>("PooGetEffet", false).gameObject;
        game.ColaGetEffet2 = Blank("ColaGetEffet2", false);
        game.Poo_GageMax = 100f;
        game.Poo_GageBar = Add<UISprite>("Poo_GageBar");
        game.MovieTimers = new[] { Add<UILabel>("MovieTimer") };
        game.MovieButtons = new[] { Add<UIButton>("MovieButton") };
        // Nine effect clips, Efx0 to Efx8, so effect index 9 has no clip.
        game.Sound_Efx = Enumerable.Range(0, 9).Select(i => new AudioClip { name = "Efx" + i }).ToArray();
        game.BGM_ingame = new AudioClip { name = "BGM_ingame" };
        game.BGM_menu = new AudioClip { name = "BGM_menu" };
        game.BGM_fever = new AudioClip { name = "BGM_fever" };
        game.BGM_GameOver = new AudioClip { name = "BGM_GameOver" };
        game.Sound_BGM.clip = game.BGM_ingame;
        // Prices 0, 20 and 500; starting colas 1, 2 and 3; lives 2, 2 and 3. Char0 is index 0,
        // which is also PlayerSetIndex's default.
        game.PlayerSets = new[] { Character(0, 0, 1, 2), Character(1, 20, 2, 2), Character(2, 500, 3, 3) };

        // The enemies start at known points to the right, so their movement can be measured from
        // there.
        Add<Enemy_Lightning>("Enemy_Lightning").transform.position = new Vector3(8, 4, 0);
        Add<Enemy_Pelican>("Enemy_Pelican").transform.position = new Vector3(10, 0, 0);

        // The shop intro starts with only closeShop and run shown among its objects.
        var shop = Add<GiveMePoint>("GiveMePoint");
        shop.openShop = Blank("openShop", false);
        shop.closeShop = Blank("closeShop");
        shop.run = Blank("run");
        shop.idle = Blank("idle", false);
        shop.startBtn = Blank("startBtn", false);
        shop.camera = Blank("camera", false);
    }
}
