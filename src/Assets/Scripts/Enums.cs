/// <summary>
/// Named values that the game scripts share: trailer kinds, product and cargo kinds, field stages,
/// recorded task items, game modes, car events and evacuation state.
/// </summary>
public enum TraktorInstrumentType { None, Feeder_Container, Water_Container, E8041_Container }

/// <summary>
/// Paddock uses Products.None to mean that no trailer is hitched.
/// </summary>
public enum Products { None, Box, Animal, Feeds, Water }

public enum Cargo { None, Box, Wheat, Honey, Milk, Potato, Sunflower, Wool }

public enum FieldState { Raw, Plowed, Seeded, Wet, Fertilized, PlantGrowing, ReadyToBeHarvested }

public enum ItemType
{
    FeedBought, WaterBought, AnimalBought, FeedDelived, WaterDelived, AnimalDelived,
    LoadedInContainer, Sold, Refuel, Repaired, DeliveredToHomeStore, FieldBought
}

public enum GameRegime { Free, Campaign, Career, Story, Cup }

public enum CarType { Traktor }

public enum CarEvents
{
    Refilling, Repairing, Garage, Shop, Home, Train, Bakery, Grainary, CantBuyField, Forest, Start, Water, Paddock
}

public enum EvacuationState { None, Decoupled }
