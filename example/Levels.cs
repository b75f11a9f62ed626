using UnityEngine;
using UnityEngine.UI;
using external;
using static Build;

/// <summary>
/// The level scenes lv1 to lv20: the map, the level's enemies and the gameplay canvas.
/// </summary>
static class Levels
{
    // Meat budget and the enemies' unit IDs, one row a level.
    static readonly (int meat, int[] enemies)[] s_Levels =
    {
        (40, new[] { 1 }),
        (50, new[] { 1, 1 }),
        (60, new[] { 1, 2 }),
        (70, new[] { 1, 1, 2 }),
        (80, new[] { 2, 2, 1, 1 }),
        (90, new[] { 3 }),
        (100, new[] { 1, 1, 3 }),
        (110, new[] { 2, 2, 3 }),
        (120, new[] { 3, 3 }),
        (130, new[] { 4 }),
        (140, new[] { 1, 1, 1, 4 }),
        (150, new[] { 2, 2, 4 }),
        (160, new[] { 3, 3, 2 }),
        (170, new[] { 4, 3 }),
        (180, new[] { 4, 4 }),
        (190, new[] { 3, 3, 3, 2 }),
        (200, new[] { 4, 4, 1, 1 }),
        (210, new[] { 4, 4, 2, 2 }),
        (220, new[] { 4, 4, 3 }),
        (240, new[] { 4, 4, 4 }),
    };

    static readonly System.Type[] s_LevelScripts =
    {
        typeof(GameLevel1), typeof(GameLevel2), typeof(GameLevel3), typeof(GameLevel4), typeof(GameLevel5),
        typeof(GameLevel6), typeof(GameLevel7), typeof(GameLevel8), typeof(GameLevel9), typeof(GameLevel10),
    };

    const float MAP_WIDTH = 40;
    const float MAP_HEIGHT = 24;

    public static void Build(int level)
    {
        Cam(10);

        // The map, behind the units; its collider takes the taps.
        GameObject map = Obj("Background");
        Background background = map.AddComponent<Background>();
        SpriteRenderer backgroundSprite = SpriteObj("BackgroundSprite", map.transform, Art.Get("background", MAP_WIDTH, MAP_HEIGHT), 0, 0, 2);
        backgroundSprite.gameObject.AddComponent<BoxCollider>().size = new Vector3(MAP_WIDTH, MAP_HEIGHT, 0.1f);
        SpriteRenderer boundary = SpriteObj("Boundary", map.transform, Art.Get("boundary", 0.2f, MAP_HEIGHT), 0, 0, 1.9f);
        Set(background, "m_BackgroundSprite", backgroundSprite);
        Set(background, "m_BoundarySprite", boundary);

        Obj("SoldierModelLoader").AddComponent<SoldierModelLoader>();
        Obj("GameController").AddComponent<GameController>();
        Canvas();

        System.Type script = level <= s_LevelScripts.Length ? s_LevelScripts[level - 1] : typeof(GameLevelBase);
        GameLevelBase gameLevel = (GameLevelBase)Obj("GameLevel").AddComponent(script);
        Set(gameLevel, "m_CurrentLevel", level);
        gameLevel.MaxMeat = s_Levels[level - 1].meat;

        // Enemies stand right of the boundary, three to a column, facing left.
        int[] enemies = s_Levels[level - 1].enemies;
        for (int i = 0; i < enemies.Length; i++)
        {
            string path = "Units/Hero_" + enemies[i].ToString("D2");
            SoldierComponent enemy = Object.Instantiate(Resources.Load<SoldierComponent>(path));
            enemy.name = "Enemy_" + enemies[i].ToString("D2");
            enemy.Side = Side.Enemy;
            float x = 5 + 3 * (i / 3);
            float y = -4 + 4 * (i % 3);
            enemy.transform.position = new Vector3(x, y, Mathf.Lerp(-0.5f, 1f, (y + MAP_HEIGHT / 2) / MAP_HEIGHT));
        }
    }

    /// <summary>
    /// The gameplay canvas: each level scene has one, and the first is the one the game keeps.
    /// </summary>
    static void Canvas()
    {
        GameObject root = Obj("GameplayCanvas");
        GameplayCanvas canvas = root.AddComponent<GameplayCanvas>();

        // The map's touches: pan and zoom the camera within these limits.
        GameObject touch = Obj("TouchPanel", root.transform);
        touch.AddComponent<AudioSource>();
        TouchManager touchManager = touch.AddComponent<TouchManager>();
        touchManager.cameraMinPos = new Vector2(-4, -2);
        touchManager.cameraMaxPos = new Vector2(4, 2);
        touchManager.moveSpeed = 2.5f;
        touchManager.zoomSpeed = 1f;
        touchManager.maxOrthosize = 2f;
        Set(canvas, "m_TouchManager", touchManager);

        // Top menu: the level and its navigation; shown, so its toggle is flipped (y scale -1).
        Transform top = Obj("TopMenu", root.transform, 400, 450).transform;
        Set(canvas, "m_TopMenu", top);
        Set(canvas, "m_TopMenuShowPos", Obj("TopMenuShowPos", root.transform, 400, 450).transform);
        Set(canvas, "m_TopMenuHidePos", Obj("TopMenuHidePos", root.transform, 400, 550).transform);
        Set(canvas, "m_TextLevel", Label("TextLevel", top, "Level 1"));
        Btn("Home", top, "Home", canvas.onBackHome, -340);
        Btn("PrevLevel", top, "<", canvas.previousLevel, -150);
        Btn("NextLevel", top, ">", canvas.nextLevel, 150);
        Button topToggle = Btn("TopMenuToggle", root.transform, "Top menu", canvas.onButtonShowHideTopMenu, 760, 400);
        topToggle.transform.localScale = new Vector3(1, -1, 1);
        Set(canvas, "m_ButtonShowHideTopMenu", topToggle.transform);

        // Bottom menu: cards, meat and head count, play and clear, boosts; shown, so its toggle
        // is turned to 90 degrees.
        Transform sub = Obj("BottomMenu", root.transform, 400, 40).transform;
        Set(canvas, "m_SubMenu", sub);
        Set(canvas, "m_SubMenuShowPos", Obj("BottomMenuShowPos", root.transform, 400, 40).transform);
        Set(canvas, "m_SubMenuHidePos", Obj("BottomMenuHidePos", root.transform, 400, -60).transform);
        RectTransform cards = Rect("Cards", sub, -250, 0);
        Set(canvas, "m_ItemContainer", cards);
        Set(canvas, "m_CardTemplate", Card(cards));
        Set(canvas, "m_TextMeatCount", Label("TextMeat", sub, "0", -60, 0));
        Set(canvas, "m_TextSoldierCount", Label("TextCount", sub, "0/0", 0, 0));
        Set(canvas, "m_ButtonPlay", Btn("Play", sub, "Play", canvas.onButtonPlay, 80, 0));
        Btn("Clear", sub, "Clear", canvas.onClearSoldier, 160, 0);
        Boost<AddCoinBtn, AddCoinIAPBtn>("AddCoin", sub, 250, 100);
        Boost<AddHeadCntBtn, AddHeadCntIAPBtn>("AddHeadCnt", sub, 340, 2);
        Button subToggle = Btn("BottomMenuToggle", root.transform, "Bottom menu", canvas.onButtonShowHideSubMenu, 760, 100);
        subToggle.transform.localEulerAngles = new Vector3(0, 0, 90);
        Set(canvas, "m_ButtonShowHideSubMenu", subToggle.transform);

        GameObject endPanel = GameEndPanel(root.transform);
        Set(canvas, "m_GameEnd", endPanel);

        // The lock screen of a level out of reach.
        GameObject lockPanel = Obj("GameLock", root.transform, 400, 240);
        lockPanel.AddComponent<Cover>();
        GameLock gameLock = lockPanel.AddComponent<GameLock>();
        Label("Message", lockPanel.transform, "Level locked", 0, 80);
        Set(canvas, "m_TextLevelLock", Label("TextLevelLock", lockPanel.transform, "", 0, 40));
        Btn("OK", lockPanel.transform, "OK", gameLock.onButtonOK, -100, -60);
        canvas.unlockBtn = IAPButton<UnlockLevelBtn>("UnlockLevelBtn", lockPanel.transform, 100, 100, -60);
        lockPanel.SetActive(false);
        Set(canvas, "m_GameLock", lockPanel);

        // The top menu is drawn over the lock screen, so its arrows still page through the
        // levels; the end panel over both.
        top.SetAsLastSibling();
        endPanel.transform.SetAsLastSibling();
    }

    /// <summary>
    /// The card template: its button selects, its price text is the label, "Selected" marks it.
    /// </summary>
    static SoldierCard Card(Transform parent)
    {
        GameObject go = Obj("Card", parent);
        go.AddComponent<Button>();
        SoldierCard card = go.AddComponent<SoldierCard>();
        Set(card, "m_Image", Img("Image", go.transform));
        Set(card, "m_Price", Label("Price", go.transform, ""));
        GameObject selected = Label("Selected", go.transform, "selected", 0, 40).gameObject;
        selected.SetActive(false);
        Set(card, "m_SelectImage", selected);
        go.SendMessage("OnValidate");
        card.GetComponent<Button>().onClick.AddPersistentListener(card.onSelect);
        return card;
    }

    static GameObject GameEndPanel(Transform parent)
    {
        GameObject go = Obj("GameEnd", parent, 400, 240);
        go.AddComponent<Cover>();
        GameEnd end = go.AddComponent<GameEnd>();
        Set(end, "m_TextTitle", Label("Title", go.transform, "", 0, 150));
        Label("DiamondLabel", go.transform, "Diamonds", -60, 100);
        Text total = Label("TotalDiamond", go.transform, "", 60, 100);
        Set(end, "m_TextTotalDiamond", total);
        Set(end, "m_TextBonusDiamond", Label("BonusDiamond", go.transform, "", 0, 50));
        Button next = Btn("Next", go.transform, "Next level", end.onBtnNextLevel, 120, -100);
        Set(end, "m_TextButtonPlay", next.GetComponentInChildren<Text>());
        Btn("EndHome", go.transform, "Home", end.onBtnHome, -120, -100);

        // The video bonus: its glow, and the diamonds that fly to the total.
        GameObject add = Obj("AddDiamondBtn", go.transform, 0, -20);
        add.AddComponent<Button>();
        Text addText = Label("Text", add.transform, "+ 100");
        AddDiamondBtn addDiamond = add.AddComponent<AddDiamondBtn>();
        add.SendMessage("OnValidate");
        Set(addDiamond, "m_Effect", Img("Effect", add.transform).gameObject);
        FlyingDiamondInitor flying = Obj("FlyingDiamonds", add.transform).AddComponent<FlyingDiamondInitor>();
        GameObject diamond = Img("Diamond", flying.transform, Art.Get("diamond", 1, 1)).gameObject;
        diamond.SetActive(false);
        Set(flying, "m_DiamondTemplate", diamond);
        Set(flying, "m_Target", total.transform);
        Set(addDiamond, "m_anim", flying);
        Set(end, "m_TextButtonBonus", addText);

        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// A video boost and, beside it under one parent, its IAP button that takes its place once
    /// the video is used.
    /// </summary>
    static void Boost<TVideo, TIAP>(string name, Transform parent, float x, int iapValue)
        where TVideo : RewardReceiver where TIAP : CustomIAPButton
    {
        Transform holder = Obj(name, parent, x, 0).transform;
        GameObject video = Obj(name + "Btn", holder);
        video.AddComponent<Button>();
        Label("Text", video.transform, "");
        video.AddComponent<TVideo>();
        video.SendMessage("OnValidate");
        IAPButton<TIAP>(name + "IAPBtn", holder, iapValue);
    }

    /// <summary>
    /// A store button: two child texts, the amount then the price; OnValidate stores its product.
    /// </summary>
    static Button IAPButton<T>(string name, Transform parent, int value, float x = 0, float y = 0) where T : CustomIAPButton
    {
        GameObject go = Obj(name, parent, x, y);
        Button button = go.AddComponent<Button>();
        Label("Amount", go.transform, "");
        Label("Price", go.transform, "", 0, -20);
        T iap = go.AddComponent<T>();
        Set(iap, "m_valueAdd", value);
        go.SendMessage("OnValidate");
        return button;
    }
}
