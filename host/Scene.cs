/*
 * Assembles in code the object tree, inspector values and button wiring that the game's scripts
 * read, then plays the game from typed commands. The constructor must finish first: it fills the
 * panels, texts and buttons tables and runs one frame. Run turns each command into input, a field
 * change or a button action, and then advances frames: one after tap or key, several for swipe,
 * and a counted number for wait. OnScreen decides whether a panel can be tapped or listed. Show
 * reads the same objects back as text, including a top-down picture of the board.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's scene as Unity's scene file would hold it, built in code: every object the scripts
/// look up or are handed, their inspector values, and the buttons' onClick lists. Run reads the
/// commands a player types.
/// </summary>
public class Scene
{
    /// <summary>
    /// One frame is 1/60 s of game time, so "wait 1" runs Math.Round(1 / FrameTime) = 60 frames.
    /// </summary>
    public const float FrameTime = 1 / 60f;
    /// <summary>
    /// The player's masks are built from these numbers (1 &lt;&lt; 8 = 256 for ground, 1 &lt;&lt; 9
    /// = 512 for diamonds), so the cube and diamond prefabs must carry the same layers for those
    /// masks to match them.
    /// </summary>
    const int GroundLayer = 8, DiamondLayer = 9;

    public GameController gameController;
    public PlayerController player;
    public LevelManager levelManager;
    public Game game;
    public Finish finish;
    public Lose lose;
    public Revive revive;
    public Pause pause;
    public SignInPanel sign;
    public OnlineReward online;
    public Redeem redeem;
    public Rate rate;
    public TrySkin trySkin;
    public Text coinText;
    GameObject[] backgrounds;
    /// <summary>
    /// Panels keyed by the name used before the dot in "tap PANEL.BUTTON" and printed by Show; the
    /// NoCoin popup is absent because NoCoinPanel finds it afresh each time.
    /// </summary>
    Dictionary<string, GameObject> panels = new Dictionary<string, GameObject>();
    /// <summary>
    /// The Text components Show lists for a panel; a panel without an entry is listed by name only.
    /// </summary>
    Dictionary<string, Text[]> texts = new Dictionary<string, Text[]>();
    /// <summary>
    /// Maps "Panel.Button" to the action its onClick list would run; Tap only calls it while the
    /// panel named before the dot is on screen.
    /// </summary>
    Dictionary<string, Action> buttons;

    /// <summary>
    /// Builds the scene with the levels of that folder (levels/ beside the program by default) and
    /// runs its first frame.
    /// </summary>
    public Scene(string levelFolder = null)
    {
        levelFolder = levelFolder ?? Path.Combine(AppContext.BaseDirectory, "levels");

        // Prefabs sit under an inactive holder, so only their copies take part in the frames.
        GameObject prefabs = Make("Prefabs", null);
        prefabs.SetActive(false);
        // The NoCoin prefab starts at alpha 0, so OnScreen treats its copies as hidden until their
        // alpha rises above 0.
        GameObject noCoinPanel = Make("NoCoin", prefabs);
        noCoinPanel.AddComponent<NoCoin>();
        noCoinPanel.AddComponent<CanvasGroup>().alpha = 0;
        GameObject cube = Make("Cube", prefabs);
        cube.layer = GroundLayer;
        cube.AddComponent<MeshRenderer>();
        cube.AddComponent<BoxCollider>();
        GameObject diamond = Make("Diamond", prefabs);
        diamond.layer = DiamondLayer;
        diamond.AddComponent<SphereCollider>();

        // The player starts before GameController, which colours it; GameController before
        // LevelManager, whose start cube copies that colour.
        player = Add<PlayerController>("Player", null);
        player.moveSpeed = 15;
        // Swipe drags 400 pixels, well beyond this threshold of 10.
        player.swipeDetectionThreshold = 10;
        player.ground = 1 << GroundLayer;
        player.diamondMask = 1 << DiamondLayer;
        player.playerMeshRenderer = player.gameObject.AddComponent<MeshRenderer>();
        player.playerMeshRenderer.material = new Material();
        // Show marks a floor block as painted ('o') only when its colour equals this material's
        // current colour exactly, whichever of these colours that is.
        player.playerColors = new[] { new Color(1, 0.5f, 0), new Color(0.6f, 0.2f, 1), new Color(1, 0.3f, 0.6f), new Color(0, 0.8f, 0.8f) };
        player.trailRenderer = player.gameObject.AddComponent<TrailRenderer>();
        player.gameObject.AddComponent<Animator>();
        player.paintParticles = Add<ParticleSystem>("Paint Particles", player.gameObject);
        player.diamondParticles = Add<ParticleSystem>("Diamond Particles", null);
        player.skinRoot = Make("Skins", player.gameObject);
        // TrySkin activates the child whose index equals GameController.CurrentSkin, so skin 1 is
        // the second child, "Skin 1".
        Make("Skin 0", player.skinRoot);
        Make("Skin 1", player.skinRoot);

        CameraController cameraController = Add<CameraController>("Main Camera", null);

        SoundManger sound = Add<SoundManger>("SoundManger", null);
        sound.audioSource = sound.gameObject.AddComponent<AudioSource>();
        // PlaySound matches by clip name, so only these three names make a sound.
        sound.clips = new[] { "Button", "Coin", "Success" }.Select(n => new AudioClip { name = n }).ToArray();

        // Blank placeholders for the background art.
        BackgroundManager backgroundManager = Add<BackgroundManager>("Backgrounds", null);
        backgrounds = Enumerable.Range(1, 3).Select(i => Make("Background " + i, backgroundManager.gameObject)).ToArray();
        // Only Background 1 starts active; Show prints the name of the first active background.
        backgrounds[1].SetActive(false);
        backgrounds[2].SetActive(false);
        // BackgroundManager keeps these two fields private, so Set fills them by reflection.
        Set(backgroundManager, "backgrounds", backgrounds);
        Set(backgroundManager, "preGameObject", backgrounds[0]);

        GameObject canvas = Make("Canvas", null);
        // GameController and UIManager share the canvas object, which Panel also hands to every
        // panel as its canvas field.
        gameController = canvas.AddComponent<GameController>();
        UIManager uiManager = canvas.AddComponent<UIManager>();
        gameController.playerController = player;
        gameController.backgroundManager = backgroundManager;
        gameController.noCoinPanel = noCoinPanel;
        gameController.levelCompleteParticles = new[] { Add<ParticleSystem>("Confetti Left", canvas), Add<ParticleSystem>("Confetti Right", canvas) };
        coinText = Add<Text>("Coins", canvas);
        // The CoinData component sits on the coin Text's own object and is given that Text.
        coinText.gameObject.AddComponent<CoinData>().coinText = coinText;
        GameObject coinEffect = Add<CoinEffect>("CoinEffect", canvas).gameObject;
        // CoinEffect.PlayEffect plays the ParticleSystem on its own object, so the two must stay
        // on the same GameObject.
        coinEffect.AddComponent<ParticleSystem>();

        // Title is the only panel active at launch; Game, Finish, Lose and Revive start inactive.
        Title title = Panel<Title>("Title", canvas, true);
        gameController.menuLevelText = Add<Text>("Level", title.gameObject);
        gameController.soundOn = Make("Sound On", title.gameObject);
        gameController.soundOff = Make("Sound Off", title.gameObject);
        texts["Title"] = new[] { gameController.menuLevelText };

        game = Panel<Game>("Game", canvas, false);
        game.timeSlider = Add<Slider>("Time Slider", game.gameObject);
        // Any change of the slider's value calls Game.OnSliderValueChanged; the new value itself
        // is dropped.
        game.timeSlider.onValueChanged.AddListener(value => game.OnSliderValueChanged());
        game.timeText = Add<Text>("Time", game.gameObject);
        game.addCoin = Add<Text>("Add Coin", game.gameObject);
        // Show lists only texts whose object is active in the hierarchy, so Add Coin appears there
        // only after something turns it on.
        game.addCoin.gameObject.SetActive(false);
        gameController.gameLevelText = Add<Text>("Level", game.gameObject);
        texts["Game"] = new[] { gameController.gameLevelText, game.timeText, game.addCoin };

        // Rate and TrySkin are made before Finish, which is handed their GameObjects.
        rate = Popup<Rate>("Rate", canvas);
        trySkin = Popup<TrySkin>("TrySkin", canvas);
        trySkin.playerController = player;
        SkinObj preview = Add<SkinObj>("Skin Preview", trySkin.gameObject);
        preview.point = Make("Preview Point", trySkin.gameObject);
        preview.transform.localPosition = new Vector3(2, 0, 0);

        finish = Panel<Finish>("Finish", canvas, false);
        finish.totalCoin = Add<Text>("Total Coin", finish.gameObject);
        finish.totalTime = Add<Text>("Total Time", finish.gameObject);
        finish.trySkinPanel = trySkin.gameObject;
        finish.rate = rate.gameObject;
        finish.coinEffect = coinEffect;
        finish.ADBtn = Make("FreeCoin", finish.gameObject);
        gameController.endLevelText = Add<Text>("Level", finish.gameObject);
        gameController.endBGImage = Add<Image>("Background", finish.gameObject);
        texts["Finish"] = new[] { gameController.endLevelText, finish.totalCoin, finish.totalTime };

        lose = Panel<Lose>("Lose", canvas, false);
        lose.coinEffect = coinEffect;
        lose.ADBtn = Make("FreeCoin", lose.gameObject);
        lose.adJump = Make("Skip", lose.gameObject);

        revive = Panel<Revive>("Revive", canvas, false);
        revive.ADBtn = Make("Ad", revive.gameObject);

        // UIManager gets these five panels only; Pause and the popups are outside its list.
        uiManager.panels = new List<GameObject> { title.gameObject, game.gameObject, finish.gameObject, lose.gameObject, revive.gameObject };

        pause = Add<Pause>("Pause", canvas);
        pause.gameObject.AddComponent<CanvasGroup>();
        // Pause gets a CanvasGroup left at its default alpha, unlike the popups, and starts
        // inactive.
        pause.gameObject.SetActive(false);

        sign = Add<SignInPanel>("SignInPanel", canvas);
        sign.gameObject.SetActive(false);
        GameObject signObject = sign.gameObject;
        Make("CG", signObject).AddComponent<CanvasGroup>();
        Make("BG", signObject);
        Add<Button>("BtnAD", signObject);
        Add<Image>("Sign", signObject);
        // GameObjectExtensions.FindChild searches depth first, so a lookup of "Get" from the sign
        // panel finds the one under slot 1 before those of later days.
        for (int day = 1; day <= 7; day++)
        {
            GameObject slot = Make(day.ToString(), signObject);
            Make("HasGet", slot);
            Make("Get", slot);
        }
        sign.get = new Sprite { name = "get" };
        sign.alreadyGet = new Sprite { name = "alreadyGet" };
        sign.coinEffect = coinEffect;

        // Active but unseen from launch, so that its Awake starts the online timer.
        online = Add<OnlineReward>("OnlineReward", canvas);
        online.gameObject.AddComponent<CanvasGroup>().alpha = 0;
        // The online button sits on the Title panel, so it is shown and hidden with the title, not
        // with OnlineReward.
        online.openBtn = Make("Online Button", title.gameObject);
        online.timeSlider = Add<Slider>("Time Slider", online.gameObject);
        online.timeSlider.onValueChanged.AddListener(value => online.OnValueChanged());
        online.giftRoot = Make("Gifts", online.gameObject);
        for (int i = 1; i <= 4; i++)
        {
            GameObject gift = Make("Gift " + i, online.giftRoot);
            Make("Box", gift);
            Make("Ready", gift);
        }
        online.coinEffect = coinEffect;

        redeem = Popup<Redeem>("Redeem", canvas);
        // "type TEXT" writes straight into this field's text, with no frame run.
        redeem.input = Add<InputField>("Code", redeem.gameObject);

        levelManager = Add<LevelManager>("LevelManager", null);
        levelManager.playerController = player;
        levelManager.gameController = gameController;
        levelManager.cameraController = cameraController;
        levelManager.cubePrefab = cube;
        levelManager.diamondPrefab = diamond;
        levelManager.groundMaterial = new Material { color = new Color(0.9f, 0.9f, 0.9f) };
        // Every .png in the folder becomes a level, in ordinal string order: "level10.png" sorts
        // before "level2.png" because '1' comes before '2'. An empty folder gives no levels, and
        // Directory.GetFiles throws if the folder is missing.
        levelManager.levels = Directory.GetFiles(levelFolder, "*.png").OrderBy(f => f, StringComparer.Ordinal).Select(LoadLevel).ToArray();
        // These back links point at levelManager, so they can be set only once it exists.
        player.levelManager = levelManager;
        gameController.levelManager = levelManager;

        panels["Title"] = title.gameObject;
        panels["Game"] = game.gameObject;
        panels["Finish"] = finish.gameObject;
        panels["Lose"] = lose.gameObject;
        panels["Revive"] = revive.gameObject;
        panels["Pause"] = pause.gameObject;
        panels["Sign"] = signObject;
        panels["Online"] = online.gameObject;
        panels["Redeem"] = redeem.gameObject;
        panels["Rate"] = rate.gameObject;
        panels["TrySkin"] = trySkin.gameObject;

        buttons = new Dictionary<string, Action>
        {
            ["Title.Play"] = gameController.SetGame,
            ["Title.Sound"] = gameController.SoundSwitch,
            ["Title.Sign"] = sign.ShowSign,
            ["Title.Online"] = online.ShowOnlineReward,
            ["Title.Redeem"] = redeem.ShowRedeem,
            ["Game.Pause"] = pause.ShowPause,
            ["Pause.Resume"] = pause.Close,
            ["Pause.Home"] = pause.BackToMain,
            ["Pause.Restart"] = pause.Restart,
            ["Revive.Coin"] = revive.CoinAddTime,
            ["Revive.Ad"] = revive.FreeAddTime,
            ["Revive.Close"] = revive.Close,
            ["Revive.Restart"] = () =>
            {
                // These three steps run in this order on one tap, and Tap then runs a single frame
                // after all of them.
                revive.Restart();
                revive.gameObject.SetActive(false);
                gameController.SpawnNextLevel();
            },
            ["Lose.Again"] = lose.PlayAgain,
            ["Lose.Skip"] = lose.JumpLevel,
            ["Lose.FreeCoin"] = lose.FreeCoin,
            ["Finish.Next"] = () =>
            {
                // CheckTrySkin runs before NextLevel within the same tap, with no frame between
                // them.
                finish.CheckTrySkin();
                finish.NextLevel();
            },
            ["Finish.Home"] = finish.BackToMain,
            ["Finish.FreeCoin"] = finish.FreeCoin,
            ["NoCoin.Get"] = () => NoCoinPanel().GetComponent<NoCoin>().GetCoin(),
            ["NoCoin.Close"] = () => NoCoinPanel().GetComponent<NoCoin>().Close(),
            ["Sign.Get"] = () => sign.SignIn(1),
            ["Sign.Double"] = () => sign.SignIn(2),
            ["Sign.Close"] = sign.CloseSign,
            ["Online.Get"] = online.OnConfirmBtn,
            ["Online.Close"] = online.Close,
            ["Redeem.Confirm"] = redeem.ConfirmBtnClick,
            ["Redeem.Close"] = redeem.Close,
            ["Rate.Confirm"] = rate.ConfirmBtnClick,
            ["Rate.Close"] = rate.Close,
            ["TrySkin.Try"] = trySkin.TryBtnClick,
            ["TrySkin.Close"] = trySkin.Close,
        };

        // Ensures the scene has stepped once before the first command or the first Show in
        // Program.
        Engine.Frame(FrameTime);
    }

    /// <summary>
    /// One command: tap PANEL.BUTTON, swipe up|down|left|right, type TEXT, key space|escape,
    /// wait SECONDS or show.
    /// </summary>
    public void Run(string line)
    {
        // The line splits into at most two parts at the first space, so "type A B" keeps "A B" as
        // the argument; an empty or blank line gives words[0] "" and does nothing.
        string[] words = line.Trim().Split(' ', 2);
        string argument = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "tap":
                Tap(argument);
                break;
            case "swipe":
                Swipe(argument);
                break;
            case "type":
                redeem.input.text = argument;
                break;
            // Only these two keys pass the guard; "key enter" falls through to default and is
            // reported as unknown.
            case "key" when argument == "space" || argument == "escape":
                Input.PressKey(argument == "space" ? KeyCode.Space : KeyCode.Escape);
                Engine.Frame(FrameTime);
                break;
            case "wait":
                // Seconds become a frame count: "wait 0.5" gives 30 frames. Invariant culture
                // means the decimal point is always '.', and a non-number makes float.Parse throw.
                // The loop stops early once the game quits.
                for (int i = (int)Math.Round(float.Parse(argument, CultureInfo.InvariantCulture) / FrameTime); i > 0 && !Engine.quitting; i--)
                    Engine.Frame(FrameTime);
                break;
            case "show":
                Console.Write(Show());
                break;
            case "":
                break;
            default:
                Console.WriteLine("unknown command: " + line);
                break;
        }
    }

    void Tap(string button)
    {
        // The panel name is the text before the first dot: "Pause.Home" gives "Pause".
        string panelName = button.Split('.')[0];
        GameObject panel = panelName == "NoCoin" ? NoCoinPanel() : panels.GetValueOrDefault(panelName);
        // An unknown button is reported before the panel is checked, so "tap Foo.Bar" says "no
        // button" even though no panel Foo exists.
        if (!buttons.ContainsKey(button))
            Console.WriteLine("no button " + button);
        else if (!OnScreen(panel))
            Console.WriteLine(panelName + " is not on screen");
        else
        {
            // Exactly one frame follows each accepted tap, so a 0.2 s fade such as TrySkin's,
            // which needs 12 frames, is still partway through afterwards unless a wait follows.
            buttons[button]();
            Engine.Frame(FrameTime);
        }
    }

    // A press at the centre, a drag past the threshold, a release, then frames until the ball
    // stops.
    void Swipe(string direction)
    {
        // Any other word leaves drag at zero and is rejected below.
        Vector3 drag = direction == "up" ? new Vector3(0, 400, 0) : direction == "down" ? new Vector3(0, -400, 0)
            : direction == "right" ? new Vector3(400, 0, 0) : direction == "left" ? new Vector3(-400, 0, 0) : Vector3.zero;
        if (drag == Vector3.zero)
        {
            Console.WriteLine("swipe up, down, left or right");
            return;
        }
        // The press starts at screen centre and is held still for one frame, then moved 400 pixels
        // for one frame, so the drag is seen as movement between frames.
        Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
        Input.SetMouseButton(true);
        Engine.Frame(FrameTime);
        Input.mousePosition = Input.mousePosition + drag;
        Engine.Frame(FrameTime);
        // The release takes effect on the first frame of the loop below.
        Input.SetMouseButton(false);
        Vector3 last;
        int frames = 0;
        // Frames run until the ball's position is unchanged over one frame, at most 3600 frames
        // (60 s of game time); at least one frame always runs.
        do
        {
            last = player.transform.position;
            Engine.Frame(FrameTime);
        }
        while (player.transform.position != last && ++frames < 3600);
    }

    public bool OnScreen(GameObject panel)
    {
        // A null or inactive panel is off screen, and so is one whose CanvasGroup alpha is 0; a
        // popup counts as on screen as soon as a fade-in lifts alpha above 0.
        return panel != null && panel.activeInHierarchy && (panel.GetComponent<CanvasGroup>() == null || panel.GetComponent<CanvasGroup>().alpha > 0);
    }

    // The no-coin popup is a copy under the panel that asked for it.
    GameObject NoCoinPanel()
    {
        // Revive's children are searched before Lose's, and the first active NoCoin copy wins; the
        // result is null when neither holds one.
        foreach (Transform parent in new[] { revive.transform, lose.transform })
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                if (parent.GetChild(i).GetComponent<NoCoin>() != null && parent.GetChild(i).gameObject.activeInHierarchy)
                    return parent.GetChild(i).gameObject;
            }
        }
        return null;
    }

    /// <summary>
    /// The panels on screen with their texts, the coins, the level, the background and the board:
    /// # wall, . floor, o painted floor, * diamond, @ ball; up is the image's top.
    /// </summary>
    public string Show()
    {
        StringBuilder text = new StringBuilder();
        List<string> onScreen = panels.Keys.Where(name => OnScreen(panels[name])).ToList();
        // NoCoin is added last because it is not in panels.
        if (OnScreen(NoCoinPanel()))
            onScreen.Add("NoCoin");
        text.AppendLine("on screen: " + string.Join(", ", onScreen));
        foreach (string name in onScreen.Where(texts.ContainsKey))
        {
            IEnumerable<Text> shown = texts[name].Where(t => t.gameObject.activeInHierarchy);
            text.AppendLine("  " + name + ": " + string.Join(", ", shown.Select(t => t.gameObject.name + " " + t.text)));
        }
        text.AppendLine("coins: " + coinText.text);
        // LEVEL counts from 0; the printout counts from 1.
        text.AppendLine("level: " + (GameController.LEVEL + 1));
        text.AppendLine("background: " + backgrounds.First(b => b.activeSelf).name);

        // Cells are keyed by rounded x and z, so blocks are taken to sit on whole-number
        // positions; y only decides wall or floor.
        Dictionary<(int, int), char> cells = new Dictionary<(int, int), char>();
        Transform terrain = levelManager.tParent.transform;
        Color paint = player.playerMeshRenderer.material.color;
        for (int i = 0; i < terrain.childCount; i++)
        {
            Transform block = terrain.GetChild(i);
            (int, int) at = ((int)Math.Round(block.position.x), (int)Math.Round(block.position.z));
            // A diamond or a wall overwrites whatever is in its cell, while a floor block fills
            // only an empty cell. So a floor under a diamond still prints '*', and between a wall
            // and a diamond the later child wins.
            if (block.GetComponent<SphereCollider>() != null)
                cells[at] = '*';
            else if (block.position.y > 0.5f)
                cells[at] = '#';
            else if (!cells.ContainsKey(at))
                cells[at] = block.GetComponent<MeshRenderer>().material.color == paint ? 'o' : '.';
        }
        // The ball is written last, so '@' hides whatever lies under it.
        cells[((int)Math.Round(player.transform.position.x), (int)Math.Round(player.transform.position.z))] = '@';
        // Rows go from the largest z down, so larger z prints at the top; missing cells print as
        // spaces. cells always holds the ball, so Max and Min never see an empty set.
        for (int z = cells.Keys.Max(c => c.Item2); z >= cells.Keys.Min(c => c.Item2); z--)
        {
            for (int x = cells.Keys.Min(c => c.Item1); x <= cells.Keys.Max(c => c.Item1); x++)
                text.Append(cells.GetValueOrDefault((x, z), ' '));
            text.AppendLine();
        }
        return text.ToString();
    }

    static Texture2D LoadLevel(string file)
    {
        // The texture is named after the file without its extension: "level3.png" gives "level3".
        Texture2D level = new Texture2D(2, 2) { name = Path.GetFileNameWithoutExtension(file) };
        level.LoadImage(File.ReadAllBytes(file));
        return level;
    }

    static GameObject Make(string name, GameObject parent)
    {
        GameObject made = new GameObject(name);
        // Without a parent the object stays at the root.
        if (parent != null)
            made.transform.parent = parent.transform;
        return made;
    }

    static T Add<T>(string name, GameObject parent) where T : Component, new()
    {
        return Make(name, parent).AddComponent<T>();
    }

    /// <summary>
    /// canvas is set before the active state changes.
    /// </summary>
    static T Panel<T>(string name, GameObject canvas, bool active) where T : UISingleton<T>, new()
    {
        T panel = Add<T>(name, canvas);
        panel.canvas = canvas;
        panel.gameObject.SetActive(active);
        return panel;
    }

    // A popup that fades in from an unseen CanvasGroup.
    static T Popup<T>(string name, GameObject canvas) where T : Component, new()
    {
        // Alpha is set to 0 before deactivation, so a later fade-in starts from unseen.
        T popup = Add<T>(name, canvas);
        popup.gameObject.AddComponent<CanvasGroup>().alpha = 0;
        popup.gameObject.SetActive(false);
        return popup;
    }

    // As Unity's loader fills a private [SerializeField] field.
    static void Set(object target, string field, object value)
    {
        // GetField returns null for a missing or renamed private field, which makes this line
        // throw at run time rather than fail to compile.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}
