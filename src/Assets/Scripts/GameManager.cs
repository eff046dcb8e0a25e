/*
 * Acts as the scene's central hub. Awake publishes the instance. Start then reads the chosen car
 * from PlayerData, copies its limits into PlayerData, and initialises the task controllers and, if
 * one exists, a MonoPull. Other scripts call it to show messages and trailer panels, to rebind the
 * shared sell, fuel and repair buttons, and to unload the current trailer. Pausing works through
 * Time.timeScale, which both the shop and GameOver use.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Awake sets this to whichever GameManager woke last. Paddock reads it, so it is only usable
    /// after that Awake has run.
    /// </summary>
    public static GameManager instance;

    [Header("Controllers")]
    public FieldsController fieldsController;
    public TaskController taskController;
    public FreeRideTaskController freeRideTaskController;

    [Header("Cars")]
    public Car playerCar;
    public Car[] cars;
    public Transform playerTransform;
    public Transform playerPerson;
    public Transform rescuePoint;
    [HideInInspector] public PlayerCar currentPlayerCarInfo;
    [HideInInspector] public bool inDirt;

    [Header("GUI")]
    public PopupInfo popupInfo;
    public TextManager textManager;
    public GameObject messageWindow;
    public Text messageText;
    public GameObject commonGUI;
    public GameObject rccCanvas;
    public GameObject lostLogMessage;
    public GameObject rateUsPanel;
    public GameObject shop;
    public Button sellButton;
    public Button fuelButton;
    public Button repairButton;
    public Transform individualE8041GUI;
    public Transform individualWaterGUI;
    public Transform individualFeederGUI;

    [Header("Sounds")]
    public AudioSource treeBreak;

    public event Action YouLose;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // Marks the chosen car as current and copies its tank and durability limits into
        // PlayerData's static MaxFuel and MaxDurability, before the task controllers are
        // initialised.
        currentPlayerCarInfo = PlayerData.instance.playerCars[PlayerData.currentCar];
        currentPlayerCarInfo.current = true;
        PlayerData.MaxFuel = currentPlayerCarInfo.MAXTANKVOLUME;
        PlayerData.MaxDurability = currentPlayerCarInfo.MAXDURABILITY;

        taskController.Init();
        freeRideTaskController.Init();
        MonoPull pull = FindObjectOfType<MonoPull>();
        if (pull != null)
        {
            pull.Init();
        }
    }

    public void ShowWindow(string text)
    {
        messageWindow.SetActive(true);
        messageText.text = text;
    }

    public void Popup(string text)
    {
        popupInfo.Show(text);
    }

    /// <summary>
    /// All three panels are hidden first, so at most one is ever shown; None, or any other value,
    /// leaves them all hidden.
    /// </summary>
    public void SetOnTrailersGUI(TraktorInstrumentType type)
    {
        SetOffTrailersGUI();
        switch (type)
        {
            case TraktorInstrumentType.E8041_Container:
                individualE8041GUI.gameObject.SetActive(true);
                break;
            case TraktorInstrumentType.Water_Container:
                individualWaterGUI.gameObject.SetActive(true);
                break;
            case TraktorInstrumentType.Feeder_Container:
                individualFeederGUI.gameObject.SetActive(true);
                break;
        }
    }

    public void SetOffTrailersGUI()
    {
        individualE8041GUI.gameObject.SetActive(false);
        individualWaterGUI.gameObject.SetActive(false);
        individualFeederGUI.gameObject.SetActive(false);
    }

    public void SetSellButton(bool show, UnityAction onSell = null)
    {
        // Without onSell, the button sells everything through fieldsController.SellAllInTelega. It
        // is always interactable, and hideOnClick equals show, so a shown button hides itself
        // after a click.
        SetInteractionButton(sellButton, show, "Sell", onSell ?? fieldsController.SellAllInTelega, true, show);
    }

    /// <summary>
    /// Opening swaps rccCanvas for the shop and stops time; closing does the reverse and sets the
    /// time scale back to 1.
    /// </summary>
    public void SetShop(bool open)
    {
        shop.SetActive(open);
        rccCanvas.SetActive(!open);
        if (open)
        {
            Pause();
        }
        else
        {
            Play();
        }
    }

    public void SetFuelInteractionButton(bool show, string label, UnityAction onClick, bool interactable, bool hideOnClick)
    {
        SetInteractionButton(fuelButton, show, label, onClick, interactable, hideOnClick);
    }

    public void SetRepairInteractionButton(bool show, string label, UnityAction onClick, bool interactable, bool hideOnClick)
    {
        SetInteractionButton(repairButton, show, label, onClick, interactable, hideOnClick);
    }

    void SetInteractionButton(Button button, bool show, string label, UnityAction onClick, bool interactable, bool hideOnClick)
    {
        // Listeners are cleared first so that rebinding the same button never stacks old handlers.
        // The hide listener is added after onClick, so the action runs before the button
        // disappears.
        button.onClick.RemoveAllListeners();
        if (onClick != null)
        {
            button.onClick.AddListener(onClick);
        }
        if (hideOnClick)
        {
            button.onClick.AddListener(() => button.gameObject.SetActive(false));
        }
        button.interactable = interactable;
        button.GetComponentInChildren<Text>().text = label;
        button.gameObject.SetActive(show);
    }

    // Empties the hitched trailer through the fields controller and returns what it held.
    public int UnloadTrailer()
    {
        PlayerTrailer trailer = fieldsController.CurrentTrailer;
        // A missing trailer counts as empty, and an empty trailer returns 0 at once without
        // touching the fields controller.
        int count = trailer != null ? trailer.Capacity : 0;
        if (count == 0)
        {
            return 0;
        }
        // The amount is passed negated to take it out: a water container of capacity 5 becomes
        // Water(-5), and 5 is returned. A type not listed here still returns its capacity, with
        // nothing removed.
        switch (trailer.type)
        {
            case TraktorInstrumentType.Feeder_Container:
                fieldsController.Feeded(-count);
                break;
            case TraktorInstrumentType.Water_Container:
                fieldsController.Water(-count);
                break;
            case TraktorInstrumentType.E8041_Container:
                fieldsController.Telega(trailer.product, -count);
                break;
        }
        return count;
    }

    public void SetHomeStore(ShopCargo shopCargo)
    {
        // Acts only when the store touched is the very GameObject of the current instrument; when
        // there is no instrument, nothing happens.
        if (fieldsController.currentInstrument == null || shopCargo.gameObject != fieldsController.currentInstrument.gameObject)
        {
            return;
        }
        // The counter rises once per unload, not once per unit, and not at all for an empty
        // trailer.
        if (UnloadTrailer() > 0)
        {
            taskController.DeliveredToHomeStore++;
        }
    }

    public void ShowRateUs()
    {
        rateUsPanel.SetActive(true);
    }

    public void Play()
    {
        Time.timeScale = 1;
    }

    public void Pause()
    {
        Time.timeScale = 0;
    }

    public void GameOver()
    {
        // Shows the lose screen held by taskController and stops time before notifying YouLose;
        // when there are no subscribers, the event is skipped.
        taskController.lose_screen.SetActive(true);
        Pause();
        if (YouLose != null)
        {
            YouLose();
        }
    }

    public void RescueButton()
    {
        playerTransform.position = rescuePoint.position;
        playerTransform.rotation = rescuePoint.rotation;
    }
}
