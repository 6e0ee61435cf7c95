/*
 * Builds every scene and prefab the game loads, as code that creates objects and assigns the
 * fields the game's components read. Register first builds and registers the prefabs, then
 * registers one builder per scene name, so the engine can run a builder each time that scene
 * loads. Each scene builder assembles its hierarchy under an inactive root, wires the named
 * children and windows, lets Build.Fill give every field still unassigned a blank child, and only
 * then activates the root. The Boosters array keeps the four booster slots in one order across the
 * Home and Game scenes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;
using static Build;

/// <summary>
/// What each scene and prefab of the game holds, built as the Unity editor would have saved it.
/// Positions are world units: the game camera shows 792 x 1408 units around (0, 0).
/// </summary>
static class Scenes
{
    /// <summary>
    /// Slot order shared by the Home play-level slots, the preferential store items and the Game
    /// booster bar; slot i always gets Boosters[i].
    /// </summary>
    static readonly ItemType[] Boosters = { ItemType.AddFiveBubble, ItemType.SuperAimer, ItemType.RainbowBubble, ItemType.GuanyinStone };

    public static void Register()
    {
        // Prefabs are built first because BuildHome loads three of them by path with
        // Resources.Load.
        BuildPrefabs();
        Engine.RegisterScene("Loading", BuildLoading);
        Engine.RegisterScene("Home", BuildHome);
        Engine.RegisterScene("Game", BuildGame);
    }

    static void BuildPrefabs()
    {
        // Each Prefab call builds its object inactive, fills the fields left unassigned, registers
        // it under its path and returns it, named after the last path segment.
        Prefab("Prefabs/UI/YimaoGiftPanel", go =>
        {
            var yimao = go.AddComponent<YimaoGiftManager>();
            yimao.buyButton = Add<Button>(go.transform, "BuyButton");
            yimao.closeButton = Add<Button>(go.transform, "CloseButton");
            Label(go.transform, "Title", "Yimao Gift");
        });
        // An empty builder still yields a registered prefab: a bare object named after the last
        // path segment.
        Prefab("Prefabs/UI/LevelHighlight", go => { });
        Prefab("Prefabs/UI/LevelButton", go =>
        {
            go.AddComponent<Button>();
            var button = go.AddComponent<LevelButtonController>();
            button.starGoArr = Stars(go.transform);
        });
        Prefab("Prefabs/UI/Avatar", go => { });
        // Each lantern colour maps to the super bubble that its prefab's Lantern carries, giving
        // four prefabs named Lantern_Red, Lantern_Green and so on.
        var lanterns = new Dictionary<string, BubbleTypeEnum>
        {
            { "Red", BubbleTypeEnum.SUPER_BUBBLE_BOMB }, { "Green", BubbleTypeEnum.SUPER_BUBBLE_SNAKE },
            { "Yellow", BubbleTypeEnum.SUPER_BUBBLE_FIREWORK }, { "Blue", BubbleTypeEnum.SUPER_BUBBLE_HORZ },
        };
        foreach (var pair in lanterns)
            Prefab("Prefabs/Game/Lantern/Lantern_" + pair.Key, go => go.AddComponent<Lantern>().type = pair.Value);
    }

    /// <summary>A text standing for art, so that show prints it while it is visible.</summary>
    static Text Label(Transform parent, string name, string text)
    {
        // The text itself stands for art, so show prints it while the label is visible.
        var label = Add<Text>(parent, name);
        label.text = text;
        return label;
    }

    static GameObject[] Stars(Transform parent)
    {
        // Star1, Star2 and Star3, each a "*" label, returned as the objects that a star array
        // expects.
        return Enumerable.Range(1, 3).Select(i => Label(parent, "Star" + i, "*").gameObject).ToArray();
    }

    static SpawnPool Pool(Transform parent, string poolName, IEnumerable<string> names, Action<GameObject> build = null)
    {
        var pool = Add<SpawnPool>(parent, poolName);
        pool.poolName = poolName;
        // Distinct drops duplicate names so that each pooled prefab is registered once, under a
        // path such as "Pools/BubblePool/Bubble".
        foreach (string name in names.Distinct())
            pool.prefabs.Add(Prefab("Pools/" + poolName + "/" + name, go => build?.Invoke(go)).transform);
        return pool;
    }

    static void BuildLoading()
    {
        // The root stays inactive while it is assembled and filled, and is activated last, so
        // components start with every field assigned.
        var root = Node(null, "Kept", 0, 0, false);
        var t = root.transform;
        var windows = Node(t, "Windows").transform;
        var insufficientCoin = Window(windows, "InSufficientCoin");
        var coinStore = Window(windows, "CoinStore", true, true);
        // Five store packs, each object named after its CoinItemType and carrying its own Button.
        foreach (CoinItemType type in new[] { CoinItemType.Coin_200, CoinItemType.Coin_700, CoinItemType.Coin_1500, CoinItemType.Coin_3000, CoinItemType.Coin_5000 })
        {
            var item = Add<CoinItemController>(coinStore.transform, type.ToString());
            item.coinItemType = type;
            item.coinItemButton = item.gameObject.AddComponent<Button>();
        }
        var buyEnergy = Window(windows, "BuyEnergy");

        // These three windows are the ones handed to SingletonGameObject in
        // donnotDestroyCommonWindows.
        Add<SingletonGameObject>(t, "SingletonGameObject").donnotDestroyCommonWindows = new[] { insufficientCoin, coinStore, buyEnergy };
        Add<PlayerDataManager>(t, "PlayerDataManager");
        Add<CommonWindowManager>(t, "CommonWindowManager");
        Add<LoadingScreenManager>(t, "LoadingScreenManager");
        var alert = Add<AlertManager>(t, "AlertManager");
        // The text alert starts hidden.
        alert.textAlertController = Add<TextAlertController>(alert.transform, "TextAlert", 0, 0, false);
        Fill(root);
        root.SetActive(true);
    }

    static void BuildHome()
    {
        var root = Node(null, "Home", 0, 0, false);
        var t = root.transform;
        var startCanvas = Node(t, "StartCanvas");
        Label(startCanvas.transform, "StartButton", "Start");
        var homeCanvas = Node(t, "HomeCanvas");
        var h = homeCanvas.transform;

        var start = Add<StartSceneManager>(t, "StartSceneManager");
        start.startCanvasPanelGo = startCanvas;
        start.homeCanvasPanelGo = homeCanvas;
        // The exit prompt is a hidden child of the start canvas, with a title label so show prints
        // it once the prompt is opened.
        start.exitGamePanelGo = Node(startCanvas.transform, "ExitGame", 0, 0, false);
        Label(start.exitGamePanelGo.transform, "Title", "Exit the game?");

        var w = Node(t, "Windows").transform;
        var playLevel = Window(w, "PlayLevel");
        var daojuStore = Window(w, "DaojuStore");
        var home = Add<HomeManager>(t, "HomeManager");
        home.homeCanvasGo = homeCanvas;
        home.startCanvasGo = startCanvas;
        // Index order matters: index 3 (PreferentialStore) and index 5 (Setting) are read back
        // below by position.
        home.homeCommonWindows = new[] { playLevel, daojuStore, Window(w, "BeginnerGift"), Window(w, "PreferentialStore"), Window(w, "PreferentialReachUpper"), Window(w, "Setting") };
        // Audio settings live inside the Setting window, at index 5.
        Add<AudioSettingController>(home.homeCommonWindows[5].transform, "Audio");

        var ui = Add<HomeUIManager>(t, "HomeUIManager");
        ui.energyFullDisplayGo = Label(h, "EnergyFull", "Full").gameObject;
        ui.energyNotFullDisplayText = Add<Text>(h, "EnergyCountDown");
        ui.energyCountLabel = Add<Text>(h, "EnergyCount");
        ui.coinCountLabel = Add<Text>(h, "CoinCount");
        ui.starCountLabel = Add<Text>(h, "StarCount");
        ui.beginnerGiftBtnGo = Node(h, "BeginnerGiftButton");

        var map = Add<MapManager>(h, "Map");
        map.scrollRect = map.gameObject.AddComponent<ScrollRect>();
        map.levelInfoTrans = Node(map.transform, "LevelInfo").transform;
        // These loads find the prefabs that BuildPrefabs registered under the same paths.
        map.levelButtonPref = (GameObject)Resources.Load("Prefabs/UI/LevelButton");
        map.levelHighlightPref = (GameObject)Resources.Load("Prefabs/UI/LevelHighlight");
        map.avatarPref = (GameObject)Resources.Load("Prefabs/UI/Avatar");
        map.bigLevelGroupList = new List<BigLevelGroup>();
        for (int big = 1; big <= 10; big++)
        {
            // Chapters stack 1000 units apart, from Chapter1 at y 0 to Chapter10 at y 9000.
            var group = Add<BigLevelGroup>(map.levelInfoTrans, "Chapter" + big, 0, (big - 1) * 1000);
            group.bigLevel = big;
            // Levels zigzag: an odd s gives x 100 and an even s gives x -100, while y rises 90 per
            // level, so Level3 sits at (100, 270).
            group.smallLevelTransList = Enumerable.Range(1, 10).Select(s => Node(group.transform, "Level" + s, (s % 2) * 200 - 100, s * 90).transform).ToList();
            group.lockController = Add<LockController>(group.transform, "Lock");
            map.bigLevelGroupList.Add(group);
        }

        var play = Add<PlayLevelController>(t, "PlayLevelController");
        play.playLevelPanel = playLevel.gameObject;
        play.levelTitle = Add<Text>(playLevel.transform, "Title");
        play.playButton = Add<Button>(playLevel.transform, "PlayButton");
        // Play-level slots carry an unlock label; their types are then set by index from Boosters.
        play.daojuItemArr = Boosters.Select(type => Slot<HomeDaojuItemController>(playLevel.transform, type.ToString(), true)).ToArray();
        for (int i = 0; i < Boosters.Length; i++) play.daojuItemArr[i].type = Boosters[i];

        var store = Add<DaojuStoreUIManager>(t, "DaojuStoreUIManager");
        store.daojuStorePanelGo = daojuStore.gameObject;
        // Needs PlayerDataManager.Instance to return the manager that the Loading scene built, and
        // makes one button for each daojuItemList entry, named after its type.
        store.daojuItemButtonArr = PlayerDataManager.Instance().daojuItemList.Select(item =>
        {
            var button = Add<Button>(daojuStore.transform, item.type.ToString());
            // The price label sits three levels deep, under PriceBg and then CoinIcon.
            Add<Text>(Node(Node(button.transform, "PriceBg").transform, "CoinIcon").transform, "PriceLabel");
            return button;
        }).ToArray();

        var preferential = Add<PreferentialStoreManager>(t, "PreferentialStoreManager");
        var preferentialWindow = home.homeCommonWindows[3].transform;
        preferential.preferentialStoreBtn = Add<Button>(h, "PreferentialStoreButton");
        preferential.preferentialCountDownLabel = Add<Text>(preferentialWindow, "CountDown");
        preferential.preferentialCountDownLabel.gameObject.AddComponent<PreferentialCountDownTextController>();
        // One preferential item per booster, in Boosters order, named after its type.
        foreach (ItemType type in Boosters) Add<PreferentialItemController>(preferentialWindow, type.ToString()).type = type;

        Fill(root);
        root.SetActive(true);
    }

    static void BuildGame()
    {
        var root = Node(null, "Game", 0, 0, false);
        var t = root.transform;
        var mainCamera = Add<Camera>(t, "MainCamera");
        mainCamera.gameObject.AddComponent<CameraSizeController>();

        var w = Node(t, "Windows").transform;
        // The Win window cannot be closed, so it gets no close button.
        var win = Window(w, "Win", false);
        var winUI = win.gameObject.AddComponent<WinUI>();
        winUI.buyStarBtnTrans = Add<Button>(win.transform, "BuyStarButton").transform;
        Label(winUI.buyStarBtnTrans, "Label", "Buy 3 stars");
        winUI.starGoArr = Stars(win.transform);
        var purchase = Window(w, "InGamePurchase");

        var game = Add<GameManager>(t, "GameManager");
        // Order is Pause, Win, NoBubble, Lose, InGamePurchase; only Pause and InGamePurchase get
        // close buttons.
        game.gameCommonWindows = new[] { Window(w, "Pause"), win, Window(w, "NoBubble", false), Window(w, "Lose", false), purchase };
        game.gameUICamera = Add<Camera>(t, "UICamera");
        // The ready and go texts sit under a panel that starts hidden.
        game.readyGoPanelGo = Node(t, "ReadyGo", 0, 0, false);
        game.readyTxtTrans = Node(game.readyGoPanelGo.transform, "Ready").transform;
        game.goTxtTrans = Node(game.readyGoPanelGo.transform, "Go").transform;

        var grid = Add<GridManager>(t, "GridManager");
        // GridManager places the grid root at y 600, slides the lowest row onto y -250, and lets
        // dropped bubbles fall until they pass y -800.
        grid.gridRoot = Node(grid.transform, "GridRoot").transform;
        grid.gridRootTopTrans = Node(grid.transform, "GridRootTopTrans", 0, 600).transform;
        grid.gridBottomTrans = Node(grid.transform, "GridBottomTrans", 0, -250).transform;
        grid.destroyLineTrans = Node(grid.transform, "DestroyLineTrans", 0, -800).transform;

        var op = Add<OpManager>(t, "OpManager");
        op.firstShotPos = Node(op.transform, "FirstShotPos", 0, -560).transform;
        // The shot waiting at the centre sits at y -560, and the next shot sits left and lower at
        // (-160, -600).
        op.secondShotPos = Node(op.transform, "SecondShotPos", -160, -600).transform;

        var score = Add<ScoreManager>(t, "ScoreManager");
        score.targetTrans = Node(score.transform, "TargetTrans", -300, 640).transform;
        score.scoreProgressBar = Add<ScoreProgressBar>(score.transform, "ScoreProgressBar");
        score.scoreProgressBar.starGoArr = Stars(score.scoreProgressBar.transform);

        Add<LevelDataManager>(t, "LevelDataManager");
        Add<EffectManager>(t, "EffectManager");
        // One blank sprite for each distinct, non-null sprite name that any bubble type maps to.
        Add<BubbleFactory>(t, "BubbleFactory").bubbleSpriteArr = Enum.GetValues<BubbleTypeEnum>()
            .Select(BubbleUtility.GetSpriteNameByType).Where(n => n != null).Distinct().Select(Sprite.Blank).ToArray();
        var aimer = Add<AimerManager>(t, "AimerManager");
        aimer.lineWidth = 3;
        aimer.textureScale = 1;
        aimer.uiCamera = game.gameUICamera;

        var shoter = Add<ShoterController>(t, "ShoterController", 0, -560);
        shoter.shotDelayMiddle = 0.3f;
        shoter.shotDelayLeftAndRight = 0.2f;
        // One hidden SkeletonAnimation for each ShoterAnimationType value, in enum order, named
        // after the value.
        shoter.shoterAnimationArr = Enum.GetValues<ShoterAnimationType>().Select(a => Add<SkeletonAnimation>(shoter.transform, a.ToString(), 0, 0, false)).ToArray();

        var lanterns = Add<LanternManager>(t, "LanternManager");
        var lanternRoot = lanterns.lanternUIRoot = Node(lanterns.transform, "LanternUIRoot").transform;
        Transform Spot(string name, float x, float y) { return Node(lanternRoot, name, x, y).transform; }
        // Red and green lanterns travel from x -500 to -330 on the left, and yellow and blue
        // mirror them on the right; red and yellow use y -420, green and blue y -300.
        lanterns.redLanternStartTrans = Spot("RedLanternStartTrans", -500, -420);
        lanterns.redLanternEndTrans = Spot("RedLanternEndTrans", -330, -420);
        lanterns.greenLanternStartTrans = Spot("GreenLanternStartTrans", -500, -300);
        lanterns.greenLanternEndTrans = Spot("GreenLanternEndTrans", -330, -300);
        lanterns.yellowLanternStartTrans = Spot("YellowLanternStartTrans", 500, -420);
        lanterns.yellowLanternEndTrans = Spot("YellowLanternEndTrans", 330, -420);
        lanterns.blueLanternStartTrans = Spot("BlueLanternStartTrans", 500, -300);
        lanterns.blueLanternEndTrans = Spot("BlueLanternEndTrans", 330, -300);

        Add<InputController>(t, "InputController");

        var daojuBar = Node(t, "DaojuBar", 0, -650).transform;
        // The in-game slots have no unlock label; the same list backs the purchase manager below.
        var slots = Boosters.Select(type => Slot<DaojuItemController>(daojuBar, type.ToString(), false)).ToList();
        for (int i = 0; i < Boosters.Length; i++) slots[i].type = Boosters[i];
        var inGamePurchase = Add<InGamePurchaseManager>(t, "InGamePurchaseManager");
        inGamePurchase.daojuNameLabel = Add<Text>(purchase.transform, "Name");
        inGamePurchase.daojuDesLabel = Add<Text>(purchase.transform, "Description");
        inGamePurchase.daojuIcon = Add<Image>(purchase.transform, "Icon");
        inGamePurchase.purchaseButton = Add<Button>(purchase.transform, "PurchaseButton");
        inGamePurchase.daojuItemControllerList = slots;

        Add<TutorialManager>(t, "TutorialManager").gameObject.AddComponent<TutorialTransRef>();
        Add<GameUIManager>(t, "GameUIManager");

        var pools = Node(t, "Pools").transform;
        Pool(pools, "BubblePool", new[] { "Bubble", "BubbleMask", "BombEffect", "SnakeEffect", "FireEffect", "HorzEffect" }, go =>
        {
            go.AddComponent<SpriteRenderer>();
            // Every BubblePool prefab renders a sprite, but only "Bubble" carries the Bubble
            // component.
            if (go.name == "Bubble") go.AddComponent<Bubble>();
        });
        Pool(pools, "EffectPool", EffectManager.EffectName.Concat(new[] { "PickupStar", "ActiveLiandanlu", "Win" }), go =>
        {
            if (go.name == "SkillUltimateEffect") go.AddComponent<SkillUltimateEffect>();
            // Names come from EffectManager.EffectName plus three extras; every effect except
            // ActiveLiandanlu and Win despawns itself after CommonEffectDuration.
            if (go.name != "ActiveLiandanlu" && go.name != "Win") go.AddComponent<EffectSelfDespawn>().delay = GameConfig.CommonEffectDuration;
        });
        Pool(pools, "ScoreTextPool", new[] { "BaseScore", "RewardScore", "ComboScore", "PlusText", "MinusText" }, go =>
        {
            go.AddComponent<FloatText>();
            go.AddComponent<FloatTextAnimation>();
            if (go.name == "BaseScore") go.AddComponent<BaseScoreText>();
            if (go.name == "RewardScore") go.AddComponent<RewardScoreText>();
            if (go.name == "ComboScore") go.AddComponent<ComboScoreText>();
            // Only PlusText and MinusText end in "Text"; they show "+2" and "-2" with the matching
            // FloatPlusMinusText type.
            if (go.name.EndsWith("Text"))
            {
                go.AddComponent<Text>().text = go.name == "PlusText" ? "+2" : "-2";
                go.AddComponent<FloatPlusMinusText>().type = go.name == "PlusText" ? FloatPlusMinusText.FloatPlusMinusTextType.Plus : FloatPlusMinusText.FloatPlusMinusTextType.Minus;
            }
        });
        Pool(pools, "FlyTargetPool", new[] { "FlyTarget" });
        Pool(pools, "TutorialPool", new[] { "TutorialFinger", "TutorialLeftArrow", "TutorialRightArrow", "TutorialUpArrow", "TutorialDownArrow",
            "TutorialWindowWithBtn", "TutorialWindowWithNoBtn", "TutorialWindowWithSprite" }, go =>
        {
            if (go.name == "TutorialFinger") go.AddComponent<TutorialFinger>().endTrans = Node(go.transform, "EndTrans", 0, 120).transform;
            if (go.name.EndsWith("Arrow"))
            {
                var arrow = go.AddComponent<TutorialArrow>();
                arrow.offset = 40;
                // The arrow type is the name after its "Tutorial" prefix, so "TutorialLeftArrow"
                // parses "LeftArrow", which must be a TutorialArrowType member.
                arrow.type = Enum.Parse<TutorialArrow.TutorialArrowType>(go.name.Substring("Tutorial".Length));
            }
            if (go.name == "TutorialWindowWithBtn") go.AddComponent<TutorialWindowWithBtn>();
            if (go.name == "TutorialWindowWithNoBtn") go.AddComponent<TutorialWindowWithNoBtn>();
            if (go.name == "TutorialWindowWithSprite") go.AddComponent<TutorialWindowWithSprite>();
        });

        // Fill gives the remaining serialized fields blank children before the root goes live.
        Fill(root);
        root.SetActive(true);
    }
}

/// <summary>
/// Stands for the float animation of a score text, whose last frame calls DespawnSelf.
/// </summary>
class FloatTextAnimation : MonoBehaviour
{
    /// <summary>
    /// Runs when the pool spawns the object; after ScoreTextFoatTime seconds, Finish sends
    /// DespawnSelf to the object's components.
    /// </summary>
    void OnSpawned() { Invoke("Finish", GameConfig.ScoreTextFoatTime); }
    void Finish() { gameObject.SendMessage("DespawnSelf"); }
}
