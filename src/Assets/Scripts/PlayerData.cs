/*
 * Keeps the player's progress as static fields and lists on one persistent object, and moves it
 * between memory and two stores. Gold goes to PlayerPrefs under "GoldCurrent", and the rest goes
 * to a BinaryFormatter file under Application.persistentDataPath. Awake keeps the first instance
 * across scene loads and calls LoadData; any later copy destroys itself. LoadData falls back to
 * LoadDefault when the key is absent, otherwise it reads gold and then the file, replacing a
 * missing or unreadable file with Initialize's starting data. The active scene name and GameRegime
 * decide which parts are read or written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

#region Classes

/// <summary>
/// Snapshot written by SaveToBinaryFile and read by LoadBinaryFile; its fields mirror PlayerData's
/// statics and lists.
/// </summary>
[Serializable]
public class GameData
{
    public int currentCar;
    public int currentTrailer;
    public int playerLevel;
    public int missionLevel;
    public int highestLevel;
    public int steeringType;
    public int tutorialCompleted;
    /// <summary>
    /// Carries PlayerData.tutorialCompletedTimber; the names differ, but save and load copy one
    /// into the other.
    /// </summary>
    public int tutorialCompletedLogging;
    public int tutorialCompletedTow;
    public int menuSteeringChoose;

    public int seeds;
    public int maxSeeds;
    public int fertilizer;
    public int maxFertilizer;

    public PlayerCar[] cars;
    public PlayerTrailer[] trailers;
    public List<FieldInformation> fields;

    public Vector3Serializer[] carPositions;
    public QuaternionSerializer[] carRotations;

    public Vector3Serializer[] trailerPositions;
    public QuaternionSerializer[] trailerRotations;

    public Paddock.PaddockData[] paddockData;

    public byte[] fogOfWar;
}

/// <summary>
/// Holds a Vector3 as three plain floats, so the saved graph contains only types the GameDataBinder
/// list accepts.
/// </summary>
[Serializable]
public struct Vector3Serializer
{
    public float x;
    public float y;
    public float z;

    public Vector3Serializer(Vector3 v3)
    {
        x = v3.x;
        y = v3.y;
        z = v3.z;
    }

    /// <summary>
    /// Overwrites this value's fields in place. Because the type is a struct, calling it on a copy,
    /// such as an array element taken into a local, leaves the original unchanged.
    /// </summary>
    public void Fill(Vector3 v3)
    {
        x = v3.x;
        y = v3.y;
        z = v3.z;
    }

    /// <summary>
    /// Builds a new Vector3 on every read, so changing the result does not change the stored
    /// floats.
    /// </summary>
    public Vector3 V3
    {
        get { return new Vector3(x, y, z); }
    }
}

/// <summary>
/// Holds a Quaternion as four plain floats for the same reason as Vector3Serializer; Q rebuilds it
/// from x, y, z and w as stored.
/// </summary>
[Serializable]
public struct QuaternionSerializer
{
    public float x;
    public float y;
    public float z;
    public float w;

    public QuaternionSerializer(Quaternion q)
    {
        x = q.x;
        y = q.y;
        z = q.z;
        w = q.w;
    }

    public void Fill(Quaternion q)
    {
        x = q.x;
        y = q.y;
        z = q.z;
        w = q.w;
    }

    public Quaternion Q
    {
        get { return new Quaternion(x, y, z, w); }
    }
}

/// <summary>
/// Saved state of one vehicle. Save and load keep Fuel and Durability in step with the tankVolume
/// and durability of the car flagged current.
/// </summary>
[Serializable]
public class PlayerCar
{

    public CarType type;
    public int engineUpgrade;
    public int brakeUpgrade;
    public int steerUpgrade;
    public float tankVolume;
    public float MAXTANKVOLUME;
    public float durability;
    public float MAXDURABILITY;
    private int _capacity;
    public int Capacity
    {
        get
        {
            return _capacity;
        }

        // Values above MaxCapacity are dropped and the old value stays. With MaxCapacity 20,
        // setting 25 leaves Capacity unchanged, so raise MaxCapacity first.
        set
        {
            if (value <= _maxCapacity)
            {
                _capacity = value;
            }
        }
    }

    private int _maxCapacity;
    public int MaxCapacity
    {
        get
        {
            return _maxCapacity;
        }

        set
        {
            _maxCapacity = value;
        }
    }
    public int price;

    public bool bought;
    public bool current;

    /// <summary>
    /// Both maxima are fixed at 100 whatever current values are passed. Upgrade levels start at 1,
    /// capacity starts at 0, and a new car is not flagged current.
    /// </summary>
    public PlayerCar(CarType type, int price, bool bought = false, float tankVolume = 100f, float durability = 100f, int maxCapacity = 0)
    {
        this.type = type;
        this.price = price;
        this.bought = bought;
        this.tankVolume = tankVolume;
        MAXTANKVOLUME = 100f;
        this.durability = durability;
        MAXDURABILITY = 100f;
        _capacity = 0;
        _maxCapacity = maxCapacity;
        engineUpgrade = 1;
        brakeUpgrade = 1;
        steerUpgrade = 1;
        current = false;
    }
}

// Lets the save's reader make only the types that GameData holds.
public class GameDataBinder : SerializationBinder
{
    static readonly Type[] types =
    {
        typeof(GameData), typeof(PlayerCar), typeof(PlayerTrailer), typeof(List<FieldInformation>), typeof(FieldInformation),
        typeof(FieldCellInformation), typeof(Vector3Serializer), typeof(QuaternionSerializer), typeof(Paddock.PaddockData),
        typeof(CarType), typeof(TraktorInstrumentType), typeof(Cargo), typeof(Products), typeof(FieldState)
    };

    /// <summary>
    /// Matches on the type's full name only and ignores the assembly name. Any name outside the
    /// list throws SerializationException, which LoadBinaryFile catches and answers with
    /// Initialize.
    /// </summary>
    public override Type BindToType(string assemblyName, string typeName)
    {
        Type type = types.FirstOrDefault(t => t.FullName == typeName);
        if (type == null)
        {
            throw new SerializationException("Unexpected type in the save: " + typeName);
        }
        return type;
    }
}

#endregion

public class PlayerData : MonoBehaviour
{

    /// <summary>
    /// Set by the first Awake; other code reaches the lists and instance methods through it.
    /// </summary>
    public static PlayerData instance;
    public static int playerLevel;
    public static int missionLevel;
    public static int highestLevel;
    public static int steeringType;
    /// <summary>
    /// The tutorial flags are used as 0 or 1; each TutorialCompleted method moves its flag from 0
    /// to 1 once.
    /// </summary>
    public static int tutorialCompleted = 0;
    public static int tutorialCompletedTimber = 0;
    public static int tutorialCompletedTow = 0;
    public static int menuSteeringChoose;
    public List<Paddock.PaddockData> paddockData = new List<Paddock.PaddockData>();

    public static event Action FuelChanged;
    public static event Action DurabilityChanged;
    /// <summary>
    /// A plain static delegate rather than an event, so any code can invoke or replace it; the Gold
    /// setter raises it.
    /// </summary>
    public static Action GoldChanged;

    public PlayerCar[] playerCars;
    public PlayerTrailer[] playerTrailers;
    public List<FieldInformation> fieldInfos;

    public Vector3Serializer[] carPositions;
    public QuaternionSerializer[] carRotations;

    public Vector3Serializer[] trailerPositions;
    public QuaternionSerializer[] trailerRotations;

    public static int currentCar;
    public static int currentTrailer;

    public bool goToUpgradeMenuFlag;

    /// <summary>
    /// Every assignment raises FuelChanged, even when the value is unchanged. Code that writes the
    /// private fuel field directly raises nothing.
    /// </summary>
    public static float Fuel
    {
        get
        {
            return fuel;
        }
        set
        {
            fuel = value;
            if (FuelChanged != null)
            {
                FuelChanged();
            }
        }
    }

    /// <summary>
    /// Initialize sets this from the starting car's tank, which is 100; LoadBinaryFile does not
    /// change it.
    /// </summary>
    public static float MaxFuel;
    static float fuel;

    public static float Durability
    {
        get
        {
            return durability;
        }
        set
        {
            durability = value;
            if (DurabilityChanged != null)
            {
                DurabilityChanged();
            }
        }
    }

    public static float MaxDurability;
    static float durability;

    public static GameRegime GameRegime { get; set; }

    private static int gold;
    /// <summary>
    /// Every assignment raises GoldChanged and logs the value. LoadData and LoadDefault write the
    /// private gold field instead, so loading raises no event.
    /// </summary>
    public static int Gold
    {
        get { return gold; }
        set
        {
            gold = value;
            if (GoldChanged != null)
                GoldChanged();
            Debug.Log("GOLD: " + value);
        }
    }
    #region Upgrade values

    /// <summary>
    /// Three tables with the same eleven entries, keyed 1 to 11; PlayerCar upgrade levels start at
    /// 1, the lowest key.
    /// </summary>
    public static Dictionary<int, int> EngineUpgrade = new Dictionary<int, int>
    {
        {1, 1000 },
        {2, 1500 },
        {3, 2000 },
        {4, 2500 },
        {5, 3000 },
        {6, 3500 },
        {7, 4000 },
        {8, 5000 },
        {9, 6000 },
        {10, 7000 },
        {11, 10000 }
    };

    public static Dictionary<int, int> BreaksUpgrade = new Dictionary<int, int>
    {
        {1, 1000 },
        {2, 1500 },
        {3, 2000 },
        {4, 2500 },
        {5, 3000 },
        {6, 3500 },
        {7, 4000 },
        {8, 5000 },
        {9, 6000 },
        {10, 7000 },
        {11, 10000 }
    };

    public static Dictionary<int, int> SteerUpgrade = new Dictionary<int, int>
    {
        {1, 1000 },
        {2, 1500 },
        {3, 2000 },
        {4, 2500 },
        {5, 3000 },
        {6, 3500 },
        {7, 4000 },
        {8, 5000 },
        {9, 6000 },
        {10, 7000 },
        {11, 10000 }
    };
    #endregion

    /// <summary>
    /// Appended directly to Application.persistentDataPath, so the leading slash serves as the path
    /// separator.
    /// </summary>
    private string savePath = "/playerDatav0_2.dat";

    void Awake()
    {

    // The first instance survives scene loads. A copy brought in by a later scene finds instance
    // already set and destroys itself, so only one set of data exists.
    if (instance == null)
        {
            // Делаем объект постаянным
            DontDestroyOnLoad(gameObject);
            instance = this;
            goToUpgradeMenuFlag = false;
            LoadData();
            // Cleared again after LoadData, so the flag ends false whatever loading did.
            goToUpgradeMenuFlag = false;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Gold comes from PlayerPrefs and everything else from the file. When the "GoldCurrent" key is
    /// absent, LoadDefault runs instead and the file is not read at all.
    /// </summary>
    public void LoadData()
    {
        Debug.Log("Load data");

        if (!PlayerPrefs.HasKey("GoldCurrent"))
        {
            LoadDefault();
            return;
        }

        // && binds tighter than ||, so stored gold is read in the menu scene in any regime, but in
        // the game scene only in Free. Campaign in the game scene starts from 2000, and any other
        // case leaves gold unchanged.
        if (GameRegime == GameRegime.Free && SceneManager.GetActiveScene().name == "game" ||SceneManager.GetActiveScene().name == "menu")
        {
            gold = PlayerPrefs.GetInt("GoldCurrent");
        }
        else if (GameRegime == GameRegime.Campaign)
        {
            if (SceneManager.GetActiveScene().name == "game")
            {
                gold = 2000;
            }
        }

        Debug.Log("gold: " + gold);

        LoadBinaryFile();
    }

    /// <summary>
    /// Starting values used when no gold key exists: 1000 gold, or 51000 in a development build.
    /// </summary>
    private void LoadDefault()
    {
        gold = 1000;
        if (Debug.isDebugBuild)
        {
            gold += 50000;
        }
        playerLevel = 1;
        highestLevel = 1;
        tutorialCompleted = 0;
        menuSteeringChoose = 1;
        Initialize();
    }

    public static Action TutorialComplitedEvent;
    /// <summary>
    /// Only the first call changes the flag and raises the event; later calls do nothing. All three
    /// tutorial methods share TutorialComplitedEvent, so listeners cannot tell which tutorial
    /// finished.
    /// </summary>
    public void TutorialCompleted()
    {
        if (tutorialCompleted == 0)
        {
            tutorialCompleted = 1;
            if (TutorialComplitedEvent != null)
            {
                TutorialComplitedEvent();
            }
        }
    }

    public void TutorialCompletedTimber()
    {
        if (tutorialCompletedTimber == 0)
        {
            tutorialCompletedTimber = 1;
            if (TutorialComplitedEvent != null)
            {
                TutorialComplitedEvent();
            }
        }
    }

    public void TutorialCompletedTow()
    {
        if (tutorialCompletedTow == 0)
        {
            tutorialCompletedTow = 1;
            if (TutorialComplitedEvent != null)
            {
                TutorialComplitedEvent();
            }
        }
    }

    /// <summary>
    /// Gold reaches PlayerPrefs only in Free regime, while the binary file is written in every
    /// regime.
    /// </summary>
    public void SaveData()
    {
        if (GameRegime == GameRegime.Free)
        {
            PlayerPrefs.SetInt("GoldCurrent", gold);
            PlayerPrefs.Save();
        }

        SaveToBinaryFile();
    }

    /// <summary>
    /// Saves on quit only from the game scene in Free regime; any other quit keeps the last written
    /// file and PlayerPrefs.
    /// </summary>
    void OnApplicationQuit()
    {
        if (SceneManager.GetActiveScene().name == "game" && GameRegime == GameRegime.Free)
        {
            SaveData();
        }
    }

    public void SetSteeringType(int type)
    {
        steeringType = type;
    }

    /// <summary>
    /// Deletes every PlayerPrefs key, including "GoldCurrent", so the next LoadData takes the
    /// LoadDefault path. Initialize resets cars, trailers and fields in memory, but the save file
    /// on disk stays as it is.
    /// </summary>
    [ContextMenu("Clear")]
    public void ClearData()
    {
        PlayerPrefs.DeleteAll();
        Initialize();
    }


    /// <summary>
    /// Creates the file anew, or truncates an existing one, then serializes a single GameData built
    /// from the statics and lists.
    /// </summary>
    private void SaveToBinaryFile()
    {
        // Записываем в бинарный файл с помощью BinaryFormatter
        using (FileStream fs = File.Create(Application.persistentDataPath + savePath))
        {
            BinaryFormatter bf = new BinaryFormatter();

            Debug.Log("<b>File saved at: </b>" + Application.persistentDataPath + savePath);

            if (SceneManager.GetActiveScene().name == "game")
            {
                // Called only in the game scene, before the snapshot below is built.
                FieldsController.instance.SaveFields();
            }

            // Сохраняем данные в GameData
            GameData gd = new GameData
            {
                playerLevel = playerLevel,
                missionLevel = missionLevel,
                highestLevel = highestLevel,
                steeringType = steeringType,
                tutorialCompleted = tutorialCompleted,
                tutorialCompletedLogging = tutorialCompletedTimber,
                tutorialCompletedTow = tutorialCompletedTow,
                menuSteeringChoose = menuSteeringChoose,
                cars = playerCars,
                trailers = playerTrailers,
                fields = fieldInfos,
                currentCar = 0,
                currentTrailer = 0,
            };

            // gd.cars refers to the same array of PlayerCar objects, so copying Fuel and
            // Durability into the current car here still reaches the serialized data.
            PlayerCar pc = GetCurrentCar();
            if (pc != null)
            {
                pc.tankVolume = Fuel;
                pc.durability = Durability;
            }

            if (SceneManager.GetActiveScene().name == "game" && GameRegime == GameRegime.Free)
            {
                // Fresh arrays sized to the car and trailer counts make the block below read every
                // position from the scene. Paddock data is collected only when a PaddockController
                // exists; otherwise gd.paddockData stays null.
                carPositions = new Vector3Serializer[playerCars.Length];
                carRotations = new QuaternionSerializer[playerCars.Length];
                trailerPositions = new Vector3Serializer[playerTrailers.Length];
                trailerRotations = new QuaternionSerializer[playerTrailers.Length];
                if (PaddockController.instance != null)
                {
                    paddockData = new List<Paddock.PaddockData>();
                    for (int i = 0; i < PaddockController.instance.listPaddock.Count; i++)
                    {
                        paddockData.Add(PaddockController.instance.listPaddock[i].currentValues);
                    }
                    gd.paddockData = paddockData.ToArray();
                }
            }

            // Positions are written only when carPositions has entries, either the arrays just
            // made or ones kept from an earlier load. Otherwise the four position fields of gd
            // stay null.
            if (carPositions != null && carPositions.Length > 0)
            {
                gd.carPositions = new Vector3Serializer[playerCars.Length];
                gd.carRotations = new QuaternionSerializer[playerCars.Length];
                gd.trailerPositions = new Vector3Serializer[playerTrailers.Length];
                gd.trailerRotations = new QuaternionSerializer[playerTrailers.Length];

                // GameManager.instance.cars must line up with playerCars by index, and
                // instrumentTransforms with playerTrailers, because each slot reads the scene
                // object at the same index. In the menu or in Campaign, the values kept from the
                // last load or game-scene save are copied through unchanged.
                for (int i = 0; i < playerCars.Length; i++)
                {
                    if (SceneManager.GetActiveScene().name == "game" && GameRegime == GameRegime.Free)
                    {
                        gd.carPositions[i] = new Vector3Serializer(GameManager.instance.cars[i].view.transform.position);
                        gd.carRotations[i] = new QuaternionSerializer(GameManager.instance.cars[i].view.transform.rotation);
                        carPositions[i] = new Vector3Serializer(GameManager.instance.cars[i].view.transform.position);
                        carRotations[i] = new QuaternionSerializer(GameManager.instance.cars[i].view.transform.rotation);
                    }
                    else if (SceneManager.GetActiveScene().name == "menu" || GameRegime == GameRegime.Campaign)
                    {
                        gd.carPositions[i] = carPositions[i];
                        gd.carRotations[i] = carRotations[i];
                    }
                }

                for (int i = 0; i < playerTrailers.Length; i++)
                {
                    if (SceneManager.GetActiveScene().name == "game" && GameRegime == GameRegime.Free)
                    {
                        gd.trailerPositions[i] = new Vector3Serializer(FieldsController.instance.instrumentTransforms[i].position);
                        gd.trailerRotations[i] = new QuaternionSerializer(FieldsController.instance.instrumentTransforms[i].rotation);
                        trailerPositions[i] = new Vector3Serializer(FieldsController.instance.instrumentTransforms[i].position);
                        trailerRotations[i] = new QuaternionSerializer(FieldsController.instance.instrumentTransforms[i].rotation);
                    }
                    else if (SceneManager.GetActiveScene().name == "menu" || GameRegime == GameRegime.Campaign)
                    {
                        gd.trailerPositions[i] = trailerPositions[i];
                        gd.trailerRotations[i] = trailerRotations[i];
                    }
                }
            }

            bf.Serialize(fs, gd);
        }
    }

    /// <summary>
    /// The binder limits deserialization to the types GameData holds. Any exception while reading,
    /// from the binder or a damaged file, resets to Initialize's data and leaves the file untouched
    /// until the next save.
    /// </summary>
    private void LoadBinaryFile()
    {
        // Загружаем данные из бинарного файла с помощью BinaryFormatter
        if (File.Exists(Application.persistentDataPath + savePath))
        {
            using (FileStream fs = File.Open(Application.persistentDataPath + savePath, FileMode.Open))
            {
                BinaryFormatter bf = new BinaryFormatter();
                bf.Binder = new GameDataBinder();

                GameData gd;
                try
                {
                    gd = (GameData)bf.Deserialize(fs);
                }
                catch (Exception e)
                {
                    // The file is corrupt: start with the initial data
                    Debug.LogError("The save can't be read: " + e.Message);
                    Initialize();
                    return;
                }

                playerLevel = gd.playerLevel;
                missionLevel = gd.missionLevel;
                highestLevel = gd.highestLevel;
                steeringType = gd.steeringType;
                tutorialCompleted = gd.tutorialCompleted;
                tutorialCompletedTimber = gd.tutorialCompletedLogging;
                tutorialCompletedTow = gd.tutorialCompletedTow;
                menuSteeringChoose = gd.menuSteeringChoose;
                playerCars = gd.cars;
                currentCar = gd.currentCar;
                playerTrailers = gd.trailers;
                fieldInfos = gd.fields;
                carPositions = gd.carPositions;
                carRotations = gd.carRotations;
                trailerPositions = gd.trailerPositions;
                trailerRotations = gd.trailerRotations;
                // The setters raise FuelChanged and DurabilityChanged; with no car flagged
                // current, both keep their earlier values.
                PlayerCar pc = GetCurrentCar();
                if (pc != null)
                {
                    Fuel = pc.tankVolume;
                    Durability = pc.durability;
                }

                // Scene objects move only in the game scene in Free regime with a GameManager
                // present, and only when the save holds positions. paddockData is restored on the
                // same path.
                if (SceneManager.GetActiveScene().name == "game" && GameRegime == GameRegime.Free && GameManager.instance != null)
                {
                    if (gd.carPositions != null)
                    {
                        Debug.Log("Позиция машин");
                        paddockData = gd.paddockData != null ? new List<Paddock.PaddockData>(gd.paddockData) : new List<Paddock.PaddockData>();
                        for (int i = 0; i < playerCars.Length; i++)
                        {
                            // Reads the saved arrays by the playerCars and playerTrailers indices,
                            // so they must be at least as long as those lists.
                            GameManager.instance.cars[i].view.transform.position = gd.carPositions[i].V3;
                            GameManager.instance.cars[i].view.transform.rotation = gd.carRotations[i].Q;
                        }

                        for (int i = 0; i < playerTrailers.Length; i++)
                        {
                            FieldsController.instance.instrumentTransforms[i].position = gd.trailerPositions[i].V3;
                            FieldsController.instance.instrumentTransforms[i].rotation = gd.trailerRotations[i].Q;
                        }
                    }
                }
            }
        }
        else
        {
            // Файл не найден, значит создаем пустую игру с начальными данными

            Initialize();
            // A missing file gets starting data and is written straight away, so the next load
            // finds it.
            SaveToBinaryFile();
        }
    }

    /// <summary>
    /// Starting data is one tractor bought at price 0 with 100 tank and 100 durability, which also
    /// become MaxFuel and MaxDurability. Three bought trailers and an empty field list are added
    /// too. Level counters, tutorial flags and gold are left unchanged.
    /// </summary>
    private void Initialize()
    {
        playerCars = new PlayerCar[1];
        playerCars[0] = new PlayerCar(CarType.Traktor, 0, true, 100f, 100f);
        Fuel = playerCars[0].tankVolume;
        MaxFuel = Fuel;
        Durability = playerCars[0].durability;
        MaxDurability = Durability;

        playerTrailers = new PlayerTrailer[]
        {
            new PlayerTrailer(TraktorInstrumentType.Feeder_Container, 0, true, 0, 3000),
            new PlayerTrailer(TraktorInstrumentType.Water_Container, 0, true, 0, 3000),
            new PlayerTrailer(TraktorInstrumentType.E8041_Container, 0, true, 0, 20)
        };
        fieldInfos = null;
        fieldInfos = new List<FieldInformation>();
    }

    public PlayerCar GetCarOfType(CarType type)
    {
        // Returns the first car of the given type, or null when none matches.
        return playerCars.FirstOrDefault(car => car.type == type);
    }

    /// <summary>
    /// Returns the first car flagged current, or null when none is.
    /// </summary>
    public PlayerCar GetCurrentCar()
    {
        return playerCars.FirstOrDefault(car => car.current == true);
    }

    /// <summary>
    /// Listed in the Inspector's context menu; it goes through the Fuel setter, so listeners see
    /// the empty tank.
    /// </summary>
    [ContextMenu("Make fuel tank empty")]
    public void MakeTankEmpty()
    {
        Fuel = 0;
    }
}
