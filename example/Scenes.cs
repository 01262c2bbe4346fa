// The scenes and prefabs of the game, built in code as Unity would load them from its files: the
// objects with their Inspector values. Art, sounds and materials are blank placeholders.
using System.Collections.Generic;
using System.Linq;
using NWH.WheelController3D;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandardAssets.Cameras;

public static class Scenes
{
    /// <summary>
    /// Layer of each car's COLL object. The start and finish masks below use 1 &lt;&lt; 8, which is
    /// 256.
    /// </summary>
    public const int CarLayer = 8;
    /// <summary>
    /// Index 0 is Garage, 1 to 50 are T1_01 to T1_50, and 51 is FreeDrive_1, making 52 names.
    /// LoadSceneAsync(0) below therefore opens the garage.
    /// </summary>
    public static readonly string[] BuildList = new[] { "Garage" }
        .Concat(Enumerable.Range(1, 50).Select(n => "T1_" + n.ToString("00"))).Append("FreeDrive_1").ToArray();

    static readonly string[] carNames = { "Jeep_01", "Jeep_02", "Jeep_03" };
    /// <summary>
    /// Parallel to carNames by index: Jeep_02 costs 35000 and carries a level bonus of 750.
    /// </summary>
    static readonly int[] prices = { 20000, 35000, 50000 }, bonuses = { 500, 750, 1000 };
    /// <summary>
    /// Four colours. The garage makes one colour button per entry, with colorIndex 0 to 3, and each
    /// car's CarColorPalet holds this same list.
    /// </summary>
    static readonly List<Color32> palette = new List<Color32>
    {
        new Color32(200, 30, 30, 255), new Color32(30, 90, 200, 255), new Color32(240, 240, 240, 255), new Color32(20, 20, 20, 255)
    };
    /// <summary>
    /// One body material per car. Car() hands the same instance to the prefab and to the garage
    /// display car of that index.
    /// </summary>
    static Material[] bodies;
    static GameObject databasePrefab;

    /// <summary>Sets the engine up with the build list and the prefabs, and loads the garage.</summary>
    public static void Start()
    {
        // Made before any Build, because Car() reads bodies[index].
        bodies = carNames.Select(n => new Material { name = n + "_Body" }).ToArray();
        // Gives SceneManager the build list and Build, which lays out a scene from its name.
        SceneManager.SetBuild(BuildList, Build);
        // Engine.Build holds messages back while the prefabs are made. Engine.Asset takes each one
        // out of the live list before Build ends, so the closing refresh never gives them Awake or
        // OnEnable.
        Engine.Build(() =>
        {
            databasePrefab = Obj("DATABASE_PREF");
            databasePrefab.AddComponent<GameDB>();
            var music = databasePrefab.AddComponent<MusicManager>();
            music.audioSource = databasePrefab.AddComponent<AudioSource>();
            music.mainClip = new AudioClip { name = "Menu music" };
            music.gamePlayClip = new AudioClip { name = "Game-play music" };
            // Added after the database prefab has left the scene, so AddComponent's refresh
            // returns early for it as well.
            Engine.Asset(databasePrefab).AddComponent<AdmobManager>();
            for (int i = 0; i < carNames.Length; i++)
            {
                // Prefab cars are made with garageMode off, so the instances taken from them count
                // as the player car in Host.
                var car = Car(i, false);
                var sound = car.AddComponent<CarSoundSystem>();
                sound.CControl = car.GetComponent<CarController>();
                sound.RC = Obj("EngineSound", car).AddComponent<RealisticEngineSound_mobile>();
                // Registered under CARS/Jeep_01, CARS/Jeep_02 and CARS/Jeep_03 in Resources.
                Resources.assets["CARS/" + carNames[i]] = Engine.Asset(car);
            }
        });
        SceneManager.LoadSceneAsync(0);
        // A zero-length frame. Engine.Frame ends by calling SceneManager.LoadRequested, so the
        // load asked for above gets its turn without moving Time.time.
        Engine.Frame(0);
    }

    static void Build(string scene)
    {
        // Any name other than Garage gets the level layout, so all 50 T1 levels and FreeDrive_1
        // are built the same way.
        if (scene == "Garage") Garage();
        else Level();
    }

    static GameObject Obj(string name, GameObject parent = null, bool active = true)
    {
        var go = new GameObject(name);
        // The parent is set before SetActive, so activeInHierarchy is checked against the real
        // parent.
        go.transform.parent = parent?.transform;
        go.SetActive(active);
        return go;
    }

    static T Add<T>(string name, GameObject parent, bool active = true) where T : Component, new() =>
        Obj(name, parent, active).AddComponent<T>();

    static UILabel Label(string name, GameObject parent, float alpha = 1)
    {
        var label = Add<UILabel>(name, parent);
        // Alpha 0 makes Host's Visible treat the label as hidden even while it is active.
        label.alpha = alpha;
        return label;
    }

    static GameObject Button(string name, GameObject parent, MonoBehaviour target, string method)
    {
        var button = Add<GUIButton>(name, parent);
        // The click calls the target's method by name through EventDelegate. A misspelled name
        // fails only when the click happens.
        button.onClick.Add(new EventDelegate(target, method));
        return button.gameObject;
    }

    static GameObject Panel(string name, GameObject parent, bool active = true) => Add<UIPanel>(name, parent, active).gameObject;

    static GameObject Car(int index, bool garageMode)
    {
        // Garage display cars start inactive. Prefab cars start active.
        var car = Obj(carNames[index], null, !garageMode);
        car.AddComponent<CarController>().garageMode = garageMode;
        car.AddComponent<CarDamage>().LevelBonus = bonuses[index];
        var colors = car.AddComponent<CarColorPalet>();
        colors.carBody = bodies[index];
        colors.ColorPalet = palette;
        // The layer is set on the COLL child, the object whose collider is reported, not on the
        // car root.
        Obj("COLL", car).AddComponent<Collider>().gameObject.layer = CarLayer;
        return car;
    }

    static SceneLoader Loader()
    {
        var loader = Add<SceneLoader>("SceneLoader", null);
        // Each scene gets its own loader, with an inactive Loader panel holding the Progress bar
        // that Host prints as loading.
        loader.loaderParent = Panel("Loader", null, false);
        loader.progressBar = Add<UIProgressBar>("Progress", loader.loaderParent);
        return loader;
    }

    static void Garage()
    {
        var garage = Add<Garage>("Garage", null);
        // One group per car. Each group has an inactive display car, an inactive shadow, the price
        // from prices[i] and startY 0.5.
        garage.carList = Enumerable.Range(0, carNames.Length).Select(i => new Garage.carObjGroup
        {
            car = Car(i, true), shadow = Obj("Shadow_" + (i + 1), null, false), price = prices[i], startY = 0.5f
        }).ToList();
        garage.fakeLoading = Panel("Loading", null, false);
        garage.loadingDelay = 1.5f;
        garage.DATABASE_PREF = databasePrefab;
        // Starts inactive, so nothing under it gets Awake or counts as visible until it is
        // switched on.
        var gui = garage.GameGuiParent = Obj("GameGui", null, false);
        Add<GUICoinLabel>("Coins", gui).gameObject.AddComponent<UILabel>();

        var page1 = garage.Page_01 = Panel("Page_01", gui);
        garage.levelBonusLB = Label("Bonus", page1);
        garage.leftButton = Button("Left", page1, garage, "clickBack");
        garage.rightButton = Button("Right", page1, garage, "clickNext");
        garage.startButton = Button("Play", page1, garage, "ClickPlayGame");
        var shop = Button("Shop", page1, garage, "ClickShop");
        var buy = Add<GUIPurchaseButton>("Buy", page1);
        garage.purchaseButton = buy.gameObject;
        buy.garage = garage;
        buy.priceLB = Label("Price", buy.gameObject);
        // The shop button's sprite and blink are passed to the Buy button. The blink tweens alpha
        // toward 0.2 over 0.25 s and stays off until it is played.
        buy.shopButton = shop.AddComponent<UISprite>();
        buy.shopBlink = shop.AddComponent<TweenAlpha>();
        buy.shopBlink.to = 0.2f;
        buy.shopBlink.duration = 0.25f;
        buy.shopBlink.enabled = false;
        for (int i = 0; i < palette.Count; i++) Add<GUICarColorButton>("Color_" + i, page1).colorIndex = i;
        Add<GUIRateUs>("RateUs", page1).packetName = "com.garage.cardrive";

        var dialog = Add<GUIPurchaseDialog>("PurchaseDialog", gui);
        dialog.dialogWindow = Panel("PurchaseWindow", gui, false);
        dialog.priceLB = Label("DialogPrice", dialog.dialogWindow);
        Button("Confirm", dialog.dialogWindow, dialog, "ClickConfirm");
        Button("Cancel", dialog.dialogWindow, dialog, "ClickCancel");
        buy.PDialog = dialog;

        var setting = Add<GUISetting>("Setting", gui);
        setting.SettingWindow = Panel("SettingWindow", gui, false);
        Button("Settings", page1, setting, "OpenSetting");
        Button("SettingsClose", setting.SettingWindow, setting, "CloseSetting");
        // Each settings switch is a button with an inactive On child. Host marks the button (on)
        // once that child is visible.
        GameObject Switch(string name, string method) => Obj("On", Button(name, setting.SettingWindow, setting, method), false);
        setting.border_style01 = Switch("Style1", "ClickStyle_01");
        setting.border_style02 = Switch("Style2", "ClickStyle_02");
        setting.border_style03 = Switch("Style3", "ClickStyle_03");
        setting.sfx_border = Switch("SFX", "ClickSFX");
        setting.music_border = Switch("Music", "ClickMusic");

        var page2 = garage.Page_02 = Panel("Page_02", gui, false);
        Button("Challenge", page2, garage, "ClickMode_Challange");
        Button("FreeDrive", page2, garage, "ClickMode_FreeDrive");
        garage.videoAdBanner = Panel("VideoAdBanner", page2);
        Button("Back", page2, garage, "Back_Page_02");

        var page3 = garage.Page_03 = Panel("Page_03", gui, false);
        for (int n = 1; n <= 50; n++)
        {
            // Level_01 to Level_50, each with a No label and with Lock and Open children. Lock
            // starts active, so Host shows every level as locked until something hides it.
            var level = Add<GUILevelButton>("Level_" + n.ToString("00"), page3);
            level.levelNo = n;
            level.lvNumber = Label("No", level.gameObject);
            level.lockObj = Obj("Lock", level.gameObject);
            level.playObj = Obj("Open", level.gameObject);
        }
        Button("Back", page3, garage, "Back_Page_03");

        var shopPage = garage.ShopPage = Panel("ShopPage", gui, false);
        foreach (var coins in new[] { 10000, 50000 })
        {
            var item = Add<GUIShopItem>("Coins_" + coins, shopPage);
            item.ID = "coins_" + coins;
            (item.addcoin = Label("Add", item.gameObject)).text = "+" + coins.ToString("##,#");
            (item.storePrice = Label("StorePrice", item.gameObject)).text = coins == 10000 ? "$0.99" : "$2.99";
        }
        Button("ShopClose", shopPage, garage, "ClickShopClose");
        Loader();
    }

    /// <summary>
    /// Built for every level name. The objects are found by name: Host looks for StartLine,
    /// FinishLine and the screenshot component.
    /// </summary>
    static void Level()
    {
        var level = Add<GUILevelManager>("Level", null);
        level.gameObject.AddComponent<LevelCarLoader>();
        Obj("CP").transform.position = new Vector3(0, 1, 0);
        Obj("CamKit").AddComponent<AutoCam>().gameObject.AddComponent<CameraShake>();
        var cameras = Add<CamSelecter>("Cameras", null);
        cameras.camList = new[] { "Chase cam", "Hood cam", "Top cam" }.Select(n => Add<Camera>(n, cameras.gameObject, false).gameObject).ToList();
        var shot = Add<ByCodecScreenShoot>("ScreenShotCamera", null);
        shot.myCamera = shot.gameObject.AddComponent<Camera>();
        // Captured when the level is built, from the path Main set at start.
        shot.filePath = Application.persistentDataPath;

        // Starts at alpha 0, so Host lists it as hidden. Its tween is off, set to go to 0 over 2 s
        // once enabled.
        var damage = Label("DamageLabel", null, 0).gameObject.AddComponent<GUIDamageView>();
        damage.tAlpha = damage.gameObject.AddComponent<TweenAlpha>();
        damage.tAlpha.to = 0;
        damage.tAlpha.duration = 2;
        damage.tAlpha.enabled = false;
        Label("LevelLabel", null).gameObject.AddComponent<GUILevelNoView>().filter = "T1_";

        level.panelControls = Panel("Controls", null);
        var buttons = level.panelButtons = Panel("Buttons", null);
        Button("Pause", buttons, level, "Click_Pause");
        Add<CamSelectButton>("Camera", buttons);
        Add<GUICoinLabel>("Coins", buttons).gameObject.AddComponent<UILabel>();
        Label("cam_name", buttons);
        level.panelPause = Panel("PausePanel", null, false);
        Button("Continue", level.panelPause, level, "Click_Contunie");
        var success = level.panelSuccess = Panel("SuccessPanel", null, false);
        level.damageLB = Label("Damage", success);
        level.totalPoint = Label("Reward", success);
        Label("succesPoint", success);
        Button("Next", success, level, "Click_Next");
        Button("Main", success, level, "Click_Main");
        Button("Restart", success, level, "Click_Restart");

        // The masks select layer 8 only (256), the layer of the car's COLL object that crossings
        // pass in.
        Add<StartDedect>("StartLine", null).mask.value = 1 << CarLayer;
        Add<FinishDedect>("FinishLine", null).mask.value = 1 << CarLayer;
        Loader();
    }
}
