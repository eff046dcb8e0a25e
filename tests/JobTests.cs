/*
 * Runs the game's jobs end to end. Each test calls Start with a mode, mostly drives the scene
 * through text commands given to Do, and asserts on scene objects found by path, on PlayerData and
 * on the controller singletons. Timed effects are asserted after waits just over their length,
 * such as 2.1 s or 5.1 s. Some tests rely on what a quit leaves behind for the next Start in the
 * same test, so the order of their steps matters.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// One test a job, each through the start's scene and commands.
public class JobTests : Play
{
    [Fact]
    public void NewGameIsSavedOnQuitAndComesBackThenClearResets()
    {
        Start("free");
        // A fresh game has 1000 gold, one car and three empty trailers, listed as current/max
        // capacity.
        Assert.Equal(1000, PlayerData.Gold);
        Assert.Single(PlayerData.instance.playerCars);
        Assert.Equal(new[] { "Feeder_Container 0/3000", "Water_Container 0/3000", "E8041_Container 0/20" },
            PlayerData.instance.playerTrailers.Select(t => $"{t.type} {t.Capacity}/{t.MaxCapacity}"));

        // Buying feeds costs 270, which is why the reloaded game shows 730 gold.
        Buy("Feeder", "Feeds");
        FieldsController.instance.SetAllCellsTo(FieldState.Plowed);
        PaddockController.instance.listPaddock[0].currentValues.water = 7;
        // Quitting saves. The next Start must restore the gold, the feed load, the plowed cells,
        // the paddock water and where the tractor and trailer stood.
        Do("goto RescuePoint", "quit");

        Start("free");
        Assert.Equal(730, PlayerData.Gold);
        Assert.Equal(3000, Trailer(TraktorInstrumentType.Feeder_Container).Capacity);
        Assert.All(Object.FindObjectOfType<Field>().fieldCells.Cast<FieldCell>(), c => Assert.Equal(FieldState.Plowed, c.cellInfo.state));
        Assert.True(Get("Field/cell 0 0/ground").activeSelf);
        Assert.Equal(7, PaddockController.instance.listPaddock[0].currentValues.water);
        Assert.Equal(Get("RescuePoint").transform.position, Get("HeadTracktor").transform.position);
        Assert.Equal(Get("RescuePoint").transform.position, Get("Feeder").transform.position);

        // Clear in the PlayerData menu resets the save, so gold is back to 1000 and the feeder is
        // empty.
        Do("menu PlayerData Clear");
        Start("free");
        Assert.Equal(1000, PlayerData.Gold);
        Assert.Equal(0, Trailer(TraktorInstrumentType.Feeder_Container).Capacity);

        Do("quit");
        // A save file that can't be read must give a default game with three trailers and a full
        // tank.
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "playerDatav0_2.dat"), "not a save");
        Start("free");
        Assert.Equal(3, PlayerData.instance.playerTrailers.Length);
        Assert.Equal(100, PlayerData.Fuel);
    }

    [Fact]
    public void PlugButtonHitchesTheTrailerFacingTheTractorAndUnhitchesIt()
    {
        Start("free");
        // A second trailer zone built at run time with only a HighlightTrailer child; hitching
        // must hide its highlight too.
        var spriteless = new GameObject("SpritelessZone");
        spriteless.transform.SetParent(Get("Feeder").transform);
        new GameObject("HighlightTrailer").transform.SetParent(spriteless.transform);
        spriteless.AddComponent<TrailerZoneChecker>();
        // Lets a few frames pass before moving, so the added checker has started.
        Do("wait 0.1", "goto Feeder");
        // Standing at the trailer is not enough; the button appears only once the trailer zone
        // gets a stay.
        Assert.False(Shown("PlugButton"));
        Do("stay Feeder/TrailerZone");
        Assert.True(Shown("PlugButton"));
        // The same button hitches and, on the second click, unhitches. Hitching shows the feeder's
        // GUI at 0% and hides both highlights.
        Do("click PlugButton");
        Assert.Equal(TraktorInstrumentType.Feeder_Container, FieldsController.instance.CurrentTrailer.type);
        Assert.True(Shown("FeederGUI"));
        Assert.Equal("0%", Get<Text>("FeederGUI/ContainerPercentage").text);
        Assert.False(Get("Feeder/TrailerZone/HighlightTrailer").activeSelf);
        Assert.False(Get("SpritelessZone/HighlightTrailer").activeSelf);

        Do("click PlugButton");
        Assert.Null(FieldsController.instance.CurrentTrailer);
        Assert.False(Shown("FeederGUI"));
        Assert.True(Get("Feeder/TrailerZone/HighlightTrailer").activeSelf);
    }

    [Fact]
    public void ShopSellsFeedsIntoTheTrailerButNotIntoAFullOneAndPaysForAnAd()
    {
        Start("free");
        Hitch("Feeder");
        // This is one gold short of the 270 the feeds cost, so the buy button can't be clicked.
        PlayerData.Gold = 269;
        Do("enter Shop");
        Assert.Contains("BuyFeeds can't be clicked", Do("click BuyFeeds"));
        PlayerData.Gold = 1000;
        // Re-entering after raising gold to 1000 lets the buy go through. While open, the shop
        // pauses time and hides the car's canvas.
        Do("exit Shop", "enter Shop");
        Assert.True(Shown("ShopWindow"));
        Assert.False(Shown("RccCanvas"));
        Assert.Equal(0, Time.timeScale);
        // By the end of the 2.1 s wait the shop has closed, time runs again and the trailer is
        // full, shown as eight sacks.
        Do("click BuyFeeds", "wait 2.1");
        Assert.Equal(730, PlayerData.Gold);
        Assert.False(Shown("ShopWindow"));
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("100%", Get<Text>("FeederGUI/ContainerPercentage").text);
        Assert.Equal(8, Get("Feeder/Sacks").GetComponentsInChildren<Transform>().Count(t => t.name.StartsWith("FeedBag")));

        Do("exit Shop", "enter Shop");
        // A full trailer refuses more feed, and the gold stays at 730.
        Assert.Contains("BuyFeeds can't be clicked", Do("click BuyFeeds"));
        Assert.Equal(730, PlayerData.Gold);
        // The ad stub always completes a rewarded ad at once, which pays 150 (730 to 880).
        Do("click EarnButton");
        Assert.Equal(880, PlayerData.Gold);
    }

    [Fact]
    public void SellButtonUnloadsTheTrailerAndPaysForIt()
    {
        Start("free");
        // Animals cost 350 here, leaving 650 of the starting 1000.
        Buy("E8041", "Animals");
        Do("enter Shop");
        Assert.True(Shown("SellButton"));
        // Unloading runs over time. After 5 s some of the 20 animals are still aboard; after 11 s
        // all of them are sold for 700.
        Do("click SellButton", "wait 5");
        Assert.InRange(Trailer(TraktorInstrumentType.E8041_Container).Capacity, 1, 19);
        Do("wait 6");
        Assert.Equal(650 + 700, PlayerData.Gold);
        Assert.Equal("Sold for 700", Popup);
        Assert.Equal(0, Trailer(TraktorInstrumentType.E8041_Container).Capacity);
        Assert.Equal(1, GameManager.instance.taskController.Sold);
        // After the sale the tractor's engine is running.
        Assert.True(GameManager.instance.playerCar.rcc.engineRunning);
    }

    [Fact]
    public void GasStationRefillsALowTankForSeventyGold()
    {
        Start("free");
        Do("enter Refilling");
        // With a full tank the station only says so and hides the fuel button.
        Assert.Equal("You don't need to refill", Popup);
        Assert.False(Shown("FuelButton"));

        ClearPopup();
        // After the menu empties the tank, one click refills it to 100 for 70 gold (1000 to 930).
        Do("exit Refilling", "menu PlayerData Make fuel tank empty", "enter Refilling");
        Assert.Equal("Refill", Get<Text>("FuelButton/FuelButtonLabel").text);
        Do("click FuelButton");
        Assert.Equal(100, PlayerData.Fuel);
        Assert.Equal(930, PlayerData.Gold);
        Assert.False(Shown("FuelButton"));
    }

    [Fact]
    public void WorkshopRepairsAWornTractorForOneHundredTwentyGold()
    {
        Start("free");
        Do("enter Repairing");
        Assert.Equal("You don't need to repair", Popup);

        // Durability 50 counts as worn. Re-entering offers the repair, which costs 120 (1000 to
        // 880).
        PlayerData.Durability = 50;
        Do("exit Repairing", "enter Repairing", "click RepairButton");
        Assert.Equal(100, PlayerData.Durability);
        Assert.Equal(880, PlayerData.Gold);
    }

    [Fact]
    public void WaterPointFillsTheWaterTank()
    {
        Start("free");
        // Entering the water point with the Feeder, which is not a water trailer, must not log an
        // exception.
        Assert.DoesNotContain("Exception", Logged("enter Water Feeder"));
        Hitch("UF1801_watering");
        ClearPopup();
        // Filling ends within 2.1 s with the 3000-unit tank full and a popup.
        Do("enter Water UF1801_watering", "wait 2.1");
        Assert.Equal("Full water!", Popup);
        Assert.Equal(3000, Trailer(TraktorInstrumentType.Water_Container).Capacity);
        Assert.Equal("100%", Get<Text>("WaterGUI/ContainerPercentage").text);
    }

    [Fact]
    public void PaddockTakesTheTrailersLoad()
    {
        Start("free");
        Hitch("UF1801_watering");
        // The paddock takes all 3000 units of water and counts one water delivery.
        Do("enter Water UF1801_watering", "enter Paddock UF1801_watering");
        Assert.Equal(3000, PaddockController.instance.listPaddock[0].currentValues.water);
        Assert.Equal(0, Trailer(TraktorInstrumentType.Water_Container).Capacity);
        Assert.Equal(1, GameManager.instance.taskController.WaterDelived);
    }

    [Fact]
    public void BarnTakesTheTrailersLoadAndTellsWhatItIs()
    {
        Start("free");
        Buy("E8041", "Animals");
        ClearPopup();
        // The barn empties the hitched animal trailer and counts one delivery; entered without a
        // load, it only describes itself.
        Do("enter Home E8041");
        Assert.Equal(0, Trailer(TraktorInstrumentType.E8041_Container).Capacity);
        Assert.Equal(1, GameManager.instance.taskController.DeliveredToHomeStore);
        Do("enter Home");
        Assert.Equal("This is your barn.You store all your stuff here", Popup);
    }

    [Fact]
    public void ContainerFillsFromTheTrailerWhileTheCarCarriesALoad()
    {
        Start("free");
        Buy("E8041", "Animals");
        // The car is made full, 10 of 10, before the container is entered.
        GameManager.instance.currentPlayerCarInfo.MaxCapacity = 10;
        GameManager.instance.currentPlayerCarInfo.Capacity = 10;
        var container = Get<CargoContainer>("Container");
        // Two stays right after entering move a single unit: the trailer goes from 20 to 19 and
        // the container from 0 to 1. One more unit moves only after a further 0.3 s.
        Do("enter Container E8041", "stay Container E8041", "stay Container E8041");
        Assert.Equal(19, Trailer(TraktorInstrumentType.E8041_Container).Capacity);
        Assert.Equal(1, container.ContainerCapacity);
        Assert.True(Get<ParticleSystem>("E8041/UnloadParticles").isPlaying);
        Do("wait 0.3", "stay Container E8041");
        Assert.Equal(2, container.ContainerCapacity);
        Assert.True(Get("Container/CurrentLevel").transform.localPosition.y > 0);
        Assert.Equal(2, GameManager.instance.taskController.LoadedInContainer);
    }

    [Fact]
    public void BuildingsSayWhyTheyCantBeUsedAndAreasSwitchTheMusic()
    {
        Start("free");
        string log = "";
        // Each building that can't be used gives its own refusal popup.
        foreach (var (place, message) in new[] { ("Garage", "You can’t buy any vehicles right now"), ("Train", "You can’t use this object right now."),
            ("Bakery", "You can’t make any bread right now"), ("Grainary", "You can’t store any grain right now"), ("CantBuyField", "You can’t buy this field right now") })
        {
            log += Logged("enter " + place);
            Assert.Equal(message, Popup);
            ClearPopup();
        }
        // At least one of those visits shows an interstitial, which the ad stub only logs.
        Assert.Contains("interstitial", log);
        // The music starts on the industrial-zone track, switches to forest in the forest area and
        // to farm on leaving it.
        Assert.Equal("industrial_zones", AudioManager.instance.backgroundSource.clip.name);
        Do("enter Forest");
        Assert.Equal("forest", AudioManager.instance.backgroundSource.clip.name);
        Do("exit Forest");
        Assert.Equal("farm", AudioManager.instance.backgroundSource.clip.name);
    }

    [Fact]
    public void CampaignMissionIsSetUpDoneAndPaidOnTheWinScreen()
    {
        Start("free");
        // A free game is saved in the forest first, so free mode can be checked for that position
        // after a campaign run.
        Do("goto Forest", "quit");
        // Campaign level 1 starts with 20 fuel and a refuel task, and its gold in this run starts
        // at 2000.
        Start("campaign", "1");
        Assert.Equal(20, PlayerData.Fuel);
        Assert.Equal("Your tank is almost empty: refuel at the gas station", Get<Text>("TaskTextLabel").text);
        // Refuelling costs 70 and finishing pays 150, giving 2000 - 70 + 150 = 2080; finishing
        // also unlocks level 2 and writes the save file.
        Do("enter Refilling", "click FuelButton", "click TaskOK", "enter Finish");
        Assert.True(Shown("WinScreen"));
        Assert.Equal("150", Get<Text>("WinReward").text);
        Assert.Equal(2000 - 70 + 150, PlayerData.Gold);
        Assert.Equal(2, PlayerData.highestLevel);
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "playerDatav0_2.dat")));

        Start("free");
        // The campaign run leaves the free save's tractor position, the forest, untouched.
        Assert.Equal(Get("Forest").transform.position, Get("HeadTracktor").transform.position);
    }

    [Fact]
    public void TaskGiverStartsAFreeTaskThatTheFinishCompletes()
    {
        Start("free");
        Do("enter TaskGiver1");
        // Taking a task pauses time and shows its text, an arrow and the task's objects, while the
        // next giver stays hidden.
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("Tow the log to the finish", Get<Text>("TaskTextLabel").text);
        Assert.True(Shown("Arrow"));
        Assert.False(Shown("TaskGiver2"));
        Assert.True(Shown("LoggingTruck/LogTrailer/TruckLog1"));

        Do("click TaskOK", "enter Finish");
        // Finishing clears the current task, shows the next giver, hides the task's log and hides
        // the first giver's marker.
        Assert.Null(GameManager.instance.freeRideTaskController.CurrentTask);
        Assert.True(Shown("TaskGiver2"));
        Assert.False(Shown("LoggingTruck/LogTrailer/TruckLog1"));
        Assert.False(Get("TaskGiver1/TaskGiver1Marker").activeSelf);
        // Engine.New gives the task's serializable fields their inspector defaults, so
        // setObjectsActiveForTask already exists to take the Log.
        var towLog = Engine.New<Task>();
        towLog.description = "Tow the log";
        towLog.setObjectsActiveForTask.objects = new[] { Get("Log") };
        var giver = Get<TaskGiver>("TaskGiver1");
        giver.chooseRandomly = true;
        giver.randomMissionContainer = new[] { towLog };
        // Within 300 s the first giver's marker is back, now offering the random task.
        Do("wait 300");
        Assert.True(Get("TaskGiver1/TaskGiver1Marker").activeSelf);

        Vector3 logPosition = Get("Log").transform.position;
        Do("enter TaskGiver1", "click TaskOK");
        // The log is moved away before finishing, and finishing must put it back where it was.
        Get("Log").transform.position = Vector3.zero;
        Do("enter Finish", "wait 0.1");
        Assert.Equal(logPosition, Get("Log").transform.position);
    }

    [Fact]
    public void LoseTriggerEndsTheGameAndTheFreeTask()
    {
        Start("free");
        // Hitting the lose trigger during a free task shows the lose screen and drops the task.
        Do("enter TaskGiver1", "click TaskOK", "enter LoseTrigger");
        Assert.True(Shown("LoseScreen"));
        Assert.Null(GameManager.instance.freeRideTaskController.CurrentTask);
    }

    [Fact]
    public void LeavingTheMapBringsTheTractorBackAndTheRescueCallCosts200()
    {
        Start("free");
        // Leaving the map puts the tractor at the rescue point. A rescue call does the same for
        // 200 gold (1000 to 800).
        Do("goto MapEdge", "enter MapEdge");
        Assert.Equal(Get("RescuePoint").transform.position, Get("HeadTracktor").transform.position);
        Do("goto Forest", "click RescueOpen", "click RescueCall");
        Assert.Equal(800, PlayerData.Gold);
        Assert.Equal(Get("RescuePoint").transform.position, Get("HeadTracktor").transform.position);
    }

    [Fact]
    public void FieldIsAGridOfCellsOnTheTerrainThatCanAllBeSet()
    {
        Start("free");
        var field = Object.FindObjectOfType<Field>();
        // The field is a 5 by 3 grid of 15 cells. The corners at (25,0,27) and (33,0,31) put the
        // cells 2 units apart in x (8/4) and in z (4/2).
        Assert.Equal(new[] { 5, 3 }, new[] { field.fieldCells.GetLength(0), field.fieldCells.GetLength(1) });
        Assert.Equal(15, field.Raw);
        Assert.Equal(new Vector3(25, 0, 27), field.fieldCells[0, 0].transform.position);
        Assert.Equal(new Vector3(33, 0, 31), field.fieldCells[4, 2].transform.position);
        // SetAllCellsTo works both for one field by name and for all fields.
        FieldsController.instance.SetAllCellsTo("Field", FieldState.Seeded);
        Assert.All(field.fieldCells.Cast<FieldCell>(), c => Assert.True(c.seeded.activeSelf));
        FieldsController.instance.SetAllCellsTo(FieldState.ReadyToBeHarvested);
        Assert.All(field.fieldCells.Cast<FieldCell>(), c => Assert.Equal(FieldState.ReadyToBeHarvested, c.cellInfo.state));
    }

    [Fact]
    public void PaddockAnimalsWalkAndBoxStacksShowTheLoad()
    {
        Start("free");
        var animals = Get<AnimalSpawner>("Paddock/PaddockAnimals");
        Assert.Equal(3, animals.listAnimals.Count);
        var before = animals.listAnimals.Select(a => a.transform.position).ToArray();
        // After 20 s at least one of the three animals has moved. Clearing them must leave the
        // later frames free of exceptions.
        Do("wait 20");
        Assert.Contains(animals.listAnimals, a => a.transform.position != before[animals.listAnimals.IndexOf(a)]);
        animals.ClearSpawn();
        Assert.DoesNotContain("Exception", Logged("wait 0.1"));

        var crates = Get<BoxSpawner>("E8041/Crates");
        // Spawn(5) makes exactly five crates.
        crates.Spawn(5);
        Assert.Equal(5, crates._listObj.Count);

        Buy("E8041", "Animals");
        // Taking 13 from the 20 animals leaves 7 cow figures in the trailer.
        FieldsController.instance.Telega(Products.Animal, -13);
        Assert.Equal(7, Get("E8041/Livestock").GetComponentsInChildren<Transform>().Count(t => t.name.StartsWith("CowFigure")));
    }

    [Fact]
    public void PoolHandsOutAndTakesBackObjectsAndGrowsWhenEmpty()
    {
        Start("free");
        // Three pops give three different active cows, and Pool/Cows then has four children. A
        // returned cow is inactive and is the next one handed out.
        var cows = Enumerable.Range(0, 3).Select(_ => MonoPull.Instance.Pop("Cows")).ToArray();
        Assert.All(cows, c => Assert.True(c.activeSelf));
        Assert.Equal(3, cows.Distinct().Count());
        Assert.Equal(4, Get("Pool/Cows").transform.childCount);
        MonoPull.Instance.Return(cows[0]);
        Assert.False(cows[0].activeSelf);
        Assert.Same(cows[0], MonoPull.Instance.Pop("Cows"));
    }

    [Fact]
    public void HudHelpersFollowTheGame()
    {
        Start("free");
        GameManager.instance.Popup("Hello");
        Assert.Equal("Hello", Popup);
        // A popup clears itself within 4.1 s.
        Do("wait 4.1");
        Assert.Null(Popup);

        var slider = Get<Slider>("Slider");
        // The fill is hidden at 0.01 and shown at 0.5, and this still works after the slider is
        // deactivated and activated again.
        slider.value = 0.01f;
        Assert.False(Get("Slider/Fill Area").activeSelf);
        slider.value = 0.5f;
        Assert.True(Get("Slider/Fill Area").activeSelf);
        slider.gameObject.SetActive(false);
        slider.gameObject.SetActive(true);
        slider.value = 0.01f;
        Assert.False(Get("Slider/Fill Area").activeSelf);

        Get("FPSController").SetActive(true);
        Assert.True(Shown("PlayerCanvas"));
        var draw = Get<JoystickDraw>("JoystickArea");
        Do("wait 0.1");
        // A 200-unit drag from (100,100) leaves the knob only 100 units right of the press point,
        // the stub Joystick's default range.
        draw.OnBeginDrag(new UnityEngine.EventSystems.PointerEventData { position = new Vector2(100, 100) });
        draw.OnDrag(new UnityEngine.EventSystems.PointerEventData { position = new Vector2(300, 100) });
        Assert.Equal(new Vector3(200, 100, 0), Get("Joystick").transform.position);
        Assert.True(Get<Image>("Joystick").enabled);
        // Turning the first-person controller off hides its canvas and the knob image.
        Get("FPSController").SetActive(false);
        Assert.False(Shown("PlayerCanvas"));
        Assert.False(Get<Image>("Joystick").enabled);

        Do("wait 1");
        // After a second the camera faces along -x, with a dot product above 0.99.
        Assert.True(Vector3.Dot(Get("MainCamera").transform.forward, -Vector3.right) > 0.99f);
        Assert.False(Get<LineRenderer>("Rope").enabled);
        // The rope is drawn only once the tractor is near the log.
        Do("goto Log", "wait 0.1");
        Assert.True(Get<LineRenderer>("Rope").enabled);

        Assert.False(Get("DevPanel").activeSelf);
        Assert.False(Get("SellSign").activeSelf);
        // Mud sets inDirt and the target area clears it. The target's renderer is hidden while the
        // tractor is inside.
        Do("enter Mud");
        Assert.True(GameManager.instance.inDirt);
        Do("exit Mud", "enter Target");
        Assert.False(GameManager.instance.inDirt);
        Assert.False(Get<MeshRenderer>("Target").enabled);
        Do("exit Target");
        Assert.True(Get<MeshRenderer>("Target").enabled);

        // Campaign level 3 shows the sell sign and has no road block.
        Start("campaign", "3");
        Assert.True(Shown("SellSign"));
        Assert.False(Shown("RoadBlock"));
    }

    [Fact]
    public void WinchBreaksTheTreeAndLogsOnACarGetBodiesUntilItIsDecoupled()
    {
        Start("free");
        Do("enter Winch Tree");
        // The winch makes the tree a body of mass 2000, and it stays the only child of Trees; 5.1
        // s later its body is gone.
        Assert.Equal(2000, Get<Rigidbody>("Tree").mass);
        Assert.Equal(new[] { "Tree" }, Get("Trees").transform.Cast<Transform>().Select(t => t.name));
        Assert.True(GameManager.instance.treeBreak.isPlaying);
        Do("wait 5.1");
        Assert.Null(Get<Rigidbody>("Tree"));

        Assert.NotNull(Get<Rigidbody>("LogCar/CarLog1"));
        // Decoupling the car removes the bodies from its logs within 0.1 s.
        Get<CarEvacuation>("LogCar").State = EvacuationState.Decoupled;
        Do("wait 0.1");
        Assert.Null(Get<Rigidbody>("LogCar/CarLog1"));

        // The tow truck takes the car that entered it as the one to evacuate.
        Do("enter TowTruck LogCar");
        Assert.Same(Get("LogCar"), Get<Tow>("TowTruck").carToEvacuate);

        int entered = 0;
        Get<PlayerTrigger>("BarnDoor").PlayerEntered += () => entered++;
        // Entering a child part raises the BarnDoor PlayerTrigger's event exactly once.
        Do("enter BarnDoor/DoorPart");
        Assert.Equal(1, entered);

        // The tow sound plays the hydraulic clip and stops within 1.1 s.
        Get<PlayerAnimSounds>("HeadTracktor").PlayTowSound();
        Assert.Equal("hydraulic", AudioManager.instance.soundSource.clip.name);
        Assert.True(AudioManager.instance.soundSource.isPlaying);
        Do("wait 1.1");
        Assert.False(AudioManager.instance.soundSource.isPlaying);
    }

    [Fact]
    public void SprinklerButtonSwitchesTheWaterTankAndUnhitchingSwitchesItOff()
    {
        Start("free");
        Hitch("UF1801_watering");
        var animator = Get<Animator>("UF1801_watering");
        // The sprinkler button sets Active and shows the drive sprite; 10 s later the work
        // trigger, the spray collider and the sprinklers are on.
        Do("click SprinklerButton");
        Assert.True(animator.GetBool("Active"));
        Assert.Equal("drive", Get<Image>("SprinklerButton").overrideSprite.name);
        Do("wait 10.1");
        Assert.True(Get<Collider>("UF1801_watering/WorkTrigger").enabled);
        Assert.True(Get<Collider>("UF1801_watering/WorkTrigger/SprayCollider").enabled);
        Assert.True(Get<ParticleSystem>("UF1801_watering/Sprinklers").isPlaying);

        // Unhitching switches the sprinklers, the Active flag and the work trigger off within 8.1
        // s.
        Do("click PlugButton", "wait 8.1");
        Assert.False(animator.GetBool("Active"));
        Assert.False(Get<ParticleSystem>("UF1801_watering/Sprinklers").isPlaying);
        Assert.False(Get<Collider>("UF1801_watering/WorkTrigger").enabled);

        Hitch("Feeder");
        // The seeder button does the same for the feeder within 1.6 s.
        Do("click SeederButton", "wait 1.6");
        Assert.True(Get<Animator>("Feeder").GetBool("Active"));
        Assert.True(Get<Collider>("Feeder/WorkTrigger").enabled);
    }

    [Fact]
    public void ReplaceMenuItemPutsThePrefabInEachObjectsPlace()
    {
        Start("free");
        // The Replace menu item gives each crate the prefab's renderer, keeps each crate where it
        // stood and leaves only one Crate1.
        Do("menu Replacer Replace");
        Assert.NotNull(Get<MeshRenderer>("Crate1"));
        Assert.Equal(new Vector3(7, 0, -5), Get("Crate2").transform.position);
        Assert.Single(Engine.Objects, g => g.name == "Crate1");
    }
}
