/*
 * Checks the game rules through the Play helpers: each test calls Start to build a fresh game from
 * its arguments, then drives it with text commands through Do and reads the results back from
 * static player data, singletons and scene objects. Since that state is shared, the game must be
 * started before any command or lookup. The assembly attribute keeps tests from running in
 * parallel, so they never share it at once.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The rules, branches and error paths that the jobs rest on.
public class RuleTests : Play
{
    [Fact]
    public void NoSaveGivesDefaultGoldAndASaveGivesItsGoldInFreeRideAnd2000InTheCampaign()
    {
        // With no save in this test's own folder the campaign starts at 1000. After quitting free
        // ride with 555, the next free start reads 555 back, while campaign mission 1 is still
        // expected at 2000.
        Start("campaign", "1");
        Assert.Equal(1000, PlayerData.Gold);
        Start("free");
        PlayerData.Gold = 555;
        Do("quit");
        Start("free");
        Assert.Equal(555, PlayerData.Gold);
        Start("campaign", "1");
        Assert.Equal(2000, PlayerData.Gold);
    }

    [Fact]
    public void APartLoadSellsAt35AUnitAtTheSellPoint()
    {
        Start("free");
        Hitch("E8041");
        // Ten boxes at 35 each make 10 × 35 = 350, so gold goes from the starting 1000 to 1350,
        // read after a 6-second wait.
        FieldsController.instance.Telega(Products.Box, 10);
        Do("enter SellPoint E8041", "click SellButton", "wait 6");
        Assert.Equal(1000 + 350, PlayerData.Gold);
        Assert.Equal("Sold for 350", Popup);
    }

    [Fact]
    public void TheCarRefusesALoadAboveItsCapacity()
    {
        Start("free");
        PlayerCar car = GameManager.instance.currentPlayerCarInfo;
        // With the default capacity the cheat harvest leaves the load at 0. With MaxCapacity
        // raised to 150, two more harvests are expected to leave it at 100, below that limit.
        Do("menu FieldsController Harvest Cheat");
        Assert.Equal(0, car.Capacity);
        car.MaxCapacity = 150;
        Do("menu FieldsController Harvest Cheat", "menu FieldsController Harvest Cheat");
        Assert.Equal(100, car.Capacity);
    }

    [Theory]
    [InlineData(80, false)]
    [InlineData(79, true)]
    public void RefillIsOfferedBelow80PercentOfTheTank(float fuel, bool offered)
    {
        // 80 is the boundary: at 80 the popup shows and the button stays hidden, while at 79 the
        // button shows and there is no popup.
        Start("free");
        PlayerData.Fuel = fuel;
        Do("enter Refilling");
        Assert.Equal(offered, Shown("FuelButton"));
        Assert.Equal(offered ? null : "You don't need to refill", Popup);
    }

    [Fact]
    public void RepairCantBeClickedWithoutTheGold()
    {
        Start("free");
        // With 100 gold the click is rejected: the command runner returns a message, and
        // durability stays at 10.
        PlayerData.Gold = 100;
        PlayerData.Durability = 10;
        Do("enter Repairing");
        Assert.Contains("RepairButton can't be clicked", Do("click RepairButton"));
        Assert.Equal(10, PlayerData.Durability);
    }

    [Theory]
    [InlineData("UF1801_watering", "Water", TraktorInstrumentType.Water_Container, 3000, 780)]
    [InlineData("E8041", "Animals", TraktorInstrumentType.E8041_Container, 20, 650)]
    public void ShopSellsWaterAndAnimalsAtTheirPrices(string trailer, string item, TraktorInstrumentType type, int full, int gold)
    {
        // From the starting 1000, water takes 220 (780 left) and animals 350 (650 left). The
        // trailer then holds its full amount, 3000 or 20.
        Start("free");
        Buy(trailer, item);
        Assert.Equal(gold, PlayerData.Gold);
        Assert.Equal(full, Trailer(type).Capacity);
    }

    [Fact]
    public void ShopWithoutATrailerSaysSo()
    {
        Start("free");
        Do("enter Shop");
        Assert.Equal("You don’t have any trailer.", Popup);
        Assert.False(Shown("ShopWindow"));
    }

    [Fact]
    public void PlugButtonStaysHiddenWhenTheTrailerFacesAnotherWay()
    {
        Start("free");
        // The tractor is turned 90° about the vertical axis before staying in the zone, and that
        // turn alone is what keeps the plug button hidden.
        Do("goto Feeder");
        Get("HeadTracktor").transform.rotation = Quaternion.Euler(0, 90, 0);
        Do("stay Feeder/TrailerZone");
        Assert.False(Shown("PlugButton"));
    }

    [Fact]
    public void PaddockTakesFeedsButNoBoxes()
    {
        Start("free");
        Hitch("E8041");
        // The five boxes stay on the trailer after plugging at the paddock. The feeder then leaves
        // 3000 feeds in the first paddock and counts as one delivery.
        FieldsController.instance.Telega(Products.Box, 5);
        Do("enter Paddock E8041", "click PlugButton");
        Assert.Equal(5, Trailer(TraktorInstrumentType.E8041_Container).Capacity);

        Buy("Feeder", "Feeds");
        Do("enter Paddock Feeder");
        Assert.Equal(3000, PaddockController.instance.listPaddock[0].currentValues.feeds);
        Assert.Equal(1, GameManager.instance.taskController.FeedsDelived);
    }

    [Theory]
    [InlineData(3, TraktorInstrumentType.E8041_Container, 20, Products.Box)]
    [InlineData(4, TraktorInstrumentType.E8041_Container, 20, Products.Animal)]
    [InlineData(5, TraktorInstrumentType.Water_Container, 3000, Products.None)]
    [InlineData(6, TraktorInstrumentType.Feeder_Container, 3000, Products.Feeds)]
    public void CampaignMissionHitchesAFullTrailer(int mission, TraktorInstrumentType type, int full, Products product)
    {
        // Each mission number is expected to hitch its own trailer type, already full, with the
        // matching product.
        Start("campaign", mission.ToString());
        PlayerTrailer trailer = FieldsController.instance.CurrentTrailer;
        Assert.Equal(type, trailer.type);
        Assert.Equal(full, trailer.Capacity);
        Assert.Equal(product, trailer.product);
    }

    [Fact]
    public void CampaignDeliveryCompletesTheMissionAtItsCount()
    {
        Start("campaign", "5");
        int completed = 0;
        // Counting the event instead of reading a flag shows it fires exactly once for this single
        // delivery.
        GameManager.instance.taskController.MissionCompleted += () => completed++;
        Do("enter Paddock UF1801_watering");
        Assert.Equal(1, completed);
    }

    [Fact]
    public void RepairMissionBreaksTheTractor()
    {
        Start("campaign", "2");
        // Mission 2 starts with durability 20 and a full tank.
        Assert.Equal(20, PlayerData.Durability);
        Assert.Equal(100, PlayerData.Fuel);
    }

    [Fact]
    public void CheckpointsMoveTheMissionTargetToTheFinish()
    {
        Start("campaign", "0");
        // The TaskController object is itself the target, and it moves from checkpoint to
        // checkpoint and then to the finish.
        var target = Get("TaskController").transform;
        Assert.True(Get<SphereCollider>("TaskController").enabled);
        Assert.Equal(Get("Checkpoint1").transform.position, target.position);
        Do("enter Checkpoint1");
        Assert.Equal(Get("Checkpoint2").transform.position, target.position);
        Assert.False(Shown("Checkpoint1"));
        Do("enter Checkpoint2");
        Assert.Equal(Get("Finish").transform.position, target.position);

        // After the arrow is hidden by hand, the 0.1-second wait checks that it stays hidden.
        GameManager.instance.taskController.StopUseArrow();
        Get("Arrow").SetActive(false);
        Do("wait 0.1");
        Assert.False(Shown("Arrow"));
    }

    [Theory]
    [InlineData(false, true)]
    [InlineData(true, false)]
    public void TimedMissionIsLostWhenTheTimeRunsOutFirst(bool finishFirst, bool lost)
    {
        Start("campaign", "7");
        // Reaching the finish before the 31-second wait hides the timer and avoids the lose
        // screen. Without it, the lose screen shows.
        if (finishFirst) Do("enter Finish");
        Do("wait 31");
        Assert.Equal(lost, Shown("LoseScreen"));
        Assert.Equal(!finishFirst, Shown("Timer"));
    }

    [Fact]
    public void ASecondFreeTaskWaitsForTheFirst()
    {
        Start("free");
        // The first giver is accepted, left and entered again, after which time scale is expected
        // to be back at 1.
        Do("enter TaskGiver1", "click TaskOK", "exit TaskGiver1", "enter TaskGiver1");
        Assert.Equal(1, Time.timeScale);
        Assert.Contains("can't touch", Do("enter TaskGiver2"));
        Assert.Same(Get<TaskGiver>("TaskGiver1"), GameManager.instance.freeRideTaskController.CurrentTaskGiver);
    }

    [Fact]
    public void ALogOnTheTerrainLosesTheGameAndHidesTheRopes()
    {
        Start("free");
        Do("goto Log", "hit Log HeadTracktor");
        Assert.False(Shown("LoseScreen"));
        // A collision with the terrain, sent straight to the log, disables the rope. Only the
        // later hit command shows the lost-log message and the lose screen.
        Engine.Send(Get("Log"), "OnCollisionEnter", new Collision { collider = Get<Collider>("Terrain") });
        Assert.False(Get<LineRenderer>("Rope").enabled);
        Do("hit Log Terrain");
        Assert.True(Shown("LostLogMessage"));
        Assert.True(Shown("LoseScreen"));
    }

    [Fact]
    public void ACommandWithoutItsObjectsOrNumberGetsTheListOfCommands()
    {
        Start("free");
        // A missing second object and a non-numeric wait both return the command list.
        Assert.Contains("commands:", game.Run("hit Tree"));
        Assert.StartsWith("commands:", game.Run("wait soon"));
    }

    [Fact]
    public void RescueCallIsOfferedOnlyAbove200Gold()
    {
        Start("free");
        // Exactly 200 gold is not enough, so the call button stays non-interactable.
        PlayerData.Gold = 200;
        Do("click RescueOpen");
        Assert.False(Get<Button>("RescueCall").interactable);
    }

    [Fact]
    public void SpawnersShowAllTheirObjectsForMinusOne()
    {
        Start("free");
        // -1 activates all 20 crates. The animal spawner is cleared first, so Set(-1) starts from
        // an empty set.
        Get<ObjectLimiter>("E8041/Crates").Set(-1);
        Assert.Equal(20, Get<BoxSpawner>("E8041/Crates")._listObj.FindAll(o => o.activeSelf).Count);
        var animals = Get<AnimalSpawner>("Paddock/PaddockAnimals");
        animals.ClearSet();
        animals.Set(-1);
        Assert.All(animals.listObj, a => Assert.True(a.activeSelf));
    }
}
