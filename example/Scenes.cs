// The host's part: builds the Logo, Menu, Level and Tutorial scenes in code, with the objects,
// tags, inspector values, prefabs, animator layers and button wiring their scene files would hold.
// Sprites and clips are blank placeholders.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// Builds each scene's object tree in code. Register gives Engine one builder per scene name, which
/// LoadScene then uses. Small helpers make named, tagged objects and attach components configured
/// inline, while Prefab and Effect register templates through Engine.Prefab. The builders wire
/// SceneControl, MenuControl, InitializeBoard, ColorControl and the UI buttons to each other's
/// methods, using the object names, tags and animator state names that Host searches for. The
/// shared colour constants feed both ColorControl and the ball prefabs, so an exact colour match
/// names a ball's colour.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Used in world units as the ball sprite's width and height; colliders take half, a radius of
    /// 3.
    /// </summary>
    public const float BallSize = 6f;
    public static readonly Color Red = new Color(0.91f, 0.30f, 0.24f), Green = new Color(0.18f, 0.80f, 0.44f),
        Blue = new Color(0.20f, 0.60f, 0.86f), Yellow = new Color(0.95f, 0.77f, 0.06f);
    /// <summary>
    /// These two arrays are index-aligned, and Balls and Palette rely on that order: index 0 is
    /// red, 1 green, 2 blue, 3 yellow.
    /// </summary>
    static readonly Color[] palette = { Red, Green, Blue, Yellow };
    static readonly string[] colorNames = { "Red", "Green", "Blue", "Yellow" };

    /// <summary>
    /// These names must match what is passed to SceneManager.LoadScene; Host's constructor loads
    /// "Logo" by default.
    /// </summary>
    public static void Register()
    {
        Engine.AddScene("Logo", Logo);
        Engine.AddScene("Menu", Menu);
        Engine.AddScene("Level", Level);
        Engine.AddScene("Tutorial", Tutorial);
    }

    /// <summary>
    /// The tag defaults to "Untagged", and parenting goes through the transform after the object
    /// exists.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, string tag = "Untagged")
    {
        var g = new GameObject(name) { tag = tag };
        if (parent != null) g.transform.parent = parent.transform;
        return g;
    }

    /// <summary>
    /// The optional callback configures the new component before it is returned, which lets
    /// builders set fields in one expression.
    /// </summary>
    static T Add<T>(GameObject g, Action<T> set = null) where T : Component, new()
    {
        T c = g.AddComponent<T>();
        set?.Invoke(c);
        return c;
    }

    static Text Label(string name, GameObject parent, string text = "") => Add<Text>(Make(name, parent), t => t.text = text);

    static Button Button(string name, GameObject parent, Action onClick)
    {
        Button b = Add<Button>(Make(name, parent));
        b.onClick.AddListener(onClick);
        return b;
    }

    /// <summary>
    /// The toggle's new value is dropped; the handler is called with no argument on every change.
    /// </summary>
    static Toggle Toggle(string name, GameObject parent, Action onChange)
    {
        Toggle t = Add<Toggle>(Make(name, parent));
        t.onValueChanged.AddListener(on => onChange());
        return t;
    }

    /// <summary>
    /// Differs from Make only in setting the active state, used for objects that start hidden.
    /// </summary>
    static GameObject Panel(string name, GameObject parent, bool active = true)
    {
        GameObject g = Make(name, parent);
        g.SetActive(active);
        return g;
    }

    static Sprite Sprite(string name) => new Sprite { name = name };
    /// <summary>
    /// Clips default to one second long.
    /// </summary>
    static AudioClip Clip(string name, float length = 1) => new AudioClip { name = name, length = length };

    /// <summary>
    /// Orthographic size is half the view height, so 44.5 shows 89 units vertically, the height of
    /// the background sprite. The animator gets a single layer holding the given state names, empty
    /// when none are passed.
    /// </summary>
    static Camera MainCamera(params string[] states)
    {
        GameObject g = Make("Main Camera", null, "MainCamera");
        g.transform.position = new Vector3(0, 0, -10);
        Camera camera = Add<Camera>(g, c => c.orthographicSize = 44.5f);
        Add<Animator>(g, a => a.layers = new[] { states });
        return camera;
    }

    /// <summary>
    /// Each string array becomes one animator layer. The object is named Canvas because Host finds
    /// it by that name and reports one current state per layer.
    /// </summary>
    static Animator Canvas(params string[][] layers)
    {
        GameObject g = Make("Canvas");
        Add<CanvasScaler>(g);
        Add<CameraSize>(g);
        return Add<Animator>(g, a => a.layers = layers);
    }

    static AudioSource Source(string name, GameObject parent, float length = 1) =>
        Add<AudioSource>(Make(name, parent), s => s.clip = Clip(name, length));

    /// <summary>
    /// The menu theme loops on the source; the three 90-second mode themes are handed to BGM
    /// separately.
    /// </summary>
    static BGM Music()
    {
        GameObject g = Make("BGM", null, "BGM");
        return Add<BGM>(g, b =>
        {
            b.audioSource = Add<AudioSource>(g, s => { s.loop = true; s.clip = Clip("Menu Theme", 90); });
            b.arcade = Clip("Arcade Theme", 90);
            b.strategy = Clip("Strategy Theme", 90);
            b.time = Clip("Time Theme", 90);
        });
    }

    /// <summary>
    /// Menu and Tutorial pass null, so only the Level scene's AudioPlay gets a SceneControl.
    /// </summary>
    static AudioPlay Sounds(SceneControl sceneControl)
    {
        GameObject g = Make("Audio", null, "Audio");
        return Add<AudioPlay>(g, a =>
        {
            a.button = Source("Button", g, 0.2f); a.comboUp = Source("ComboUp", g, 0.5f); a.boom = Source("Boom", g);
            a.freeze = Source("Freeze", g); a.gameOver = Source("GameOver", g, 2); a.allClear = Source("AllClear", g);
            a.skill = Source("Skill", g); a.next = Source("Next", g); a.edge = Source("Edge", g); a.score = Source("Score", g, 0.1f);
            a.coin = Source("Coin", g, 0.3f); a.clock = Source("Clock", g, 0.5f); a.newRecord = Source("NewRecord", g);
            a.blackhole = Source("Blackhole", g);
            a.combo = Enumerable.Range(1, 5).Select(i => Clip("Combo " + i, 0.5f)).ToArray();
            a.sceneControl = sceneControl;
        });
    }

    static void Logo()
    {
        MainCamera();
        Add<Logo>(Make("Logo"), l => l.delayTime = 2.5f);
    }

    static void Menu()
    {
        MainCamera();
        // Only the last of the five layers holds states Host reports (lock, settings, translator,
        // quit); the first holds the three mode starts and the middle three are empty.
        Animator canvasAnim = Canvas(
            new[] { "LevelArcadeStart", "LevelStrategyStart", "LevelTimeStart" }, new string[0], new string[0], new string[0],
            new[] { "LockPanel", "SettingPanel", "Translator", "Quit" });
        GameObject canvas = canvasAnim.gameObject;
        Music();
        AudioPlay audioPlay = Sounds(null);
        GameObject controller = Make("MenuController", null, "GameController");
        Add<TextControl>(controller);
        MenuControl menu = Add<MenuControl>(controller);
        menu.audioPlay = audioPlay;
        Button("ArcadeButton", canvas, menu.LevelArcadeStart);
        Button("StrategyButton", canvas, menu.LevelStrategyStart);
        Button("TimeButton", canvas, menu.LevelTimeStart);
        // Named with a Lock ending, so Host lists each as a panel while it is live.
        menu.strategyLock = Make("StrategyLock", canvas);
        menu.timeLock = Make("TimeLock", canvas);
        GameObject lockPanel = Make("LockPanel", canvas);
        menu.lockPanelTitle = Label("LockPanelTitle", lockPanel);
        menu.lockPanelText = Label("LockPanelText", lockPanel);
        Button("LockPanelClose", lockPanel, menu.LockPanelReturn);
        Button("SettingButton", canvas, menu.SettingPanel);
        GameObject settings = Make("SettingPanel", canvas);
        Button("SettingClose", settings, menu.SettingPanelReturn);
        menu.musicToggle = Toggle("MusicToggle", settings, menu.MusicSwitch);
        menu.soundToggle = Toggle("SoundToggle", settings, audioPlay.Switch);
        Button("LockAllButton", settings, menu.LockAllLevel);
        Button("TutorialButton", settings, menu.ReplayTutorial);
        Button("TranslatorButton", settings, menu.Translator);
        // The translator panel closes through SettingPanelReturn.
        Button("TranslatorClose", Make("TranslatorPanel", canvas), menu.SettingPanelReturn);
        // Speed_Quit is set to 1 before the trigger because Host treats a negative speed parameter
        // as a closed panel.
        Button("QuitButton", canvas, () => { canvasAnim.SetFloat("Speed_Quit", 1); canvasAnim.SetTrigger("Quit"); });
        GameObject quit = Make("QuitPanel", canvas);
        Button("QuitYes", quit, menu.Quit);
        Button("QuitNo", quit, menu.QuitReturn);
        // The two link buttons pass fixed address strings to MenuControl.OpenURL.
        Button("RateLink", canvas, () => menu.OpenURL("https://example.com/YOUR_STORE_PAGE"));
        Button("TranslatorLink", canvas, () => menu.OpenURL("https://example.com/YOUR_TRANSLATOR_PAGE"));
        GameObject social = Make("SocialPanel", canvas);
        // Both platform panels start inactive.
        menu.androidCn = Panel("androidCn", social, false); menu.androidEn = Panel("androidEn", social, false);
        menu.leaderboardImage = Add<Image>(Make("LeaderboardImage", social));
        menu.achivementImage = Add<Image>(Make("AchievementImage", social));
        menu.playGameIcons = new[] { Sprite("Achievements"), Sprite("Achievements Grey"), Sprite("Leaderboard") };
    }

    /// <summary>The ball prefabs, effects and border lines that ColorControl recolours, in both game scenes.</summary>
    static ColorControl Palette(GameObject controller, BackgroundColor bgColor, GameObject edge)
    {
        return Add<ColorControl>(controller, cc =>
        {
            cc.red = Red; cc.green = Green; cc.blue = Blue; cc.yellow = Yellow;
            cc.bgRed = new Color(0.55f, 0.18f, 0.15f); cc.bgGreen = new Color(0.11f, 0.48f, 0.27f);
            cc.bgBlue = new Color(0.12f, 0.36f, 0.52f); cc.bgYellow = new Color(0.57f, 0.46f, 0.04f);
            // bgGrey and grey share one value, which is what lets Host's BackgroundName report
            // grey.
            cc.bgGrey = cc.grey = new Color(0.5f, 0.5f, 0.5f); cc.newRecord = new Color(1f, 0.84f, 0f);
            cc.bgColor = bgColor;
            // One LineRenderer per colour is made under the Edge object in colorNames order, so
            // lines[0] is the red line.
            var lines = colorNames.Select(n => Add<LineRenderer>(Make("Line" + n, edge))).ToArray();
            cc.lineRed = lines[0]; cc.lineGreen = lines[1]; cc.lineBlue = lines[2]; cc.lineYellow = lines[3];
        });
    }

    /// <summary>
    /// The Block tag is how Host finds balls. The Input child carries BlockInput and a second
    /// collider of the same radius, and Engine.Prefab registers the finished object as a template.
    /// </summary>
    static GameObject Prefab(string name, Color color)
    {
        GameObject g = Make(name, null, "Block");
        Add<SpriteRenderer>(g, r => { r.color = color; r.size = new Vector2(BallSize, BallSize); });
        Add<Animator>(g);
        Add<CircleCollider2D>(g, c => c.radius = BallSize / 2);
        Add<SpriteRenderer>(Make("Circle", g), r => r.color = color);
        GameObject input = Make("Input", g);
        Add<BlockInput>(input);
        Add<CircleCollider2D>(input, c => c.radius = BallSize / 2);
        Engine.Prefab(g);
        return g;
    }

    /// <summary>
    /// The callback runs after colour, circle and particle are set, so callers can add fields such
    /// as addTime or colorBoom.
    /// </summary>
    static T Ball<T>(string name, Color color, GameObject circle, GameObject particle, Action<T> set = null) where T : BlockInfo, new()
    {
        GameObject g = Prefab(name, color);
        Add<T>(g, b => { b.blockColor = color; b.circle = circle; b.particle = particle; set?.Invoke(b); });
        return g.GetComponent<T>();
    }

    /// <summary>
    /// Each effect template gets a sprite, an animator, a particle system and the T behaviour, then
    /// is registered through Engine.Prefab.
    /// </summary>
    static GameObject Effect<T>(string name, Color color) where T : Component, new()
    {
        GameObject g = Make(name);
        Add<SpriteRenderer>(g, r => r.color = color);
        Add<Animator>(g);
        Add<ParticleSystem>(g);
        Add<T>(g);
        Engine.Prefab(g);
        return g;
    }

    /// <summary>Builds every ball prefab in the four colours and hands them to the board and the palette.</summary>
    static void Balls(ColorControl cc, InitializeBoard board)
    {
        var white = new Color(1, 1, 1);
        GameObject plainCircle = Effect<Circle>("Circle White", white);
        var blocks = new List<GameObject>();
        var coins = new GameObject[4]; var times = new GameObject[4]; var booms = new GameObject[4];
        // Each pass makes four effects (circle, coin circle, two particle kinds) and four balls in
        // that colour.
        for (int i = 0; i < 4; i++)
        {
            Color c = palette[i];
            string n = colorNames[i];
            GameObject circle = Effect<Circle>("Circle " + n, c), coinCircle = Effect<Circle>("Circle Coin " + n, c);
            GameObject particle = Effect<BlockParticle>("Particle " + n, c), particle2 = Effect<BlockParticle>("Particle2 " + n, c);
            BlockInfo block = Ball<BlockInfo>("Ball " + n, c, circle, particle);
            CoinBlockInfo coin = Ball<CoinBlockInfo>("Coin " + n, c, coinCircle, particle);
            // Time balls carry addTime 3.
            TimeBlockInfo time = Ball<TimeBlockInfo>("Time " + n, c, circle, particle, t => t.addTime = 3);
            // Time and colour-bomb balls get an extra child renderer in the ball colour.
            Add<SpriteRenderer>(Make("Circle (1)", time.gameObject), r => r.color = c);
            // Colour bombs use the second particle and set colorBoom, which Host reports as
            // "colour bomb".
            BoomBlockInfo boom = Ball<BoomBlockInfo>("ColorBomb " + n, c, circle, particle2, b => b.colorBoom = true);
            Add<SpriteRenderer>(Make("Circle (1)", boom.gameObject), r => r.color = c);
            blocks.Add(block.gameObject); coins[i] = coin.gameObject; times[i] = time.gameObject; booms[i] = boom.gameObject;
            // Renderer order is plain, coin, time, matching indexes 0 to 2 in the switch below.
            var renderers = new[] { block, coin, time }.Select(b => b.GetComponent<SpriteRenderer>()).ToArray();
            SpriteRenderer circleRenderer = circle.GetComponent<SpriteRenderer>(), coinRenderer = coinCircle.GetComponent<SpriteRenderer>();
            // The case is the palette index: 0 fills the red fields, 1 green, 2 blue, and the
            // default yellow.
            switch (i)
            {
                case 0: cc.blockRed = renderers[0]; cc.coinRed = renderers[1]; cc.timeRed = renderers[2]; cc.boomRed = boom; cc.circleRed = circleRenderer; cc.circleCoinRed = coinRenderer; cc.particleRed = particle; cc.particleRed2 = particle2; break;
                case 1: cc.blockGreen = renderers[0]; cc.coinGreen = renderers[1]; cc.timeGreen = renderers[2]; cc.boomGreen = boom; cc.circleGreen = circleRenderer; cc.circleCoinGreen = coinRenderer; cc.particleGreen = particle; cc.particleGreen2 = particle2; break;
                case 2: cc.blockBlue = renderers[0]; cc.coinBlue = renderers[1]; cc.timeBlue = renderers[2]; cc.boomBlue = boom; cc.circleBlue = circleRenderer; cc.circleCoinBlue = coinRenderer; cc.particleBlue = particle; cc.particleBlue2 = particle2; break;
                default: cc.blockYellow = renderers[0]; cc.coinYellow = renderers[1]; cc.timeYellow = renderers[2]; cc.boomYellow = boom; cc.circleYellow = circleRenderer; cc.circleCoinYellow = coinRenderer; cc.particleYellow = particle; cc.particleYellow2 = particle2; break;
            }
        }
        // With a null board (the Tutorial scene) only ColorControl's colour fields are filled and
        // the special balls are not built.
        if (board == null) return;
        board.Blocks = blocks; board.coinBalls = coins; board.timeBalls = times; board.colorBoom = booms;
        // The plain bomb is white with no particle and colorBoom left unset, so Host reports it as
        // "bomb".
        board.boomBlock = Ball<BoomBlockInfo>("Bomb", white, plainCircle, null).gameObject;
        GameObject freezeArea = Make("FreezeArea");
        // The freeze area, radius 5, is its own template, referenced by the freeze ball's freeze
        // field.
        Add<CircleCollider2D>(freezeArea, c => c.radius = 5);
        Add<FreezeBlock>(freezeArea);
        Engine.Prefab(freezeArea);
        board.freezeBlock = Ball<FreezeBlockInfo>("Freeze", white, plainCircle, null, f => f.freeze = freezeArea).gameObject;
        // The Arrow child's rotation sets the direction Host reads: 0 keeps up as +y (up), 180
        // gives -y (down), 90 turns it to -x (left), and -90 to +x (right).
        board.arrowBalls = new[] { ("Up", 0f), ("Down", 180f), ("Left", 90f), ("Right", -90f) }.Select(a =>
        {
            ArrowBlockInfo arrow = Ball<ArrowBlockInfo>("Arrow " + a.Item1, white, plainCircle, null);
            Make("Arrow", arrow.gameObject).transform.localRotation = Quaternion.Euler(0, 0, a.Item2);
            return arrow.gameObject;
        }).ToArray();
        board.blankBlock = Ball<BlankBlockInfo>("Blank", white, plainCircle, null).gameObject;
        // The blackhole is black, which matches no palette colour, so Host names it "plain".
        board.blackhole = Ball<BlackholeInfo>("Blackhole", new Color(0, 0, 0), plainCircle, null).gameObject;
        board.nextLevelParticles = Effect<BlockParticle>("NextLevelParticles", white);
    }

    /// <summary>
    /// BgTop is a separate root object, not a child of Background; it is handed back through the
    /// out parameter for SceneControl.
    /// </summary>
    static BackgroundColor Background(out SpriteRenderer bgTop)
    {
        GameObject g = Make("Background", null, "Background");
        SpriteRenderer back = Add<SpriteRenderer>(g, r => r.size = new Vector2(50, 89));
        bgTop = Add<SpriteRenderer>(Make("BgTop"), r => r.size = new Vector2(50, 89));
        // This renderer's colour is the one Host reads for the background line.
        return Add<BackgroundColor>(g, b => { b.spriteRenderer = back; });
    }

    static void Level()
    {
        // CameraExit is the state Host reports as "camera away".
        MainCamera("CameraExit", "CameraReturn");
        Camera.main.gameObject.AddComponent<CameraShake>();
        Camera.main.gameObject.AddComponent<PreloadAds>();
        // Layers: 0 pause and finish, 1 continue and error, 2 store and tutorial, 3 coin and theme
        // tabs, 4 double-coin info. Host reads one state per layer, so pause and finish never show
        // together, while the store and a tab can.
        Animator canvasAnim = Canvas(
            new[] { "PauseMenuEnter", "PauseMenuExit", "FinishMenuEnter", "Restart_PauseMenu", "Restart_FinishMenu" },
            new[] { "ContinueMenuEnter", "PrepareContinue", "ErrorEnter", "ErrorExit" },
            new[] { "EnterStore", "ExitStore", "TutorialEnter", "TutorialExit" },
            new[] { "SkillToCoin", "SkillToTheme" },
            new[] { "AfterDoubleCoin" });
        GameObject canvas = canvasAnim.gameObject;
        Music();
        // Named and tagged GameController; Host reads SceneControl and ColorControl from the
        // tagged object.
        GameObject controller = Make("GameController", null, "GameController");
        SceneControl sc = Add<SceneControl>(controller);
        InitializeBoard board = Add<InitializeBoard>(controller, b => { b.moves = 20; b.coinRate = 0.1f; });
        GameObject edge = Make("Edge", null, "Edge");
        Add<Edge>(edge);
        BackgroundColor bgColor = Background(out SpriteRenderer bgTop);
        // Palette needs the background and edge made first, because it stores the background and
        // parents the border lines under the edge.
        ColorControl cc = Palette(controller, bgColor, edge);
        Add<DataRecord>(controller);
        Add<TextControl>(controller);
        Add<CameraZoom>(controller, z => { z.zoomSize = 2; z.zoomSpeed = 5; z.moveSize = 1; });
        Combo combo = Add<Combo>(controller);
        PurchaseManager purchase = Add<PurchaseManager>(controller);
        AudioPlay audioPlay = Sounds(sc);
        // Balls runs after Palette so it can fill ColorControl's ball fields and the board's
        // prefab lists.
        Balls(cc, board);
        board.bgColor = bgColor;
        board.planeLeft = Make("PlaneLeft").transform;
        board.planeRight = Make("PlaneRight").transform;
        sc.bgTop = bgTop.transform;
        sc.canvasAnim = canvasAnim;
        sc.masks = new[] { Add<RectMask2D>(Make("BoardMask", canvas), m => m.enabled = false) };
        sc.edge = edge.GetComponent<Edge>();
        // playTime 30 shows in Host's header as the clock's second number.
        sc.playTime = 30; sc.removeSteps = 10; sc.continueCoinNum = 50; sc.finishWaitTime = 1; sc.destroyBlockWaitTime = 0.5f;
        // Coin amounts line up by index with the product ids below: 100 with coins_100, 500 with
        // coins_500, 1200 with coins_1200.
        sc.addCoinNum = new[] { 100, 500, 1200 };
        sc.skillPrice = new[] { 30, 50, 40, 60, 60 };

        // Everything under the object named Game is hidden by Host while the continue offer or the
        // results are open.
        GameObject hud = Make("Game", canvas);
        sc.topBar = Button("PauseButton", hud, sc.TopBar);
        // The pause button's rect is 1080 by 150.
        Add<RectTransform>(sc.topBar.gameObject, r => r.rect = new Rect(0, 0, 1080, 150));
        sc.scoreText = Label("Score", hud);
        sc.levelText = Label("Level", hud);
        sc.timeText = Label("Time", hud);
        // The time label, move panel, combo text, skill move panel and step button all start
        // hidden.
        sc.timeText.gameObject.SetActive(false);
        sc.movePanel = Panel("MovePanel", hud, false);
        sc.moveText = Label("Moves", sc.movePanel);
        combo.comboText = Label("Combo", hud);
        combo.comboText.gameObject.SetActive(false);
        sc.skillTimePanel = Make("SkillTimePanel", hud);
        sc.skillMovePanel = Panel("SkillMovePanel", hud, false);
        sc.addTimeButton = Button("AddTimeButton", sc.skillTimePanel, sc.AddTime);
        sc.addTimeText = Label("AddTimeNum", sc.addTimeButton.gameObject);
        sc.addStepButton = Button("AddStepButton", sc.skillMovePanel, sc.AddStep);
        sc.addStepButton.gameObject.SetActive(false);
        sc.addStepText = Label("AddStepNum", sc.addStepButton.gameObject);
        sc.addBoomButton = Button("AddBoomButton", hud, board.CreateSkillBoom);
        sc.addBoomText = Label("AddBoomNum", sc.addBoomButton.gameObject);
        sc.deleteFreezeButton = Button("DeleteFreezeButton", hud, board.DeleteFreeze);
        sc.deleteFreezeText = Label("DeleteFreezeNum", sc.deleteFreezeButton.gameObject);
        sc.coinNum = Label("Coins", hud);
        Button("SkipLevelButton", hud, sc.GoNextLevel);

        GameObject pause = Make("PauseMenu", canvas);
        // Resume calls the same TopBar handler as the pause button.
        Button("ResumeButton", pause, sc.TopBar);
        Button("RestartButton", pause, sc.Restart);
        Button("ExitButton", pause, sc.Exit);
        sc.musicToggle = Toggle("MusicToggle", pause, sc.MusicSwitch);
        sc.soundToggle = Toggle("SoundToggle", pause, audioPlay.Switch);
        sc.skillTutorialPanel = Make("SkillTutorialPanel", pause);
        // Five inactive panels, SkillTutorial0 to SkillTutorial4.
        sc.skillTutorials = Enumerable.Range(0, 5).Select(i => Panel("SkillTutorial" + i, sc.skillTutorialPanel, false)).ToArray();

        GameObject cont = Make("ContinueMenu", canvas);
        sc.continueStyle = Label("ContinueStyle", cont);
        sc.continueCoinPanel = Make("ContinueCoinPanel", cont);
        Button("ContinueCoinButton", sc.continueCoinPanel, sc.UseCoinContinue);
        sc.continueCoinText = Label("ContinueCoinPrice", sc.continueCoinPanel);
        Button("ContinueAdButton", cont, sc.AdsContinue);
        Button("ContinueCloseButton", cont, sc.ExitContinueMenu);
        // ErrorPanel is a direct canvas child, so its ErrorEnter state governs it apart from
        // ContinueMenu.
        Button("ErrorCloseButton", Make("ErrorPanel", canvas), sc.AdsContinueError);

        GameObject finish = Make("FinishMenu", canvas);
        sc.finishMenuTitle = Label("ResultTitle", finish);
        sc.typeImage = Add<Image>(Make("TypeImage", finish));
        sc.scoreCircle = Add<Image>(Make("ScoreCircle", finish));
        GameObject scoreBack = Make("FinalScoreBack", finish);
        Add<Image>(scoreBack);
        sc.finalScoreText = Label("FinalScore", scoreBack);
        sc.bestScoreText = Label("BestScore", finish);
        sc.finalLevel = Label("FinalLevel", finish);
        sc.finalDestroy = Label("FinalDestroy", finish);
        sc.finalCombo = Label("FinalCombo", finish);
        sc.totalCoin = Label("TotalCoin", finish);
        sc.addCoin = Label("AddCoin", finish);
        sc.ad = Make("DoubleCoinAd", finish);
        Button("DoubleCoinButton", sc.ad, sc.AdsDoubleCoin);
        sc.adLine = Make("AdLine", finish);
        sc.leaderboardImage = Add<Image>(Make("LeaderboardImage", finish));
        sc.achivementImage = Add<Image>(Make("AchievementImage", finish));
        sc.playGameIcons = new[] { Sprite("Achievements"), Sprite("Achievements Grey"), Sprite("Leaderboard") };
        Button("LeaderboardButton", finish, sc.ReportLeaderboard);
        Button("ResultsRestartButton", finish, sc.Restart);
        Button("ResultsExitButton", finish, sc.Exit);
        Button("StoreButton", finish, sc.EnterStore);
        sc.levelArcadeSprite = Sprite("Arcade"); sc.levelStrategySprite = Sprite("Strategy"); sc.levelTimeSprite = Sprite("Time");

        GameObject info = Make("InfoPanel", canvas);
        sc.infoTitle = Label("InfoTitle", info);
        sc.doubleCoinAddInfoPanel = Panel("DoubleCoinInfo", info, false);
        sc.addDoubleCoinInfo = Label("DoubleCoinAdded", sc.doubleCoinAddInfoPanel);
        // Both error texts have fixed wording and start hidden.
        sc.adsErrorText = Label("AdsError", info, "The ad could not be shown.");
        sc.purchaseErrorText = Label("PurchaseError", info, "The purchase did not go through.");
        sc.adsErrorText.gameObject.SetActive(false);
        sc.purchaseErrorText.gameObject.SetActive(false);

        GameObject store = Make("Store", canvas);
        sc.storeCoin = Label("StoreCoin", store);
        Add<Animator>(sc.storeCoin.gameObject);
        Button("StoreCloseButton", store, sc.ExitStore);
        // The tabs pass +1 or -1 to SkillToCoin and SkillToTheme.
        Button("CoinTab", store, () => sc.SkillToCoin(1));
        Button("SkillTab", store, () => sc.SkillToCoin(-1));
        Button("ThemeTab", store, () => sc.SkillToTheme(1));
        Button("ThemeBackTab", store, () => sc.SkillToTheme(-1));
        // Stock labels, buy buttons and price labels all follow the order Time, Boom, Freeze,
        // Step.
        var stocks = new[] { "Time", "Boom", "Freeze", "Step" }.Select(n => Label(n + "Stock", store)).ToArray();
        foreach (Text t in stocks) Add<Animator>(t.gameObject);
        sc.timeStock = stocks[0]; sc.boomStock = stocks[1]; sc.freezeStock = stocks[2]; sc.stepStock = stocks[3];
        sc.buySkillButtons = new[] {
            Button("BuyTimeButton", store, sc.AddTimeStock), Button("BuyBoomButton", store, sc.AddBoomStock),
            Button("BuyFreezeButton", store, sc.AddFreezeStock), Button("BuyStepButton", store, sc.AddStepStock) };
        sc.skillPriceText = new[] { "Time", "Boom", "Freeze", "Step" }.Select(n => Label(n + "Price", store)).ToArray();
        // BuyCoinPanel sits under Store, so Host shows it only when both EnterStore and
        // SkillToCoin are current.
        GameObject buyCoinPanel = Make("BuyCoinPanel", store);
        // packs is the same array given to PurchaseManager; each pack button captures its own id,
        // so CoinPack1 buys coins_500.
        string[] packs = purchase.productIds = new[] { "coins_100", "coins_500", "coins_1200" };
        sc.addCoinText = packs.Select((p, i) =>
        {
            Button("CoinPack" + i, buyCoinPanel, () => purchase.OnPurchaseClicked(p));
            return Label("CoinPackAmount" + i, buyCoinPanel);
        }).ToArray();
        sc.colorPanel = Make("ColorPanel", store);
        // The three theme headers start inactive.
        sc.themeColors = new[] { "Arcade", "Strategy", "Time" }.Select(n => Panel("ThemeHeader" + n, sc.colorPanel, false)).ToArray();
        Themes(sc.colorPanel);

        TutorialVideoPlay video = Add<TutorialVideoPlay>(controller, v =>
        {
            v.canvasAnim = canvasAnim;
            v.sceneControl = sc;
            v.videoPlayer = Add<VideoPlayer>(Make("VideoPlayer", canvas));
        });
        // Each tutorial panel starts inactive, is named with a Tutorial ending and holds a close
        // button, so Host lists it by name while it is live.
        GameObject TutorialPanel(string name)
        {
            GameObject panel = Panel(name + "Tutorial", canvas, false);
            Button(name + "TutorialClose", panel, video.ExitTutorial);
            return panel;
        }
        video.blankTutorial = TutorialPanel("Blank"); video.blankClip = new VideoClip { name = "Blank" };
        video.freezeTutorial = TutorialPanel("Freeze"); video.freezeClip = new VideoClip { name = "Freeze" };
        video.boomTutorial = TutorialPanel("Boom"); video.boomClip = new VideoClip { name = "Boom" };
        video.skillTutorial = TutorialPanel("Skill"); video.skillClip = new VideoClip { name = "Skill" };
        video.arrowTutorial = TutorialPanel("Arrow"); video.arrowClip = new VideoClip { name = "Arrow" };
        video.blackholeTutorial = TutorialPanel("Blackhole"); video.blackholeClip = new VideoClip { name = "Blackhole" };
        // SceneControl and the board share this one TutorialVideoPlay.
        sc.tutorialVideoPlay = board.videoPlay = video;
    }

    static void Themes(GameObject colorPanel)
    {
        // Two purchasable themes, each with a coin price and eight colours.
        var themes = new[] {
            ("ThemeCandy", 100, new Color32[] { new Color32(255, 89, 94, 255), new Color32(138, 201, 38, 255), new Color32(25, 130, 196, 255), new Color32(255, 202, 58, 255),
                new Color32(128, 44, 47, 255), new Color32(69, 100, 19, 255), new Color32(12, 65, 98, 255), new Color32(128, 101, 29, 255) }),
            ("ThemeOcean", 200, new Color32[] { new Color32(239, 71, 111, 255), new Color32(6, 214, 160, 255), new Color32(17, 138, 178, 255), new Color32(255, 209, 102, 255),
                new Color32(119, 35, 55, 255), new Color32(3, 107, 80, 255), new Color32(8, 69, 89, 255), new Color32(128, 104, 51, 255) }) };
        foreach (var (name, price, colors) in themes)
        {
            GameObject item = Make(name, colorPanel);
            // Price and colours are set before the buy button is wired to this theme's BuyTheme.
            ThemeColor theme = Add<ThemeColor>(item, t => { t.price = price; t.colors = colors; });
            theme.buyButton = Button(name + "Button", item, theme.BuyTheme);
            theme.priceText = Label(name + "Price", item);
        }
    }

    static void Tutorial()
    {
        MainCamera();
        Camera.main.gameObject.AddComponent<CameraShake>();
        // A canvas with one empty layer gives Host no animator panels to report.
        Canvas(new string[0]);
        Music();
        GameObject controller = Make("GameController", null, "GameController");
        Tutorial tutorial = Add<Tutorial>(controller);
        GameObject edge = Make("Edge", null, "Edge");
        // Edge move speed is 0 here.
        Add<Edge>(edge, e => e.edgeMoveSpeed = 0);
        // The BgTop renderer is discarded in this scene.
        ColorControl cc = Palette(controller, Background(out _), edge);
        Add<DataRecord>(controller);
        Add<CameraZoom>(controller, z => { z.zoomSize = 2; z.zoomSpeed = 5; z.moveSize = 1; });
        Sounds(null);
        // With no board, Balls only fills ColorControl; it must run before the tutorial ball,
        // which reads cc.particleRed.
        Balls(cc, null);
        GameObject circle = Effect<Circle>("Circle Tutorial", Red);
        // The tutorial ball is a red Block prefab with a TutorialBall behaviour.
        tutorial.ball = Prefab("TutorialBall Red", Red);
        Add<TutorialBall>(tutorial.ball, b => { b.circle = circle; b.particle = cc.particleRed; });
    }
}
