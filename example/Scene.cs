// The scene "game", built in code: every object that the scripts look up, with the fields an inspector would set.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

public static class Scene
{
    /// <summary>
    /// Positions are local to the parent, and y is always 0. The tag is set before the object is
    /// deactivated.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, float x = 0, float z = 0, bool active = true, string tag = null)
    {
        var g = new GameObject(name);
        // Passing false keeps the local values, so Make("Highlight", station) sits at the
        // station's origin.
        if (parent != null) g.transform.SetParent(parent, false);
        g.transform.localPosition = new Vector3(x, 0, z);
        if (tag != null) g.tag = tag;
        g.SetActive(active);
        return g;
    }

    // Sets a private [SerializeField] field, as the inspector does.
    static void Inspect(Component script, string field, object value) =>
        script.GetType().GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(script, value);

    /// <summary>
    /// The size sets x and z while the height stays 2: the defaults give a 4×2×4 trigger, and size
    /// 8 gives 8×2×8. The collider is returned so callers can resize or disable it.
    /// </summary>
    static BoxCollider Box(GameObject g, bool trigger = true, float size = 4)
    {
        var c = g.AddComponent<BoxCollider>();
        c.isTrigger = trigger;
        c.size = new Vector3(size, 2, size);
        return c;
    }

    /// <summary>
    /// The default text is "", so Game's screen listing ignores the label until a script writes to
    /// it.
    /// </summary>
    static Text Label(string name, Transform parent, string text = "", bool active = true)
    {
        var t = Make(name, parent, active: active).AddComponent<Text>();
        t.text = text;
        return t;
    }

    /// <summary>
    /// The button object carries an Image and a Button, and its label lives on a child named after
    /// it, such as SellButtonLabel. The active flag applies to the button object only.
    /// </summary>
    static Button MakeButton(string name, Transform parent, string label, bool active = true)
    {
        var g = Make(name, parent, active: active);
        g.AddComponent<Image>();
        var b = g.AddComponent<Button>();
        Label(name + "Label", g.transform, label);
        return b;
    }

    /// <summary>
    /// Each station is an 8-wide trigger with a CarInteraction set to its event, plus a Highlight
    /// child.
    /// </summary>
    static GameObject Station(string name, CarEvents stat, float x, float z)
    {
        var g = Make(name, null, x, z);
        Box(g, size: 8);
        g.AddComponent<CarInteraction>().carStat = stat;
        Make("Highlight", g.transform);
        return g;
    }

    /// <summary>
    /// The spawner's object starts inactive and serves as its own spawn parent. PreSpawn is called
    /// right away, before the scene runs, and an ObjectLimiter on the same object is given the
    /// spawner.
    /// </summary>
    static BoxSpawner Stack(string name, Transform parent, GameObject prefab, int count, Vector3 limits)
    {
        var g = Make(name, parent, active: false);
        var spawner = g.AddComponent<BoxSpawner>();
        spawner.prefab = prefab;
        spawner.parentSpawn = g.transform;
        spawner.countMax = count;
        spawner.limits = limits;
        spawner.PreSpawn();
        g.AddComponent<ObjectLimiter>().limitedScript = spawner;
        return spawner;
    }

    static TraktorInstrument Trailer(string name, TraktorInstrumentType type, float x, params (GameObject objectInCar, ItemType itemType)[] cargo)
    {
        // All trailers stand at z 0, and only their x differs (-10, -20, -30).
        var g = Make(name, null, x, 0, tag: "Instrument");
        Box(g, false);
        g.AddComponent<Rigidbody>().isKinematic = true;
        // The anchor's local z of -2 matches the tractor's TrailerConnectionPoint at z -2.
        // connectedBody is not set here, so Game's Goto finds no hitched trailer until something
        // sets it.
        g.AddComponent<ConfigurableJoint>().connectedAnchor = new Vector3(0, 0, -2);
        g.AddComponent<Animator>();
        var instrument = g.AddComponent<TraktorInstrument>();
        instrument.type = type;
        Box(Make("AnitSpaceCollider", g.transform), false);
        // The trailer zone is a 10-wide trigger holding the checker, its highlight and a sprite
        // object.
        var zone = Make("TrailerZone", g.transform);
        Box(zone, size: 10);
        var checker = zone.AddComponent<TrailerZoneChecker>();
        Make("HighlightTrailer", zone.transform);
        checker.trailerSprite = Make("TrailerSprite", zone.transform);
        checker.trailerSprite.AddComponent<SpriteRenderer>().sprite = new Sprite();
        // WorkTrigger is a 6-wide trigger whose collider starts disabled.
        Box(Make("WorkTrigger", g.transform), size: 6).enabled = false;
        var shopCargo = g.AddComponent<ShopCargo>();
        foreach (var (objectInCar, itemType) in cargo)
        {
            // The cargo is reparented keeping local coordinates, so it sits at the trailer's
            // origin, and it is listed in ShopCargo with its item type.
            objectInCar.transform.SetParent(g.transform, false);
            shopCargo.listItems.Add(new ShopCargo.CargoShopItem { objectInCar = objectInCar, itemType = itemType });
        }
        return instrument;
    }

    static Task NewTask(string description, float radius, Transform position, int reward = 0, ItemType action = ItemType.FeedBought,
        TraktorInstrumentType trailer = TraktorInstrumentType.None, int quantity = 1)
    {
        // plug is true exactly when a trailer type is given. Every task here is for the tractor
        // car type; the defaults are reward 0, action FeedBought and quantity 1.
        var task = Engine.New<Task>();
        task.description = description;
        task.radius = radius;
        task.position = position;
        task.reward = reward;
        task.actionRequired = action;
        task.trailerType = trailer;
        task.plug = trailer != TraktorInstrumentType.None;
        task.quantityActionRequired = quantity;
        task.carType = CarType.Traktor;
        return task;
    }

    public static void Build()
    {
        // The managers, in the order they wake: the game, the fields, the saved data.
        var gameManager = Make("GameManager").AddComponent<GameManager>();
        var fields = Make("FieldsController").AddComponent<FieldsController>();
        Make("PlayerData").AddComponent<PlayerData>();

        var audio = Make("AudioManager").AddComponent<AudioManager>();
        // Clips carry names only; the five names are farm, forest, industrial_zones, win and
        // hydraulic.
        audio.clips = new[] { "farm", "forest", "industrial_zones", "win", "hydraulic" }.Select(n => new AudioClip { name = n }).ToArray();
        audio.backgroundSource = Make("Music", audio.transform).AddComponent<AudioSource>();
        audio.soundSource = Make("Sounds", audio.transform).AddComponent<AudioSource>();

        // The user interface.
        var canvas = Make("Canvas").transform;
        // The popup starts hidden, with show_time 2 and flash_time 1.
        var popup = Make("Popup", canvas, active: false).AddComponent<PopupInfo>();
        popup.label = Label("PopupText", popup.transform);
        popup.show_time = 2;
        popup.flash_time = 1;

        var messageWindow = Make("MessageWindow", canvas, active: false);
        var messageOk = MakeButton("MessageOK", messageWindow.transform, "OK");
        // OK only hides the message window.
        messageOk.onClick.AddListener(() => messageWindow.SetActive(false));

        var taskText = Make("TaskText", canvas, active: false);
        Label("TaskTextLabel", taskText.transform);
        // TaskOK hides the task text and then calls GameManager.Play.
        MakeButton("TaskOK", taskText.transform, "OK").onClick.AddListener(() => { taskText.SetActive(false); gameManager.Play(); });
        var textManager = Make("TextManager", canvas).AddComponent<TextManager>();
        // textObject is private on TextManager, so it is set by reflection.
        Inspect(textManager, "textObject", taskText);

        var commonGUI = Make("CommonGUI", canvas);
        var rccCanvas = Make("RccCanvas", commonGUI.transform);
        // These four buttons start hidden. The fuel and repair buttons have empty labels, so they
        // never appear in Game's screen listing.
        var plugButton = MakeButton("PlugButton", commonGUI.transform, "Plug / Unplug", false);
        var sellButton = MakeButton("SellButton", commonGUI.transform, "Sell", false);
        var fuelButton = MakeButton("FuelButton", commonGUI.transform, "", false);
        var repairButton = MakeButton("RepairButton", commonGUI.transform, "", false);
        // The sprinkler and seeder controllers sit on their buttons' objects and share the same
        // two sprites.
        var sprinkler = MakeButton("SprinklerButton", rccCanvas.transform, "Sprinkler").gameObject.AddComponent<SprinklerController>();
        sprinkler.workState = new Sprite { name = "work" };
        sprinkler.driveState = new Sprite { name = "drive" };
        var seeder = MakeButton("SeederButton", rccCanvas.transform, "Seeder").gameObject.AddComponent<SeederController>();
        seeder.workState = sprinkler.workState;
        seeder.driveState = sprinkler.driveState;
        var slider = Make("Slider", rccCanvas.transform).AddComponent<Slider>();
        Make("Fill Area", slider.transform);
        slider.gameObject.AddComponent<SliderKostil>();
        MakeButton("WinchClose", rccCanvas.transform, "Close winch");

        // The panel order E8041, Water, Feeder matters: the GameManager links at the end take
        // indexes 0, 1 and 2 in that order.
        var trailerPanels = new Transform[3];
        string[] panelNames = { "E8041GUI", "WaterGUI", "FeederGUI" };
        for (int i = 0; i < 3; i++)
        {
            trailerPanels[i] = Make(panelNames[i], commonGUI.transform, active: false).transform;
            Label("ContainerPercentage", trailerPanels[i]);
        }

        var shopWindow = Make("ShopWindow", canvas, active: false);
        var shop = shopWindow.AddComponent<Shop>();
        shop.listItems = new List<Shop.ShopItem>();
        // The display name builds every object name of an item. "Feeds", for example, gives
        // FeedsItem, BuyFeeds, FeedsText and FeedsPrice; the price label starts empty.
        foreach (var (product, type, name) in new[] { (Products.Feeds, TraktorInstrumentType.Feeder_Container, "Feeds"),
            (Products.Water, TraktorInstrumentType.Water_Container, "Water"), (Products.Animal, TraktorInstrumentType.E8041_Container, "Animals") })
        {
            var item = Make(name + "Item", shopWindow.transform);
            shop.listItems.Add(new Shop.ShopItem { item = item, button = MakeButton("Buy" + name, item.transform, "Buy " + name),
                text = Label(name + "Text", item.transform, name), price = Label(name + "Price", item.transform), product = product, typeInstrument = type });
        }
        shop.homeButton = MakeButton("ShopHome", shopWindow.transform, "Home");
        shop.earnButton = MakeButton("EarnButton", shopWindow.transform, "Earn 150");
        shop.moneyText = Label("ShopMoney", shopWindow.transform);

        var rateUs = Make("RateUs", canvas, active: false);
        Label("RateUsText", rateUs.transform, "Rate us!");
        MakeButton("RateUsClose", rateUs.transform, "Later").onClick.AddListener(() => rateUs.SetActive(false));

        var winScreen = Make("WinScreen", canvas, active: false).AddComponent<WinScreen>();
        Label("WinTitle", winScreen.transform, "Mission complete!");
        winScreen.rewardText = Label("WinReward", winScreen.transform);
        var loseScreen = Make("LoseScreen", canvas, active: false);
        Label("LoseText", loseScreen.transform, "You lose");
        var lostLog = Make("LostLogMessage", canvas, active: false);
        Label("LostLogText", lostLog.transform, "You lost the log");

        var rescueWindow = Make("RescueWindow", canvas, active: false);
        var rescue = rescueWindow.AddComponent<RescueLogic>();
        rescue.callButton = MakeButton("RescueCall", rescueWindow.transform, "Call the rescue: 200");
        // The rescue button pays first, then calls GameManager.RescueButton, then hides the
        // window.
        rescue.callButton.onClick.AddListener(() => { rescue.PayForRescue(); gameManager.RescueButton(); rescueWindow.SetActive(false); });
        // RescueOpen stays on CommonGUI, so the rescue window can be reopened after it closes.
        MakeButton("RescueOpen", commonGUI.transform, "Rescue").onClick.AddListener(() => rescueWindow.SetActive(true));

        var timer = Make("Timer", canvas).AddComponent<Timer>();
        timer.timerText = Label("TimerText", timer.transform);
        timer.timerObj = Make("TimerIcon", timer.transform);
        // levels and time are parallel arrays: level 7 gets 30 seconds. Index 7 of the task list
        // below is "Reach the finish in 30 seconds".
        timer.levels = new[] { 7 };
        timer.time = new[] { 30f };

        var playerCanvas = Make("PlayerCanvas", canvas, active: false);
        var joystickArea = Make("JoystickArea", playerCanvas.transform);
        Make("Back", joystickArea.transform).AddComponent<Image>();
        var joystick = Make("Joystick", joystickArea.transform);
        joystick.AddComponent<Image>();
        joystick.AddComponent<Joystick>();
        joystickArea.AddComponent<JoystickDraw>();
        var lookImage = Make("LookImage", playerCanvas.transform).AddComponent<Image>();
        // The on-foot controller starts inactive at x 5, z 5, and its GUI is linked to the
        // joystick, the look image and the player canvas.
        var person = Make("FPSController", null, 5, 5, active: false);
        var fpsGui = person.AddComponent<FirstPersonControllerGUI>();
        fpsGui.joystick = joystick.GetComponent<Image>();
        fpsGui.lookImage = lookImage;
        fpsGui.playerCanvas = playerCanvas;
        Make("DevPanel", canvas).AddComponent<IfDeveloperBuild>();

        // The tractor and its trailers.
        var tractor = Make("HeadTracktor", tag: "Player");
        // The tractor is tagged Player and put on the Player layer.
        tractor.layer = LayerMask.NameToLayer("Player");
        Box(tractor, false);
        tractor.AddComponent<Rigidbody>();
        Make("TrailerConnectionPoint", tractor.transform, 0, -2);
        var car = tractor.AddComponent<Car>();
        car.rcc = tractor.AddComponent<RCC_CarControllerV3>();
        car.view = tractor;
        tractor.AddComponent<PlayerAnimSounds>();
        // WinchHook sits 3 units behind the tractor and becomes the rope's end further down.
        var winchEnd = Make("WinchHook", tractor.transform, 0, -3);

        // The three objects go through Engine.Asset and then serve as the stack prefabs.
        var feedBag = Engine.Asset(Make("FeedBag"));
        var box = Engine.Asset(Make("Box"));
        var cowFigure = Engine.Asset(Make("CowFigure"));
        // The stack is made without a parent, and Trailer reparents it. The feeder carries up to 8
        // sacks within limits of (2,2,2).
        var feeder = Trailer("Feeder", TraktorInstrumentType.Feeder_Container, -10,
            (Stack("Sacks", null, feedBag, 8, new Vector3(2, 2, 2)).gameObject, ItemType.FeedBought));
        var water = Trailer("UF1801_watering", TraktorInstrumentType.Water_Container, -20, (Make("WaterLevel", active: false), ItemType.WaterBought));
        // Transform.Find matches a direct child name, so it finds the WorkTrigger made in Trailer.
        // The 2-wide SprayCollider inside it also starts disabled.
        var sprayers = water.transform.Find("WorkTrigger");
        Box(Make("SprayCollider", sprayers), size: 2).enabled = false;
        Make("Sprinklers", water.transform).AddComponent<ParticleSystem>();
        // The E8041 carries two stacks, crates and livestock, with up to 20 each within limits of
        // (4,5,1).
        var e8041 = Trailer("E8041", TraktorInstrumentType.E8041_Container, -30,
            (Stack("Crates", null, box, 20, new Vector3(4, 5, 1)).gameObject, ItemType.LoadedInContainer),
            (Stack("Livestock", null, cowFigure, 20, new Vector3(4, 5, 1)).gameObject, ItemType.AnimalBought));
        e8041.gameObject.AddComponent<ContainerFillerInstrument>().particles = Make("UnloadParticles", e8041.transform).AddComponent<ParticleSystem>();

        // The land.
        var terrain = Make("Terrain");
        terrain.AddComponent<Terrain>();
        // The terrain is a solid box 1000 wide.
        Box(terrain, false, 1000);
        var field = Make("Field", null, 30, 30);
        var fieldCollider = Box(field);
        // The field's 4×2×4 trigger is resized to 10×1×6.
        fieldCollider.size = new Vector3(10, 1, 6);
        Make("activeMarker", field.transform).AddComponent<SpriteRenderer>();
        Make("MapMark", field.transform).AddComponent<SpriteRenderer>();
        var cell = Make("Cell");
        var fieldCell = cell.AddComponent<FieldCell>();
        fieldCell.ground = Make("ground", cell.transform);
        fieldCell.seeded = Make("seeded", cell.transform);
        fieldCell.groundWet = Make("groundWet", cell.transform);
        fieldCell.fertilized = Make("fertilized", cell.transform);
        fieldCell.wheatGrass = Make("wheat", cell.transform);
        // The cell goes through Engine.Asset only after its five state children exist, and it is
        // then used as the field's cell prefab.
        Engine.Asset(cell);
        var fieldScript = field.AddComponent<Field>();
        fieldScript.cellPrefab = cell;
        fieldScript.plowSprite = new Sprite();

        // The places the tractor drives to.
        Station("Refilling", CarEvents.Refilling, 20, 0);
        Station("Repairing", CarEvents.Repairing, 40, 0);
        Station("Garage", CarEvents.Garage, 60, 0);
        // The shop station also prices the three bought item types.
        var shopPrice = Station("Shop", CarEvents.Shop, 80, 0).AddComponent<ShopPrice>();
        shopPrice.listItems = new List<ItemType> { ItemType.FeedBought, ItemType.AnimalBought, ItemType.WaterBought };
        Station("Home", CarEvents.Home, 100, 0);
        Station("Train", CarEvents.Train, 120, 0);
        Station("Bakery", CarEvents.Bakery, 140, 0);
        Station("Grainary", CarEvents.Grainary, 160, 0);
        Station("CantBuyField", CarEvents.CantBuyField, 180, 0);
        Station("Forest", CarEvents.Forest, 200, 0);
        Station("Start", CarEvents.Start, 0, 20);
        Station("Water", CarEvents.Water, 20, 20);
        // The paddock spawns 3 cows from the Cow prefab on start and is the only paddock its
        // controller lists.
        var paddock = Station("Paddock", CarEvents.Paddock, 40, 40).AddComponent<Paddock>();
        var cow = Make("Cow");
        cow.AddComponent<NavMeshAgent>();
        cow.AddComponent<Animator>();
        Engine.Asset(cow);
        var animals = Make("PaddockAnimals", paddock.transform).AddComponent<AnimalSpawner>();
        animals.spawnOnStart = true;
        animals.listAnimalData.Add(new AnimalSpawner.AnimalData { count = 3, prefab = cow });
        Make("PaddockController").AddComponent<PaddockController>().listPaddock.Add(paddock);
        Box(Make("SellPoint", null, 60, 20)).gameObject.AddComponent<CargoSellPoint>();
        // The container is tagged Container and takes the Feeder_Container type.
        var container = Make("Container", null, 80, 20, tag: "Container");
        Box(container);
        var cargoContainer = container.AddComponent<CargoContainer>();
        cargoContainer.type = TraktorInstrumentType.Feeder_Container;
        var levels = new[] { "LowerLevel", "UpperLevel", "CurrentLevel" }.Select(n => Make(n, container.transform).transform).ToArray();
        // Only UpperLevel is raised, to y 2; LowerLevel and CurrentLevel stay at y 0.
        levels[1].localPosition = new Vector3(0, 2, 0);
        foreach (var (name, t) in new[] { ("lowerLevel", levels[0]), ("upperLevel", levels[1]), ("currentLevel", levels[2]) })
            Inspect(cargoContainer, name, t);
        var rescuePoint = Make("RescuePoint", null, 0, 10).transform;
        // These triggers each carry one script, at map positions given by x and z.
        Box(Make("MapEdge", null, 500, 500)).gameObject.AddComponent<ResetCar>();
        Box(Make("LoseTrigger", null, -50, 50)).gameObject.AddComponent<LoseTrigger>();
        Box(Make("Cliff", null, -60, 60)).gameObject.AddComponent<GameOver>();
        Box(Make("Mud", null, 10, 60)).gameObject.AddComponent<SnowTrigger>();
        Box(Make("Barrier", null, 0, 80)).gameObject.AddComponent<OpenCloseBarrier>();
        var target = Make("Target", null, 10, 90);
        Box(target);
        target.AddComponent<MeshRenderer>();
        target.AddComponent<PlayerCloseToTarget>();

        // Missions: checkpoints on the way to the finish, the task controllers and the givers of free tasks.
        var finish = Make("Finish", null, 0, 100);
        Box(finish);
        finish.AddComponent<FinishMission>();
        // Checkpoint2 starts inactive, while Checkpoint1 and Finish start active.
        var checkpoint2 = Make("Checkpoint2", null, 0, 70, active: false);
        var checkpoint1 = Make("Checkpoint1", null, 0, 40);
        // Each checkpoint's newTarget is the next one, so the chain runs Checkpoint1 → Checkpoint2
        // → Finish along z 40, 70 and 100.
        foreach (var (cp, next) in new[] { (checkpoint1, checkpoint2), (checkpoint2, finish) })
        {
            Box(cp);
            Inspect(cp.AddComponent<Checkpoint>(), "newTarget", next.transform);
        }
        var arrow = Make("Arrow").transform;
        var taskController = Make("TaskController").AddComponent<TaskController>();
        taskController.win_screen = winScreen;
        taskController.lose_screen = loseScreen;
        taskController.textManager = textManager;
        // The same TextManager fills both text manager fields.
        taskController.textManagerCareerRegime = textManager;
        taskController.gameGUI = commonGUI;
        taskController.arrow = arrow;
        // The order is relied on: index 0 is the checkpoint task, and index 7 matches the timer's
        // level entry.
        taskController.tasks = new[]
        {
            NewTask("Drive through the checkpoints to the finish", 5, checkpoint1.transform, 100),
            NewTask("Your tank is almost empty: refuel at the gas station", 0, null, 150, ItemType.Refuel),
            NewTask("Your tractor is broken: repair it at the workshop", 0, null, 150, ItemType.Repaired),
            NewTask("Sell the boxes in your trailer at the shop", 0, null, 200, ItemType.Sold, TraktorInstrumentType.E8041_Container),
            NewTask("Buy animals at the shop", 0, null, 200, ItemType.AnimalBought, TraktorInstrumentType.E8041_Container),
            NewTask("Bring water to the paddock", 0, null, 250, ItemType.WaterDelived, TraktorInstrumentType.Water_Container),
            NewTask("Bring feeds to the paddock", 0, null, 250, ItemType.FeedDelived, TraktorInstrumentType.Feeder_Container),
            NewTask("Reach the finish in 30 seconds", 5, finish.transform, 300),
        };
        // No fields are set on the free ride controller here.
        var freeRide = Make("FreeRideTaskController").AddComponent<FreeRideTaskController>();

        // The log is a solid body at z -10, and the rope runs from it to the tractor's WinchHook.
        var log = Make("Log", null, 0, -10);
        Box(log, false);
        log.AddComponent<Rigidbody>();
        log.AddComponent<Log>();
        var rope = Make("Rope").AddComponent<Rope>();
        rope.startPosition = log.transform;
        rope.endPosition = winchEnd.transform;
        var loggingTruck = Make("LoggingTruck", null, -40, 40).AddComponent<LoggingTruckSpawnLogs>();
        loggingTruck.trailer = Make("LogTrailer", loggingTruck.transform).transform;
        // Both truck logs start inactive under LogTrailer, and that trailer is also listed as the
        // task controller's log container.
        loggingTruck.loggingTruckLogs = new[] { "TruckLog1", "TruckLog2" }.Select(n => Make(n, loggingTruck.trailer, active: false).transform).ToArray();
        taskController.logginTruckLogsContainers = new[] { loggingTruck.trailer.gameObject };
        // Both task givers stand at z 50 (x -20 and -25), and both point their tasks at the finish
        // with a 5-unit radius and default reward and action.
        foreach (var (name, task, x) in new[]
        {
            ("TaskGiver1", NewTask("Tow the log to the finish", 5, finish.transform), -20f),
            ("TaskGiver2", NewTask("Bring the logging truck's logs to the finish", 5, finish.transform), -25f),
        })
        {
            var giver = Make(name, null, x, 50);
            Box(giver);
            var tg = giver.AddComponent<TaskGiver>();
            tg.task = task;
            tg.activeMarker = Make(name + "Marker", giver.transform);
        }
        // Task 0 is the checkpoint task, and the object linked to it is Checkpoint1.
        taskController.tasks[0].setObjectsActiveForTask.objects = new[] { checkpoint1 };

        // Props: the tree and the winch, the car with logs and the tow truck, the barn door, the pool, the level objects.
        var trees = Make("Trees", null, 30, -30);
        // The tree and the winch share the point (30, -30). The tree's AudioSource becomes
        // GameManager.treeBreak at the end.
        var tree = Make("Tree", trees.transform, tag: "Tree");
        Box(tree, false);
        Make("Branches", trees.transform);
        Make("Crown", trees.transform);
        var breakSound = tree.AddComponent<AudioSource>();
        var winch = Make("Winch", null, 30, -30);
        Box(winch);
        // WinchClose is found by name as a direct child of RccCanvas; renaming that button makes
        // Find return null and this line throw.
        winch.AddComponent<ObjectBreaker>().winchButtonClose = rccCanvas.transform.Find("WinchClose").GetComponent<Button>();
        var logCar = Make("LogCar", null, 50, -30, tag: "CarToEvacuate");
        Box(logCar, false);
        logCar.AddComponent<CarEvacuation>();
        logCar.AddComponent<LogKostil>().logGameobjects = new[] { Make("CarLog1", logCar.transform), Make("CarLog2", logCar.transform) };
        Box(Make("TowTruck", null, 50, -40)).gameObject.AddComponent<Tow>();
        var barnDoor = Make("BarnDoor", null, 100, 10);
        Box(barnDoor);
        var doorPart = Make("DoorPart", barnDoor.transform);
        Box(doorPart);
        doorPart.AddComponent<PlayerTriggerPart>();
        // The door's trigger list holds the DoorPart collider.
        barnDoor.AddComponent<PlayerTrigger>().triggers = new Collider[] { doorPart.GetComponent<Collider>() };
        var pool = Make("Pool");
        var cows = Make("Cows", pool.transform);
        // The three pooled cows start inactive, and MonoPull is added after them.
        foreach (var n in new[] { "CowTemplate", "PooledCow1", "PooledCow2" }) Make(n, cows.transform, active: false);
        pool.AddComponent<MonoPull>();
        var sign = Make("SellSign", active: false);
        var blocker = Make("RoadBlock");
        var levelObjects = Make("LevelObjects").AddComponent<SetObjActiveOnLevel>();
        levelObjects.setActiveObj = new GameObject[8];
        levelObjects.setActiveObj[3] = sign;
        // Only index 3 is filled in both arrays: SellSign to activate and RoadBlock among the
        // inactive objects. The other seven entries are null in the first array and empty arrays
        // in the second.
        levelObjects.setInactiveObj = Enumerable.Range(0, 8).Select(i => new SetObjActiveOnLevel.InactiveObjects { objects = i == 3 ? new[] { blocker } : new GameObject[0] }).ToArray();
        var barrel = Make("Barrel");
        barrel.AddComponent<MeshRenderer>();
        Engine.Asset(barrel);
        var replacer = Make("Replacer").AddComponent<ObjectReplacer>();
        replacer.prefab = barrel;
        // The two crates are given to the replacer together with the Barrel prefab.
        replacer.toReplace = new[] { Make("Crate1", null, 5, -5), Make("Crate2", null, 7, -5) };
        Make("MainCamera", null, 20, 0).AddComponent<SmoothLookAt>().target = tractor.transform;

        // What the inspector links on the managers.
        fields.plugUnplugInstrument = plugButton;
        // The order here is feeder, water, E8041, which differs from the GUI panel order above.
        fields.instrumentTransforms = new[] { feeder.transform, water.transform, e8041.transform };
        gameManager.fieldsController = fields;
        gameManager.taskController = taskController;
        gameManager.freeRideTaskController = freeRide;
        gameManager.playerCar = car;
        // The player car is the only entry in the car list.
        gameManager.cars = new[] { car };
        gameManager.playerTransform = tractor.transform;
        gameManager.playerPerson = person.transform;
        gameManager.rescuePoint = rescuePoint;
        gameManager.popupInfo = popup;
        gameManager.textManager = textManager;
        gameManager.messageWindow = messageWindow;
        // MessageText is created here under the message window, after its OK button.
        gameManager.messageText = Label("MessageText", messageWindow.transform);
        gameManager.commonGUI = commonGUI;
        gameManager.rccCanvas = rccCanvas;
        gameManager.lostLogMessage = lostLog;
        gameManager.rateUsPanel = rateUs;
        gameManager.shop = shopWindow;
        gameManager.sellButton = sellButton;
        gameManager.fuelButton = fuelButton;
        gameManager.repairButton = repairButton;
        gameManager.individualE8041GUI = trailerPanels[0];
        gameManager.individualWaterGUI = trailerPanels[1];
        gameManager.individualFeederGUI = trailerPanels[2];
        gameManager.treeBreak = breakSound;
    }
}
