// The scenes and prefabs, built in code as loading the editor's scene and prefab files would build them.
// Every object is made inactive (under an inactive root), given its components and wired, and the roots are
// activated last, so each Awake sees its fields. Objects are named after the field that holds them.
using System;
using System.Collections.Generic;
using AssemblyCSharp;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds every prefab and both scenes in code. Register must run before either scene is loaded,
/// because the scene builders read the prefab fields it fills. EngineHost.LoadScene also knows only
/// the scene names registered here.
/// </summary>
public static class Scenes
{
    /// <summary>The root objects of the scene loaded last (what `show` prints and `tap` searches).</summary>
    public static readonly List<GameObject> Roots = new List<GameObject>();

    /// <summary>
    /// Sprites are cached by name, so each name always yields one Sprite object. That object is
    /// shared by every image and field given it, in both scenes; in MakeStick, imgLine's sprite and
    /// sprEna are the same object.
    /// </summary>
    static readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

    // Prefab assets the scripts reach through fields.
    static GameObject pfHint, pfMatch, pfItemHelp, pfEquation, pfSquare, pfTriangle;

    public static void Register()
    {
        // Each Prefab call builds under an inactive root, so no script added by a builder wakes
        // during the build.
        pfHint = Prefab("imgHint", go => go.AddComponent<Image>().sprite = Spr("hint_icon"));
        pfMatch = Prefab("imgMatch", go => go.AddComponent<Image>().sprite = Spr("stick_on"));
        pfItemHelp = Prefab("itemHelp", BuildItemHelp);
        pfEquation = Prefab("equation", BuildEquation);
        pfSquare = Prefab("square", go =>
        {
            Board(go);
            // The line prefab is built inside the board's builder and kept only in linePrefab. The
            // square and the triangle therefore get two separate line assets with different
            // LineController subclasses.
            go.AddComponent<SquareController>().linePrefab = Prefab("line", MakeStick<LineSquare>);
        });
        pfTriangle = Prefab("triangle", go =>
        {
            Board(go);
            go.AddComponent<TriangleController>().linePrefab = Prefab("line", MakeStick<LineTriangle>);
        });

        // These two are held in no field and are registered under a resource path, so they can
        // only be found by that path.
        EngineHost.RegisterPrefab("Prefabs/pToast", Prefab("pToast", go =>
            go.AddComponent<ToastMessage>().lblMessage = Label(go.transform, "lblMessage", "")));
        EngineHost.RegisterPrefab("Prefabs/pRate", Prefab("pRate", go => Label(go.transform, "lblRate", "Rate us")));

        // Only the builder delegates are stored, so a scene is built afresh every time it is
        // loaded.
        EngineHost.RegisterScene("MenuScene", BuildMenu);
        EngineHost.RegisterScene("MainScene", BuildMain);
    }

    // ---------------- helpers: one per repeated shape ----------------

    /// <summary>A blank placeholder sprite, named so the screen print tells the art apart.</summary>
    static Sprite Spr(string name)
    {
        Sprite s;
        if (!sprites.TryGetValue(name, out s))
        {
            // Each sprite is a 1x1 texture with its pivot at the centre and 100 pixels per unit,
            // so only the name tells one sprite from another.
            s = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f), 100);
            s.name = name;
            sprites[name] = s;
        }
        return s;
    }

    /// <summary>A new object at (x, y) under parent; without a parent it is an inactive root.</summary>
    static GameObject Node(Transform parent, string name, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        // A root is deactivated before anything is added to it, so its components and children
        // stay asleep until it is activated. Children keep their own active flag and follow the
        // root.
        if (parent == null) go.SetActive(false);
        else go.transform.SetParent(parent, false);
        // The position is set after parenting, so x and y are offsets from the parent.
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    static Text Label(Transform parent, string name, string text, float x = 0, float y = 0)
    {
        var label = Node(parent, name, x, y).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static Image Picture(Transform parent, string name, string sprite, float x = 0, float y = 0)
    {
        var image = Node(parent, name, x, y).AddComponent<Image>();
        // A null sprite leaves the Image blank; itemHelp's imgIcon and the win panel's imgShare
        // are built this way.
        if (sprite != null) image.sprite = Spr(sprite);
        return image;
    }

    static Button Btn(Transform parent, string name, float x = 0, float y = 0)
    {
        var go = Node(parent, name, x, y);
        // Every button also carries an Image. Callers get the Button back and reach its object
        // through it.
        go.AddComponent<Image>();
        return go.AddComponent<Button>();
    }

    /// <summary>
    /// A matchstick: a transparent click target holding the stick image (wired to imgLine). Upright at
    /// angle 0; LineController.Awake adds the Button.
    /// </summary>
    static GameObject Stick<T>(Transform parent, string name, float x = 0, float y = 0, float angle = 0) where T : LineController
    {
        var go = Node(parent, name, x, y);
        // The angle is set before the stick parts are added. At 0 the stick stands upright, and at
        // 90 it lies flat, as the digit's top, centre and bottom do.
        go.transform.eulerAngles = new Vector3(0, 0, angle);
        MakeStick<T>(go);
        return go;
    }

    static void MakeStick<T>(GameObject go) where T : LineController
    {
        // The stick's own Image is fully transparent (alpha 0) and only catches clicks. What shows
        // is the child imgLine, which starts on the stick_on sprite, the same object as sprEna.
        go.AddComponent<Image>().color = new Color(0, 0, 0, 0);
        var line = go.AddComponent<T>();
        line.imgLine = Picture(go.transform, "imgLine", "stick_on");
        line.sprEna = Spr("stick_on");
        line.sprDis = Spr("stick_off");
    }

    static GameObject Prefab(string name, Action<GameObject> build)
    {
        // Because the root starts inactive, nothing the builder adds runs Awake. MakePrefab then
        // lifts the root out of the scene as an asset.
        var root = Node(null, name);
        build(root);
        return EngineHost.MakePrefab(root);
    }

    static GameObject SceneRoot(string name)
    {
        var go = Node(null, name);
        // Only scene roots go into Roots, which NewScene clears and ActivateRoots walks; prefab
        // roots never do.
        Roots.Add(go);
        return go;
    }

    /// <summary>Starts a scene's roots: a Canvas and the EventSystem that gates taps.</summary>
    static EventSystem NewScene(out GameObject canvas)
    {
        // EngineHost.LoadScene has already destroyed the old scene's objects before calling the
        // builder, so clearing only drops their references. From here on, Roots holds just this
        // scene's Canvas and EventSystem.
        Roots.Clear();
        canvas = SceneRoot("Canvas");
        canvas.AddComponent<Canvas>();
        // The Canvas is added to Roots before the EventSystem, so it is activated first.
        return SceneRoot("EventSystem").AddComponent<EventSystem>();
    }

    static void ActivateRoots()
    {
        // Roots is copied first, so a change to it during an Awake or OnEnable cannot break the
        // loop. Activating the Canvas wakes everything under it in one pass.
        foreach (var go in Roots.ToArray()) go.SetActive(true);
    }

    // ---------------- prefabs ----------------

    static void BuildItemHelp(GameObject go)
    {
        var item = go.AddComponent<ItemHelp>();
        // The icon at x -300 and the detail text at x 50 sit side by side. The icon starts without
        // a sprite.
        item.imgIcon = Picture(go.transform, "imgIcon", null, -300);
        item.lblDetail = Label(go.transform, "lblDetail", "", 50);
        item.sprDone = Spr("help_done");
        item.sprFail = Spr("help_fail");
        // clDone is green and ClFail is red.
        item.clDone = new Color(0.2f, 0.8f, 0.2f);
        item.ClFail = new Color(0.9f, 0.2f, 0.2f);
    }

    /// <summary>One seven-segment digit.</summary>
    static GameObject Digit(Transform parent, string name, float x)
    {
        var go = Node(parent, name, x);
        var t = go.transform;
        var digit = go.AddComponent<NumberController>();
        // Top, centre and bottom lie flat (angle 90) at y 150, 0 and -150. The four upright sides
        // sit at x ±75 and y ±75, halfway between them.
        digit.pTop = Stick<LineController>(t, "pTop", 0, 150, 90);
        digit.pLeftTop = Stick<LineController>(t, "pLeftTop", -75, 75);
        digit.pRightTop = Stick<LineController>(t, "pRightTop", 75, 75);
        digit.pCenter = Stick<LineController>(t, "pCenter", 0, 0, 90);
        digit.pLeftBot = Stick<LineController>(t, "pLeftBot", -75, -75);
        digit.pRightBot = Stick<LineController>(t, "pRightBot", 75, -75);
        digit.pBot = Stick<LineController>(t, "pBot", 0, -150, 90);
        return go;
    }

    static void BuildEquation(GameObject go)
    {
        // A number of one or two digits; ResultController drops numY for a single digit.
        var number = Prefab("num", n =>
        {
            n.AddComponent<LayoutElement>();
            var result = n.AddComponent<ResultController>();
            // The two digits sit 240 apart, at x -120 and 120 around the number's centre.
            result.numX = Digit(n.transform, "numX", -120);
            result.numY = Digit(n.transform, "numY", 120);
        });
        // An operator sign; the script renames it EXPRESSION and reads the stick named img135.
        var sign = Prefab("expression", e =>
        {
            e.AddComponent<LayoutElement>();
            var op = e.AddComponent<ExpressionController>();
            // All four sticks are centred at the same point and turned 0, 45, 90 and 135 degrees,
            // so they cross one another.
            op.img0 = Stick<LineController>(e.transform, "img0", 0, 0, 0);
            op.img45 = Stick<LineController>(e.transform, "img45", 0, 0, 45);
            op.img90 = Stick<LineController>(e.transform, "img90", 0, 0, 90);
            op.img135 = Stick<LineController>(e.transform, "img135", 0, 0, 135);
        });

        // The children are made in sibling order pVeA, pEqual, pVeB: the left side at x -400, the
        // equal sign at 0 and the right side at 400.
        var eq = go.AddComponent<EquaitonController>();
        eq.pVeA = Side(go.transform, "pVeA", -400, number, sign);
        var equal = Node(go.transform, "pEqual");
        equal.AddComponent<LayoutElement>();
        var sticks = equal.AddComponent<EqualController>();
        // The equal sign is two flat sticks, 80 apart, at y 40 and -40.
        sticks.imgUp = Stick<LineController>(equal.transform, "imgUp", 0, 40, 90);
        sticks.imgDown = Stick<LineController>(equal.transform, "imgDown", 0, -40, 90);
        eq.pEqual = equal;
        // Both sides are handed the same num and expression assets.
        eq.pVeB = Side(go.transform, "pVeB", 400, number, sign);
    }

    static GameObject Side(Transform parent, string name, float x, GameObject number, GameObject sign)
    {
        var go = Node(parent, name, x);
        go.AddComponent<LayoutElement>();
        var side = go.AddComponent<VeController>();
        // pResult and pExpres hold the prefab assets themselves, not instances under the side.
        side.pResult = number;
        side.pExpres = sign;
        return go;
    }

    /// <summary>A square or triangle board: nothing but the sticks its script makes from linePrefab.</summary>
    static void Board(GameObject go)
    {
        go.AddComponent<Image>().sprite = Spr("board");
    }

    // ---------------- panels shared by both scenes ----------------

    static GameObject ShopPanel(Transform parent)
    {
        var go = Node(parent, "pShop");
        var shop = go.AddComponent<ShopBuy>();
        // Everything visible hangs under pContain, which is also handed to the script; pShop has
        // no other child.
        var c = Node(go.transform, "pContain").transform;
        shop.pContain = c.gameObject;
        Label(c, "lblTitle", "Get more hints", 0, 550);
        shop.imgGetHint = Picture(c, "imgGetHint", "hint_icon", -120, 430);
        shop.lblNumHint = Label(c, "lblNumHint", "", 60, 430);

        // The buttons run down the panel 150 apart (280, 130, -20, -170). The no-ads and restore
        // pair sits side by side at -320, and play is at -480.
        shop.btnBuy = Btn(c, "btnBuy", 0, 280);
        // The price labels are children of their buttons, so they move with them.
        shop.lblSmallIAP = Label(shop.btnBuy.transform, "lblSmallIAP", "");
        shop.btnBuyBig = Btn(c, "btnBuyBig", 0, 130);
        shop.lblBigIAP = Label(shop.btnBuyBig.transform, "lblBigIAP", "");

        shop.btnVideo = Btn(c, "btnVideo", 0, -20);
        var v = shop.btnVideo.transform;
        shop.imgVideo = Picture(v, "imgVideo", "video", -150);
        // The time label takes the icon's own spot at x -150 on the video button; lblTimeShare
        // does the same with imgShare below.
        shop.lblTimeVideo = Label(v, "lblTimeVideo", "", -150);
        // The count badge sits at (-100, 40) inside the video button, and lblNumVideo is centred
        // on it.
        shop.imgNumVideo = Picture(v, "imgNumVideo", "badge", -100, 40);
        shop.lblNumVideo = Label(shop.imgNumVideo.transform, "lblNumVideo", "");
        shop.lblVideo = Label(v, "lblVideo", "", 60);

        shop.btnShare = Btn(c, "btnShare", 0, -170);
        var s = shop.btnShare.transform;
        shop.imgShare = Picture(s, "imgShare", "share", -150);
        shop.lblTimeShare = Label(s, "lblTimeShare", "", -150);
        shop.lblShare = Label(s, "lblShare", "", 60);

        shop.btnNoAds = Btn(c, "btnNoAds", -160, -320);
        shop.btnRestoreAds = Btn(c, "btnRestoreAds", 160, -320);
        shop.btnPlay = Btn(c, "btnPlay", 0, -480);
        return go;
    }

    static GameObject GetHintPanel(Transform parent)
    {
        var go = Node(parent, "pGetHint");
        // The panel has no children, only its script and pfHint, so Register must have filled
        // pfHint before a scene is built.
        go.AddComponent<GetHint>().pfHint = pfHint;
        return go;
    }

    // ---------------- MenuScene ----------------

    static void BuildMenu()
    {
        GameObject canvas;
        var events = NewScene(out canvas);

        // SceneMenu and all its fields are set while the root is still inactive. SceneMenu's Awake
        // therefore sees every field when ActivateRoots runs.
        var go = Node(canvas.transform, "pMenu");   // renamed MENU_CONTAINER by SceneMenu
        var m = go.transform;
        Label(m, "lblTitle", "Matchstick Puzzle", 0, 600);
        var menu = go.AddComponent<SceneMenu>();
        menu.btnPlay = Btn(m, "btnPlay", 0, 150);
        menu.btnShop = Btn(m, "btnShop", 0, 0);
        // The four small buttons form a bottom row at y -650, 220 apart, from x -330 to 330.
        menu.btnRate = Btn(m, "btnRate", -330, -650);
        menu.btnLeader = Btn(m, "btnLeader", -110, -650);
        menu.btnShare = Btn(m, "btnShare", 110, -650);
        menu.btnInfo = Btn(m, "btnInfo", 330, -650);
        // The panels are made after the buttons, in the sibling order info, shop, get-hint, so
        // each later panel draws over the earlier ones.
        menu.pInfo = InfoPanel(m);
        menu.pShop = ShopPanel(m);
        menu.pGetHint = GetHintPanel(m);
        // The EventSystem is a separate root, so the script gets it through this field rather than
        // from its own hierarchy.
        menu.myEventSystem = events;

        // Awake and OnEnable run only now: first on the Canvas tree, then on the EventSystem.
        ActivateRoots();
    }

    static GameObject InfoPanel(Transform parent)
    {
        var go = Node(parent, "pInfo");
        var info = go.AddComponent<MenuInfo>();
        var c = Node(go.transform, "pContain").transform;
        info.pContain = c.gameObject;
        Label(c, "lblTitle", "Info", 0, 300);
        info.btnFacebook = Btn(c, "btnFacebook", -200, 120);
        info.btnMore = Btn(c, "btnMore", 200, 120);
        info.btnDonate = Btn(c, "btnDonate", -200, -40);
        info.btnFeedback = Btn(c, "btnFeedback", 200, -40);
        info.btnPlay = Btn(c, "btnPlay", 0, -250);
        return go;
    }

    // ---------------- MainScene ----------------

    static void BuildMain()
    {
        GameObject canvas;
        var events = NewScene(out canvas);

        var go = Node(canvas.transform, "pContainer");   // renamed CONTAINER_CONTROLLER by its script
        var t = go.transform;
        var cc = go.AddComponent<ContainerController>();
        // As in the menu, the container reaches the separate EventSystem root only through this
        // field.
        cc.myEventSystem = events;

        cc.lblLevel = Label(t, "lblLevel", "", 0, 860);
        // The top bar sits at y 860: back and help on the left at -460 and -320, ask and sound on
        // the right at 320 and 460.
        cc.btnBack = Btn(t, "btnBack", -460, 860);
        cc.btnHelp = Btn(t, "btnHelp", -320, 860);
        cc.btnAsk = Btn(t, "btnAsk", 320, 860);
        cc.btnSound = Btn(t, "btnSound", 460, 860);
        // SoundButton goes on the same object as btnSound's Button and Image. Its icon is a
        // separate child that starts on the same Sprite object as sprEnable.
        var sound = cc.btnSound.gameObject.AddComponent<SoundButton>();
        sound.sprEnable = Spr("sound_on");
        sound.sprDisable = Spr("sound_off");
        sound.imgIcon = Picture(cc.btnSound.transform, "imgIcon", "sound_on");

        // The map holds only the board (it destroys all its children on each level), so the texts sit beside it.
        var map = Node(t, "pMap", 0, 150).AddComponent<MapController>();   // renamed MAP_CONTROLLER
        // Both labels are parented to the container, not the map, so they survive the map clearing
        // its children.
        map.lblDescribe = Label(t, "lblDescribe", "", 0, 640);
        map.lblNumCondi = Label(t, "lblNumCondi", "", 0, 560);
        // The map and the hint panel are given the same three board prefab assets.
        map.equation = pfEquation;
        map.square = pfSquare;
        map.triangle = pfTriangle;
        cc.pMap = map.gameObject;

        // The two stock rows sit 120 apart, at y 60 and -60, with pSContainer at the stock's
        // centre.
        var stock = Node(t, "pStock", 0, -450).AddComponent<StockController>();   // renamed STOCK_CONTROLLER
        stock.imgMatch = pfMatch;
        stock.pRow1 = Node(stock.transform, "pRow1", 0, 60);
        stock.pRow2 = Node(stock.transform, "pRow2", 0, -60);
        stock.pSContainer = Node(stock.transform, "pSContainer");
        // The stock is handed only to the map; the container gets no reference to it.
        map.pStock = stock.gameObject;

        cc.pBottom = Node(t, "pBottom", 0, -820);
        var b = cc.pBottom.transform;
        cc.btnReset = Btn(b, "btnReset", -300);
        cc.btnHint = Btn(b, "btnHint");
        cc.imgIconHint = Picture(cc.btnHint.transform, "imgIconHint", "hint_icon");
        // The hint-count badge sits at (60, 60) on the hint button, with lblNumHint as its child.
        cc.pNumHint = Picture(cc.btnHint.transform, "pNumHint", "badge", 60, 60).gameObject;
        cc.lblNumHint = Label(cc.pNumHint.transform, "lblNumHint", "");
        cc.btnVideo = Btn(b, "btnVideo", 300);
        // The video count has no badge object; its label sits directly at (60, 60) on the video
        // button.
        cc.lblNumVideo = Label(cc.btnVideo.transform, "lblNumVideo", "", 60, 60);

        // Each panel is a later sibling than the one before, so it draws over it: get-hint ends on
        // top and help at the bottom.
        cc.pHelp = HelpPanel(t);
        cc.pHint = HintPanel(t);
        cc.pWin = WinPanel(t);
        cc.pShop = ShopPanel(t);
        cc.pTutorial = TutorialPanel(t);
        cc.pGetHint = GetHintPanel(t);

        ActivateRoots();
    }

    static GameObject HelpPanel(Transform parent)
    {
        var go = Node(parent, "pHelp");
        var help = go.AddComponent<MainHelp>();
        var c = Node(go.transform, "pContain").transform;
        help.pContain = c.gameObject;
        Label(c, "lblTitle", "Help", 0, 300);
        help.pContent = Node(c, "pContent", 0, 100);
        help.btnOke = Btn(c, "btnOke", 0, -300);
        help.itemHelp = pfItemHelp;
        return go;
    }

    static GameObject HintPanel(Transform parent)
    {
        var go = Node(parent, "pHint");   // renamed NAME_HINT_PANEL by MainHint
        var hint = go.AddComponent<MainHint>();
        hint.pBG = Node(go.transform, "pBG");
        // The background is 1000 by 560. Its title and OK button sit 340 above and 340 below its
        // centre.
        hint.pBG.GetComponent<RectTransform>().sizeDelta = new Vector2(1000, 560);
        Label(hint.pBG.transform, "lblTitle", "Hint", 0, 340);
        hint.pContain = Node(hint.pBG.transform, "pContain");
        hint.btnOke = Btn(hint.pBG.transform, "btnOke", 0, -340);
        hint.square = pfSquare;
        hint.equation = pfEquation;
        hint.triangle = pfTriangle;
        return go;
    }

    static GameObject WinPanel(Transform parent)
    {
        var go = Node(parent, "pWin");
        var win = go.AddComponent<MainWin>();
        var c = Node(go.transform, "pContain").transform;
        win.pContain = c.gameObject;
        win.lblLevel = Label(c, "lblLevel", "", 0, 450);
        // The screenshot is fitted to its parent's height: btnShare frames it.
        win.btnShare = Btn(c, "btnShare", 0, 150);
        // This 720 by 402 size gives the frame that the screenshot's height is fitted to. imgShare
        // starts with no sprite.
        win.btnShare.GetComponent<RectTransform>().sizeDelta = new Vector2(720, 402);
        win.imgShare = Picture(win.btnShare.transform, "imgShare", null);
        win.pHint = Node(c, "pHint", 0, -150);
        win.imgIconHint = Picture(win.pHint.transform, "imgIconHint", "hint_icon", -50);
        win.lblHint = Label(win.pHint.transform, "lblHint", "", 50);
        win.btnHome = Btn(c, "btnHome", -250, -350);
        win.btnReset = Btn(c, "btnReset", 0, -350);
        win.btnPlay = Btn(c, "btnPlay", 250, -350);
        return go;
    }

    static GameObject TutorialPanel(Transform parent)
    {
        // Drawn over the game's own help button: the tutorial's btnHelp stands in for it.
        var go = Node(parent, "pTutorial");
        var tutorial = go.AddComponent<MainTutorial>();
        var t = go.transform;
        // The highlight and the tutorial's help button take the game's help button spot at (-320,
        // 860). The arrow sits 120 below it, and the hand is at (-260, 780).
        tutorial.imgActive = Picture(t, "imgActive", "highlight", -320, 860);
        tutorial.btnHelp = Btn(t, "btnHelp", -320, 860);
        tutorial.imgArrow = Picture(t, "imgArrow", "arrow", -320, 740);
        tutorial.imgHand = Picture(t, "imgHand", "hand", -260, 780);
        return go;
    }
}
