// The Unity player's part, played in a console: builds the scene that the Unity scene held (its objects,
// the game's components and their inspector fields), activates it, runs its frames, takes typed commands
// and prints the screen. No game logic: the game's own scripts do the rest. Art is absent: sprites and
// clips are blank placeholders named after what they show.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class GameHost
{
    /// <summary>
    /// Parallel arrays: entry i gives mallet i's name and gem price, so index 1 is "Flyswatter" at
    /// 100 gems. The constructor reads exactly nine entries, so both arrays must keep that length.
    /// </summary>
    public static readonly string[] MalletNames = { "Mallet", "Flyswatter", "Lollipop", "Broom", "Plunger", "FryingPan", "Fish", "GreenFist", "Chicken" };
    public static readonly int[] MalletPrices = { 0, 100, 150, 200, 250, 300, 400, 500, 750 };
    /// <summary>
    /// Same pairing for backgrounds, four entries each; index 2 is "Winter" at 500 gems.
    /// </summary>
    public static readonly string[] BackgroundNames = { "Classic", "Marine", "Winter", "Stellar" };
    public static readonly int[] BackgroundPrices = { 0, 300, 500, 1000 };

    /// <summary>
    /// An inactive root for prefab-like objects: store item prefabs, dust particles, the
    /// leaderboard row and the tutorial. It is never activated, so none of its objects show or run.
    /// Being a field initializer, it exists before the constructor body calls Item, Leaderboard and
    /// Tutorial.
    /// </summary>
    readonly GameObject assets = Make(null, "Assets", false);
    /// <summary>
    /// Holes 0 to 8 in a 3 by 3 grid. The same array is handed to GameManager, and tap and Look
    /// index into it.
    /// </summary>
    readonly GeemyActions[] holes = new GeemyActions[9];
    /// <summary>
    /// The object that WheelAnimation turns; Look prints its z angle.
    /// </summary>
    readonly Transform wheel;

    /// <summary>Builds the scene while inactive, then activates it and runs its first frame.</summary>
    public GameHost()
    {
        // Every root is made inactive, so no component on it wakes before all its fields below are
        // assigned; the loop at the end activates them together.
        GameObject camera = Make(null, "Main Camera", false);
        // The tag lets Camera.main find this camera, which tap needs to turn a hole's position
        // into a screen point.
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.transform.position = new Vector3(0, 0, -10);

        GameObject managers = Make(null, "Managers", false);
        // One CurrentItems instance shared by ProgressData, UserActions and Store, so all of them
        // see the same selection.
        CurrentItems currentItems = ScriptableObject.CreateInstance<CurrentItems>();
        ProgressData progress = Make<ProgressData>(managers, "ProgressData");
        progress.items = currentItems;
        // Index i is both the array position and itemIndex, so mallets[3] is "Broom" with
        // itemIndex 3 and price 200.
        progress.mallets = Enumerable.Range(0, 9).Select(i => Item<MalletItem>(MalletNames[i], i, STOREITEMTYPE.MALLET, MalletPrices[i])).ToArray();
        progress.backgrounds = Enumerable.Range(0, 4).Select(i => Item<StoreItem>(BackgroundNames[i], i, STOREITEMTYPE.BACKGROUND, BackgroundPrices[i])).ToArray();
        Make<UserActions>(managers, "UserActions").currentItems = currentItems;
        Make<LeaderboardDataManager>(managers, "LeaderboardDataManager");
        Make<FB_Helpers>(managers, "FB_Helpers");
        Make<UnityAdvertsManager>(managers, "UnityAdvertsManager");
        // Kept so GemStore can be wired to this controller further down.
        IAPController iap = Make<IAPController>(managers, "IAPController");

        GameObject holesRoot = Make(null, "Holes", false);
        for (int i = 0; i < holes.Length; i++)
            holes[i] = Hole(holesRoot, i);

        GameObject manager = Make(null, "GameManager", false);
        // GameManager gets the same holes array, not a copy.
        manager.AddComponent<GameManager>().m_arrGeemies = holes;
        GameUI gameUI = manager.AddComponent<GameUI>();
        // The wheel is created active, but it stays asleep until its parent root is activated.
        wheel = Make(manager, "Wheel").transform;
        manager.AddComponent<WheelAnimation>().m_transWheel = wheel;
        gameUI.flashingLights = Lights(manager, "Lights");
        gameUI.m_WheelStates = new[] { GAMESTATES.READY, GAMESTATES.SET, GAMESTATES.GO };
        // Paired by index with the size array below: entries 0 to 2 are "Ready", "Set" and "Go" at
        // sizes 120, 120 and 150, and entries 3 to 6 are empty with size 0.
        gameUI.m_StatesScore = new[] { "Ready", "Set", "Go", "", "", "", "" };
        gameUI.m_StatesScoreEndSize = new[] { 120, 120, 150, 0, 0, 0, 0 };
        gameUI.m_textScore = Label(manager, "m_textScore", "0");

        GameObject canvas = Make(null, "Canvas", false);
        canvas.AddComponent<Canvas>();
        canvas.AddComponent<AudioSource>();
        MenuUI menu = canvas.AddComponent<MenuUI>();
        menu.playButtonSound = new AudioClip { name = "PlayButton" };
        menu.background = Make<Image>(canvas, "background").gameObject;
        menu.btnHome = Make<Button>(menu.background, "btnHome");

        // Main menu and menu buttons start active, which gives the opening screen; pause, game
        // over, popups and stores are created inactive below.
        menu.mainMenu = Make(canvas, "mainMenu");
        menu.txtHighscore = Label(menu.mainMenu, "txtHighscore", "");
        menu.txtInsertCoin = Label(menu.mainMenu, "txtInsertCoin", "insert coin").gameObject;
        menu.btnPlay = Make<Button>(menu.mainMenu, "btnPlay");

        menu.menuButtons = Make(canvas, "menuButtons");
        menu.txtTotalGems = Label(menu.menuButtons, "txtTotalGems", "");
        menu.btnSoundOn = Make<Button>(menu.menuButtons, "btnSoundOn");
        menu.btnSoundOff = Make<Button>(menu.menuButtons, "btnSoundOff");
        menu.btnHowToPlayOpen = Make<Button>(menu.menuButtons, "btnHowToPlayOpen");
        menu.btnMoreGamesOpen = Make<Button>(menu.menuButtons, "btnMoreGamesOpen");
        menu.btnOpenCollectibleStore = Make<Button>(menu.menuButtons, "btnOpenCollectibleStore");
        menu.btnOpenGemStore = Make<Button>(menu.menuButtons, "btnOpenGemStore");
        menu.btnLeaderboards = Make<Button>(menu.menuButtons, "btnLeaderboards");
        menu.btnBungeeMummyReborn = Make<Button>(menu.menuButtons, "btnBungeeMummyReborn");
        menu.btnBungeeMummyChallenges = Make<Button>(menu.menuButtons, "btnBungeeMummyChallenges");

        menu.btnPause = Make<Button>(canvas, "btnPause", false);
        menu.inGameGemsPanel = Make(canvas, "inGameGemsPanel", false);
        // A GameUI field that lives inside the menu's in-game gems panel, so it only appears while
        // that panel is active.
        gameUI.m_textGems = Label(menu.inGameGemsPanel, "m_textGems", "0");

        menu.pauseMenu = Make(canvas, "pauseMenu", false);
        menu.txtPausedHighscore = Label(menu.pauseMenu, "txtPausedHighscore", "");
        menu.btnResume = Make<Button>(menu.pauseMenu, "btnResume");
        menu.btnPausedSoundOn = Make<Button>(menu.pauseMenu, "btnPausedSoundOn");
        menu.btnPausedSoundOff = Make<Button>(menu.pauseMenu, "btnPausedSoundOff");

        menu.gameOverMenu = Make(canvas, "gameOverMenu", false);
        // The same component is assigned to MenuUI and used locally to fill in its fields.
        HighscorePanel highscore = menu.highscoreHandler = Make<HighscorePanel>(menu.gameOverMenu, "HighscorePanel");
        highscore.newHighscoreSound = highscore.gameObject.AddComponent<AudioSource>();
        highscore.txtScore = Label(highscore.gameObject, "txtScore", "");
        highscore.txtBestScore = Label(highscore.gameObject, "txtBestScore", "");
        highscore.txtGems = Label(highscore.gameObject, "txtGems", "");
        highscore.GemsImage = Picture(highscore.gameObject, "GemsImage", "gem").gameObject;
        highscore.scoreBoard = Lights(highscore.gameObject, "ScoreBoard");
        menu.txtEndgameGems = Label(menu.gameOverMenu, "txtEndgameGems", "");
        menu.btnReplay = Make<Button>(menu.gameOverMenu, "btnReplay");
        menu.btnContinue = Make<Button>(menu.gameOverMenu, "btnContinue");
        // Made inactive through Label's active parameter, so the advert error stays hidden at
        // start.
        menu.txtAdvertError = Label(menu.gameOverMenu, "txtAdvertError", "The advert could not be shown.", false).gameObject;

        menu.moreGamesPopup = Make(canvas, "moreGamesPopup", false);
        Label(menu.moreGamesPopup, "txtMoreGames", "More games");
        menu.btnMoreGamesClose = Make<Button>(menu.moreGamesPopup, "btnMoreGamesClose");
        menu.quitGamePopup = Make(canvas, "quitGamePopup", false);
        Label(menu.quitGamePopup, "txtQuit", "Quit the game?");
        menu.btnQuitGame = Make<Button>(menu.quitGamePopup, "btnQuitGame");
        menu.btnCancelQuit = Make<Button>(menu.quitGamePopup, "btnCancelQuit");
        // The how-to-play text is a child of its close button, so showing the button also shows
        // the text.
        menu.btnHowToPlayClose = Make<Button>(canvas, "btnHowToPlayClose", false);
        Label(menu.btnHowToPlayClose.gameObject, "txtHowToPlay", "The wheel shows which geemies to hit: tap those, let the others go.");

        menu.leaderboardPanel = Make(canvas, "leaderboardPanel", false);
        menu.leaderboardUI = Leaderboard(menu.leaderboardPanel);
        menu.btnLeaderboardClose = Make<Button>(menu.leaderboardPanel, "btnLeaderboardClose");
        // Placed inside loginFacebook, which starts inactive, so this button is hidden until that
        // object is shown.
        menu.btnLeaderboardLoginFacebook = Make<Button>(menu.leaderboardUI.loginFacebook, "btnLeaderboardLoginFacebook");

        // The gem store is built first because Store takes it as an argument.
        menu.gemStore = GemStore(canvas, iap);
        menu.store = Store(canvas, menu.gemStore, currentItems, progress);

        menu.timer = Make<Timer>(canvas, "ContinueTimer", false);
        menu.timer.gameObject.AddComponent<AudioSource>();
        Label(menu.timer.gameObject, "txtTimer", "");

        menu.errorMessage = Make<ErrorMessage>(canvas, "errorMessage", false);
        // The Button makes the whole error message a Selectable, so "click errorMessage" can
        // dismiss it through its onClick.
        menu.errorMessage.gameObject.AddComponent<Button>();
        menu.errorMessage.txtError = Label(menu.errorMessage.gameObject, "txtError", "");

        // The tutorial prefab sits under the inactive assets root.
        menu.tutorialPrefab = Tutorial();

        // These five roots are activated in this order; Assets is not in the list, so it stays
        // inactive.
        foreach (GameObject root in new[] { camera, managers, holesRoot, manager, canvas })
            root.SetActive(true);
        // Runs the first frame, so the screen Main prints already shows its results.
        Engine.Frame();
    }

    /// <summary>Runs one typed command, then one frame (wait: frames for its seconds); returns what it prints.</summary>
    public string Command(string line)
    {
        // Splits at the first space into at most two parts: "click btnPlay" gives ["click",
        // "btnPlay"], and everything after the first space stays one argument. A blank line gives
        // "" and only runs a frame.
        string[] words = line.Trim().Split(new[] { ' ' }, 2);
        string arg = words.Length > 1 ? words[1].Trim() : "";
        string output = "";
        switch (words[0])
        {
            case "click":
                // Takes the first enabled Selectable whose name matches exactly, so with duplicate
                // names only one of them is reached.
                Selectable target = UnityEngine.Object.FindObjectsOfType<Selectable>().FirstOrDefault(s => s.name == arg && s.enabled);
                // Flips a toggle unless it is already on and belongs to a group. Clicking the
                // Store page toggle that is on does nothing and prints nothing, because the last
                // branch excludes toggles. A missing target or a non-interactable button falls
                // through to the message.
                if (target is Toggle toggle && !(toggle.isOn && toggle.group != null))
                    toggle.isOn = !toggle.isOn;
                else if (target is Button button && button.interactable)
                    button.onClick.Invoke();
                else if (!(target is Toggle))
                    output = "nothing to click named '" + arg + "'\n";
                break;
            case "tap":
                // A bad or out-of-range hole returns early, without running a frame.
                if (!int.TryParse(arg, out int hole) || hole < 0 || hole >= holes.Length)
                    return "tap takes a hole from 0 to 8\n";
                // Presses the mouse at the hole's screen position, so the game's own input code
                // sees a press on that hole.
                Input.SimulateMouseDown(Camera.main.WorldToScreenPoint(holes[hole].transform.position));
                break;
            case "escape":
                Input.SimulateKeyDown(KeyCode.Escape);
                break;
            case "wait":
                // InvariantCulture makes "1.5" parse under any locale. Engine.Run advances that
                // many seconds, and the early return skips the single frame at the end.
                if (!double.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out double seconds))
                    return "wait takes seconds, such as 1.5\n";
                Engine.Run(seconds);
                return "";
            case "look":
                // Look is taken before the frame below runs, so it shows the state as it was when
                // the command arrived.
                output = Look();
                break;
            case "":
                break;
            default:
                return "commands: click NAME, tap N, escape, wait S, look\n";
        }
        // Every path that gets here runs exactly one frame, so the game processes a click, tap or
        // key press before the next command.
        Engine.Frame();
        return output;
    }

    /// <summary>The wheel, the holes, then each active object that shows something, by its name.</summary>
    public string Look()
    {
        StringBuilder screen = new StringBuilder();
        // The z angle is rounded to whole degrees, for example "wheel: 135 degrees".
        screen.AppendFormat(CultureInfo.InvariantCulture, "wheel: {0:0} degrees\nholes:", wheel.eulerAngles.z);
        for (int i = 0; i < holes.Length; i++)
        {
            // Takes the first active geemy in array order (yellow, blue, pink, gem); with none
            // active the hole prints "-". Otherwise it prints the geemy and the container's local
            // y, as in "  4 pink 0.35".
            GameObject up = holes[i].m_Geemies.FirstOrDefault(g => g.activeSelf);
            screen.AppendFormat(CultureInfo.InvariantCulture, up == null ? "  {0} -" : "  {0} {1} {2:0.00}", i, up?.name, holes[i].m_transGeemies.localPosition.y);
        }
        screen.AppendLine();
        // Every parentless transform heads its own block, and Describe lists its visible contents
        // two spaces deeper.
        foreach (Transform root in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null))
        {
            screen.AppendLine(root.name).Append(Describe(root, "  "));
        }
        return screen.ToString();
    }

    /// <summary>A line for each active object that shows something; a panel's name heads what it holds.</summary>
    static string Describe(Transform obj, string indent)
    {
        StringBuilder lines = new StringBuilder();
        foreach (Transform child in obj)
        {
            // An inactive child is skipped with everything under it, so hidden panels vanish from
            // the screen.
            if (!child.gameObject.activeSelf)
                continue;
            string own = "";
            Text text = child.GetComponent<Text>();
            Image image = child.GetComponent<Image>();
            // Square brackets mark names that click accepts. Toggles show on or off, and a
            // non-interactable button keeps its name without brackets.
            if (child.GetComponent<Toggle>() is Toggle toggle)
                own += indent + "[" + child.name + "] " + (toggle.isOn ? "on" : "off") + "\n";
            else if (child.GetComponent<Button>() is Button button)
                own += indent + (button.interactable ? "[" + child.name + "]" : child.name + " (can't be clicked)") + "\n";
            // An object can add a text or picture line after its button line. Line breaks in a
            // text become " / " to keep it on one line, and an image only counts when it is
            // enabled and has a sprite.
            if (text != null && text.enabled)
                own += indent + child.name + ": " + text.text.Replace("\n", " / ") + "\n";
            else if (image != null && image.enabled && image.sprite != null)
                own += indent + child.name + " <" + image.sprite.name + ">\n";
            string inner = Describe(child, indent + "  ");
            // An object that shows nothing itself but has visible contents gets a bare name line
            // heading them; one with neither gets no line.
            if (own == "" && inner != "")
                own = indent + child.name + "\n";
            lines.Append(own).Append(inner);
        }
        return lines.ToString();
    }

    static GameObject Make(GameObject parent, string name, bool active = true)
    {
        GameObject obj = new GameObject(name);
        if (parent != null)
            obj.transform.SetParent(parent.transform, false);
        // Objects are active unless asked otherwise; a child made active still stays asleep while
        // an ancestor is inactive.
        obj.SetActive(active);
        return obj;
    }

    static T Make<T>(GameObject parent, string name, bool active = true) where T : Component
    {
        return Make(parent, name, active).AddComponent<T>();
    }

    static Text Label(GameObject parent, string name, string text, bool active = true)
    {
        Text label = Make<Text>(parent, name, active);
        label.text = text;
        return label;
    }

    static Image Picture(GameObject parent, string name, string sprite)
    {
        Image image = Make<Image>(parent, name);
        // The sprite carries only a name, which Describe prints in angle brackets.
        image.sprite = new Sprite { name = sprite };
        return image;
    }

    static FlashingLights Lights(GameObject parent, string name)
    {
        FlashingLights lights = Make<FlashingLights>(parent, name);
        // Twelve off-lights, Light_1 to Light_12, sit at x = 1 to 12 under LightsOff; three
        // LightOn images are handed over through their RectTransforms.
        lights.m_objParentLightOff = Make(lights.gameObject, "LightsOff");
        for (int i = 1; i <= 12; i++)
            Make(lights.m_objParentLightOff, "Light_" + i).transform.localPosition = new Vector3(i, 0, 0);
        lights.m_LightOn = Enumerable.Range(1, 3).Select(i => Make<Image>(lights.gameObject, "LightOn_" + i).rectTransform).ToArray();
        return lights;
    }

    GeemyActions Hole(GameObject parent, int index)
    {
        GameObject hole = Make(parent, "Hole" + index);
        hole.tag = "Hole";
        // Column is index % 3 and row is index / 3, spaced 2 units apart around the centre. Index
        // 0 is at (-2, 2), 4 at (0, 0) and 8 at (2, -2), so row 0 is the top row.
        hole.transform.localPosition = new Vector3((index % 3 - 1) * 2f, (1 - index / 3) * 2f, 0);
        hole.AddComponent<AudioSource>();
        // At 1.8 units a side, each collider is smaller than the 2-unit spacing, so neighbouring
        // holes do not overlap.
        hole.AddComponent<BoxCollider>().size = new Vector3(1.8f, 1.8f, 1f);
        GeemyActions actions = hole.AddComponent<GeemyActions>();
        actions.m_transGeemies = Make(hole, "Geemies").transform;
        // The four geemies start inactive. Their order must agree with GEEMYINDEX, because its GEM
        // value picks the one that gets GemmAnimation on the next line.
        actions.m_Geemies = new[] { "yellow", "blue", "pink", "gem" }.Select(n => Make(actions.m_transGeemies.gameObject, n, false)).ToArray();
        actions.m_Geemies[(int)GEEMYINDEX.GEM].AddComponent<GemmAnimation>();
        // An empty array rather than null.
        actions.m_GeemiesFaces = new GameObject[0];
        actions.m_dustObject = Make<ParticleSystem>(hole, "Dust").gameObject;
        actions.m_stars = Make<ParticleSystem>(hole, "Stars");
        actions.m_HammerMiss = new AudioClip { name = "HammerMiss" };
        actions.m_HammerEmpty = new AudioClip { name = "HammerEmpty" };
        actions.m_GeemyUpSound = new AudioClip { name = "GeemyUp" };
        actions.m_GemHitSound = new AudioClip { name = "GemHit" };
        return actions;
    }

    /// <summary>A store item with its preview, its prefab, and a mallet's sounds or a background's dust.</summary>
    T Item<T>(string name, int index, STOREITEMTYPE type, int price) where T : StoreItem, new()
    {
        T item = ScriptableObject.CreateInstance<T>();
        item.name = name;
        item.itemIndex = index;
        item.itemType = type;
        item.gemPrice = price;
        item.image = new Sprite { name = name };
        // The prefab lives under assets and is named by type and item, for example "Hammer_Broom"
        // or "Background_Winter".
        item.prefab = Make(assets, (type == STOREITEMTYPE.MALLET ? "Hammer_" : "Background_") + name);
        // Mallets get two hit clips such as "Broom_Hit1" and no dust; backgrounds get a dust
        // particle such as "Dust_Winter" and no clips.
        if (item is MalletItem mallet)
            mallet.soundEffects = new[] { new AudioClip { name = name + "_Hit1" }, new AudioClip { name = name + "_Hit2" } };
        else
            item.dustParticle = Make<ParticleSystem>(assets, "Dust_" + name).gameObject;
        return item;
    }

    LeaderboardUI Leaderboard(GameObject panel)
    {
        // The component sits on the panel itself. Its login, content, login-failed and no-internet
        // areas are children that start inactive.
        LeaderboardUI board = panel.AddComponent<LeaderboardUI>();
        board.loginFacebook = Make(panel, "loginFacebook", false);
        Label(board.loginFacebook, "txtLogin", "Log in with Facebook to see the leaderboard");
        board.contentPanel = Make(panel, "contentPanel", false);
        board.m_ScrollRect = board.contentPanel.AddComponent<ScrollRect>();
        board.m_ContentTest = Make(board.contentPanel, "Content");
        board.m_rectTransform = (RectTransform)board.m_ContentTest.transform;
        board.btnLogoutFB = Make<Button>(board.contentPanel, "btnLogoutFB");
        board.loginToFBFailed = Make(panel, "loginToFBFailed", false);
        Label(board.loginToFBFailed, "txtLoginFailed", "Facebook login failed");
        board.btnCloseError = Make<Button>(board.loginToFBFailed, "btnCloseError");
        board.noInternet = Make(panel, "noInternet", false);
        Label(board.noInternet, "txtNoInternet", "No internet connection");
        board.btnCloseInternetError = Make<Button>(board.noInternet, "btnCloseInternetError");

        // The row prefab sits under the inactive assets root, sized 600 by 80, with Position, Name
        // and Score texts and an Image child.
        board.m_RowPrefab = Make<Image>(assets, "Row").gameObject;
        board.m_rectTransformRow = (RectTransform)board.m_RowPrefab.transform;
        board.m_rectTransformRow.sizeDelta = new Vector2(600, 80);
        foreach (string child in new[] { "Position", "Name", "Score" })
            Make<Text>(board.m_RowPrefab, child);
        Make<Image>(board.m_RowPrefab, "Image");
        // Pairs each name with an ACTION; Position, Name, Score and Image are the names of the
        // row's children built above.
        board.m_RowValues = new[] { ("SELF", ACTION.USEROWCOLOURS), ("Position", ACTION.POSITION), ("Name", ACTION.NAME), ("Score", ACTION.SCORE), ("Image", ACTION.FACEBOOKIMAGE) }
            .Select(v => new RowValues { Name = v.Item1, Type = v.Item2 }).ToArray();
        board.m_RowColours = new[] { new Color(1, 0.8f, 0.2f), new Color(0.3f, 0.6f, 1) };
        board.m_SpaceBetweenRows = 10;
        board.m_StartingY = -50;
        return board;
    }

    GemStore GemStore(GameObject canvas, IAPController iap)
    {
        GemStore gemStore = Make<GemStore>(canvas, "GemStore", false);
        gemStore.IAPController = iap;
        gemStore.txtGems = Label(gemStore.gameObject, "txtGemStoreGems", "");
        gemStore.btnCloseGemStore = Make<Button>(gemStore.gameObject, "btnCloseGemStore");
        gemStore.btnGainGems = Make<Button>(gemStore.gameObject, "btnGainGems");
        // One pack per Gems value, named by that value. The same name is the IAPController product
        // id, and each pack's Button lets click reach it by that name.
        foreach (Gems gems in Enum.GetValues(typeof(Gems)))
        {
            PurchaseGems pack = Make<PurchaseGems>(gemStore.gameObject, gems.ToString());
            pack.gameObject.AddComponent<Button>();
            pack.purchaseGems = gems;
            pack.txtGems = Label(pack.gameObject, "txtGems", "");
            pack.txtPrice = Label(pack.gameObject, "txtPrice", "");
        }
        return gemStore;
    }

    Store Store(GameObject canvas, GemStore gemStore, CurrentItems currentItems, ProgressData progress)
    {
        Store store = Make<Store>(canvas, "Store", false);
        // Both page toggles join this group, which is what lets Command leave the one that is on
        // untouched.
        ToggleGroup pages = store.gameObject.AddComponent<ToggleGroup>();
        store.gemStore = gemStore;
        store.currentItems = currentItems;
        store.txtStoreDescription = Label(store.gameObject, "txtStoreDescription", "Toys");
        store.txtGems = Label(store.gameObject, "txtStoreGems", "");
        store.tglHammersPage = Make<Toggle>(store.gameObject, "tglHammersPage");
        // Starts on the hammers page without raising its change event.
        store.tglHammersPage.SetIsOnWithoutNotify(true);
        store.tglBackgroundsPage = Make<Toggle>(store.gameObject, "tglBackgroundsPage");
        store.tglHammersPage.group = store.tglBackgroundsPage.group = pages;
        store.btnCloseStore = Make<Button>(store.gameObject, "btnCloseStore");
        store.btnGemStore = Make<Button>(store.gameObject, "btnGemStore");
        // At start only the hammers page and the next-page button are shown.
        store.btnPreviousPage = Make<Button>(store.gameObject, "btnPreviousPage", false);
        store.btnNextPage = Make<Button>(store.gameObject, "btnNextPage");
        store.hammersPage = Make(store.gameObject, "hammersPage");
        store.backgroundsPage = Make(store.gameObject, "backgroundsPage", false);
        foreach (StoreItem item in progress.mallets)
        {
            HammerButton card = ItemCard<HammerButton>(store.hammersPage, item);
            card.imgAura = Make<Image>(card.gameObject, "imgAura", false);
        }
        foreach (StoreItem item in progress.backgrounds)
        {
            BackgroundButton card = ItemCard<BackgroundButton>(store.backgroundsPage, item);
            card.txtDescription = Label(card.gameObject, "txtDescription", item.name, false);
        }

        // Parented to the canvas, not the store, so the dialog does not depend on the Store object
        // being active.
        ConfirmPurchase confirm = store.confirmPurchaseDialog = Make<ConfirmPurchase>(canvas, "confirmPurchaseDialog", false);
        confirm.txtGemsPrice = Label(confirm.gameObject, "txtGemsPrice", "");
        confirm.btnBuy = Make<Button>(confirm.gameObject, "btnBuy");
        confirm.btnCancel = Make<Button>(confirm.gameObject, "btnCancel");
        return store;
    }

    static T ItemCard<T>(GameObject page, StoreItem item) where T : ItemButton
    {
        // The card is named after its item, so "click Broom" reaches its Button; mallet and
        // background names do not overlap.
        T card = Make<T>(page, item.name);
        card.gameObject.AddComponent<Button>();
        card.gameObject.AddComponent<Image>();
        card.item = item;
        card.txtPrice = Label(card.gameObject, "txtPrice", "");
        card.gem = Picture(card.gameObject, "gem", "gem");
        card.itemPreview = Make<Image>(card.gameObject, "itemPreview");
        card.tick = Picture(card.gameObject, "tick", "tick");
        return card;
    }

    /// <summary>The tutorial prefab: a canvas, a darkening background, three hints and a close button.</summary>
    GameObject Tutorial()
    {
        Tutorial tutorial = Make<Tutorial>(assets, "Tutorial");
        tutorial.canvases = new[] { tutorial.gameObject.AddComponent<Canvas>() };
        tutorial.imgBackground = Make<Image>(tutorial.gameObject, "imgBackground");
        tutorial.imgBackground.material = new Material { name = "TutorialBackground" };
        // The three hint texts, kept in this order as the tutorial's graphics.
        tutorial.graphics = new Graphic[]
        {
            Label(tutorial.gameObject, "txtWheel", "The wheel shows the colour to hit"),
            Label(tutorial.gameObject, "txtTap", "Tap the geemies of that colour, let the others go"),
            Label(tutorial.gameObject, "txtStart", "Close this to start"),
        };
        tutorial.btnCloseTutorial = Make<Button>(tutorial.gameObject, "btnCloseTutorial");
        return tutorial.gameObject;
    }
}
