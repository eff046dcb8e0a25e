/*
 * Coordinates the player tractor's attachable instruments and their cargo. It finds the
 * instruments in the scene, attaches or detaches the nearest one through a ConfigurableJoint, and
 * tracks which saved PlayerTrailer is current. Trigger zones set TraktorNearTrailer, which decides
 * when the plug button shows; the button runs UnplugOrPlugInstrument, which raises TrailerPluged
 * or TrailerUnpluged. Telega, Water and Feeded change the current trailer's Capacity, refresh HUD
 * labels and cargo models, and raise FieldChangedByVehicle, while selling unloads the container
 * unit by unit and SaveFields copies cell states into PlayerData.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Linq;

public class FieldsController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; TrailerZoneChecker reads it alongside GameManager.instance.fieldsController.
    /// </summary>
    public static FieldsController instance;

    [Header("Instruments")]
    public Button plugUnplugInstrument;
    /// <summary>
    /// Awake builds _instruments from these index for index, so FindClosestInstrument can use one
    /// index for both arrays.
    /// </summary>
    public Transform[] instrumentTransforms;
    /// <summary>
    /// Type of the attached instrument, or None after detaching; this value, not a product, is
    /// passed to FieldChangedByVehicle.
    /// </summary>
    public TraktorInstrumentType type;
    public Text capacityText;
    [HideInInspector] public Terrain terrain;
    [HideInInspector] public TraktorInstrument currentInstrument;

    /// <summary>
    /// Replaced in Awake by every Field in the scene, so inspector values are not kept; several
    /// methods use only element 0.
    /// </summary>
    public Field[] farmFields;
    private bool _traktorNearTrailer;

    private TraktorInstrument[] _instruments;

    private Text telegaCapacity;
    private Text waterCapacity;
    private Text feededCapacity;
    /// <summary>
    /// Each blocker stays true for ten seconds after its popup so the same warning is not repeated
    /// on every capacity change.
    /// </summary>
    private bool _messageFullTelegaBlocker;
    private bool _messageEmptyFeederBlocker;
    private bool _messageEmptyWaterBlocker;

    private PlayerTrailer _currentTrailer;
    /// <summary>
    /// Snapshot of the load taken when unloading starts, because unloading drives Capacity to zero
    /// before CountCargoValue reads it.
    /// </summary>
    private int countToSell;
    /// <summary>
    /// Seconds between unloaded units; cached in wfs on the first unload.
    /// </summary>
    private float timeDelayLoading = 0.5f;

    WaitForSeconds wfs;
    public event System.Action TrailerPluged;
    public event System.Action TrailerUnpluged;
    public event System.Action<TraktorInstrumentType> FieldChangedByVehicle;

    /// <summary>
    /// Every assignment re-runs the button visibility check, so the trigger zone's per-physics-step
    /// writes keep the button in step with the tractor's heading.
    /// </summary>
    public bool TraktorNearTrailer
    {
        get { return _traktorNearTrailer; }
        set
        {
            _traktorNearTrailer = value;
            CheckIfPlayerAndTrailerCollinear();
        }
    }

    public PlayerTrailer CurrentTrailer => _currentTrailer;

    /// <summary>
    /// Both capacity properties go through _currentTrailer and throw NullReferenceException when
    /// nothing is attached; callers test CurrentTrailer first.
    /// </summary>
    public int CurrentTrailerCapacity
    {
        get { return _currentTrailer.Capacity; }
        set { _currentTrailer.Capacity = value; }
    }

    public int CurrentTrailerMaxCapacity
    {
        get { return _currentTrailer.MaxCapacity; }
        set { _currentTrailer.MaxCapacity = value; }
    }

    /// <summary>
    /// Affects only farmFields[0]; each cell gets its seed before its state change.
    /// </summary>
    public void SetAllCellsTo(FieldState fieldState, Cargo cargo = Cargo.Box)
    {
        FieldCell cell;
        FieldCell[,] fieldCells = farmFields[0].fieldCells;
        for (int x = 0; x < fieldCells.GetLength(0); x++)
        {
            for (int z = 0; z < fieldCells.GetLength(1); z++)
            {
                cell = fieldCells[x, z];
                cell.ChooseSeed(cargo);
                cell.ChangeStateTo(fieldState);
            }
        }
    }

    public void SetAllCellsTo(string fieldName, FieldState fieldState, Cargo cargo = Cargo.Box)
    {
        // First throws InvalidOperationException when no field has that name.
        FieldCell[,] fieldCells = farmFields.First(i => i.fieldInfo.fieldName == fieldName).fieldCells;

        FieldCell cell;
        for (int x = 0; x < fieldCells.GetLength(0); x++)
        {
            for (int z = 0; z < fieldCells.GetLength(1); z++)
            {
                cell = fieldCells[x, z];
                cell.ChooseSeed(cargo);
                cell.ChangeStateTo(fieldState);
            }
        }
    }

    public void SetFieldRequirement(TraktorInstrumentType type)
    {
        farmFields[0].fieldRequiresInstrument = type;
    }

    /// <summary>
    /// Null when no instrument of that type was found in Awake.
    /// </summary>
    public TraktorInstrument GetInstrumentOfType(TraktorInstrumentType type)
    {
        return _instruments.FirstOrDefault(i => i.type == type);
    }

    void Awake()
    {
        instance = this;
        _traktorNearTrailer = false;
        farmFields = FindObjectsOfType<Field>();
        _instruments = new TraktorInstrument[instrumentTransforms.Length];
        for (var i = 0; i < instrumentTransforms.Length; i++)
        {
            _instruments[i] = instrumentTransforms[i].GetComponent<TraktorInstrument>();
        }
        if (terrain == null)
        {
            terrain = FindObjectOfType<Terrain>();
        }
        ButtonUnplugInstrumentLogic();

        // Each lookup expects a child named ContainerPercentage holding a Text under the matching
        // GameManager GUI root; these are the labels Telega, Water and Feeded write.
        telegaCapacity = GameManager.instance.individualE8041GUI.Find("ContainerPercentage").GetComponentInChildren<Text>();
        waterCapacity = GameManager.instance.individualWaterGUI.Find("ContainerPercentage").GetComponentInChildren<Text>();
        feededCapacity = GameManager.instance.individualFeederGUI.Find("ContainerPercentage").GetComponentInChildren<Text>();

        _messageFullTelegaBlocker = false;
        _messageEmptyWaterBlocker = false;
        _messageEmptyFeederBlocker = false;
    }

    void Start()
    {
        var _e8041Container = PlayerData.instance.playerTrailers.FirstOrDefault(i => i.type == TraktorInstrumentType.E8041_Container);
        var _feededContainer = PlayerData.instance.playerTrailers.FirstOrDefault(i => i.type == TraktorInstrumentType.Feeder_Container);
        var _waterContainer = PlayerData.instance.playerTrailers.FirstOrDefault(i => i.type == TraktorInstrumentType.Water_Container);

        // Saved capacities are pushed only in the "game" scene in Free mode; while no trailer is
        // attached yet, each call stops at its CurrentTrailer check, so Telega and Feeded only
        // update models and Water does nothing more.
        if (SceneManager.GetActiveScene().name == "game" && PlayerData.GameRegime == GameRegime.Free)
        {
            Telega(_e8041Container.product, _e8041Container.Capacity);
            Feeded(_feededContainer.Capacity);
            Water(_waterContainer.Capacity);
        }

        // Subscribed here so every successful attach refreshes the labels through
        // RenewContainerText.
        TrailerPluged += RenewContainerText;
    }

    /// <summary>
    /// Each update gets a count of zero, so capacities stay unchanged and only labels and models
    /// are refreshed for the trailer just attached.
    /// </summary>
    private void RenewContainerText()
    {
        if (SceneManager.GetActiveScene().name == "game" && PlayerData.GameRegime == GameRegime.Free)
        {
            // Requires PlayerData to hold an E8041_Container trailer, since its product is read
            // directly.
            Telega(PlayerData.instance.playerTrailers.FirstOrDefault(i => i.type == TraktorInstrumentType.E8041_Container).product, 0);
        }
        else
        {
            Telega(Products.None, 0);
        }

        Feeded(0);
        Water(0);
    }

    public void ChangeInstrument(TraktorInstrumentType type)
    {
        // Builds _instruments on demand in case a TraktorInstrument calls this before this
        // component's Awake has run.
        if (_instruments == null) Awake();
        this.type = type;
        // Only records the type and instrument; no joint, trailer or GUI change happens, unlike
        // UnplugOrPlugInstrument.
        currentInstrument = _instruments.FirstOrDefault(i => i.type == type);
    }

    private void ButtonUnplugInstrumentLogic()
    {
        plugUnplugInstrument.onClick.AddListener(UnplugOrPlugInstrument);
    }


    public void UnplugOrPlugInstrument()
    {
        UnplugOrPlugInstrument(FindClosestInstrument());
    }

    /// <summary>
    /// Linear scan by distance to the player; on equal distances the earlier index wins because
    /// only a strictly smaller distance replaces the minimum.
    /// </summary>
    private TraktorInstrument FindClosestInstrument()
    {
        //Find instrument closest to player
        float minimum = float.MaxValue;
        int minNum = 0;
        Vector3 playerPosition = GameManager.instance.playerTransform.position;
        for (var i = 0; i < instrumentTransforms.Length; i++)
        {
            if (Vector3.Distance(playerPosition, instrumentTransforms[i].position) < minimum)
            {
                minimum = Vector3.Distance(playerPosition, instrumentTransforms[i].position);
                minNum = i;
            }
        }

        return _instruments[minNum];
    }

    /// <summary>
    /// Acts as a toggle: if an instrument is attached it is detached whatever the argument,
    /// otherwise the argument, or the nearest instrument when null, is attached.
    /// </summary>
    public void UnplugOrPlugInstrument(TraktorInstrument _type)
    {
        if (currentInstrument != null)
        {
            // Берем коллайдер, чтобы подметить чтоб не могли спавниться машины под ним
            TurnAntiSpaceCollider(currentInstrument, true);

            var currentInstrumentJoint = currentInstrument.GetComponent<ConfigurableJoint>();
            if (currentInstrumentJoint)
            {
                // Clearing connectedBody frees the joint; autoConfigureConnectedAnchor stays off
                // so the anchor saved in jointConnectedAnchorSettings is reused on the next
                // attach.
                currentInstrumentJoint.connectedBody = null;
                currentInstrumentJoint.autoConfigureConnectedAnchor = false;
                // Kinematic keeps the detached instrument from moving.
                currentInstrument.GetComponent<Rigidbody>().isKinematic = true;
                
                //Костыль выравнивания позиции UF1801
                if (currentInstrument.name.Contains("UF1801"))
                {
                    // Lowers this instrument by one world unit after detaching.
                    currentInstrument.gameObject.transform.position = currentInstrument.gameObject.transform.position - Vector3.up;
                }
            }

            currentInstrument = null;
            instance.type = TraktorInstrumentType.None;
            GameManager.instance.SetOffTrailersGUI();
            _currentTrailer = null;
            plugUnplugInstrument.gameObject.SetActive(false);
            
            // Raised after state is cleared so listeners such as TrailerZoneChecker see
            // currentInstrument as null.
            if (TrailerUnpluged != null)
                TrailerUnpluged();
        }
        else
        {
            if (_type != null)
            {
                currentInstrument = _type;
            }
            else
            {
                currentInstrument = FindClosestInstrument();
            }

            // Настройка поворота инструмента, тела и пр. до настройки Connected Body
            currentInstrument.gameObject.transform.rotation = GameManager.instance.playerTransform.rotation;

            // Настройка Connected Body
            var currentInstrumentJoint = currentInstrument.GetComponent<ConfigurableJoint>();
            if (currentInstrumentJoint != null)
            {
                currentInstrument.gameObject.transform.position =
                    GameManager.instance.playerTransform.Find("TrailerConnectionPoint").position -
                    (GameManager.instance.playerTransform.Find("TrailerConnectionPoint").position -
                     currentInstrument.gameObject.transform.position);

                currentInstrumentJoint.connectedBody =
                    GameManager.instance.playerTransform.GetComponent<Rigidbody>();
                // The player body is kinematic while the joint connects and
                // MakeInstrumentNotKinematic frees it half a second later; the instrument body is
                // made dynamic right away.
                GameManager.instance.playerTransform.GetComponent<Rigidbody>().isKinematic = true;
                // Restores the anchor captured in TraktorInstrument.Start.
                currentInstrumentJoint.connectedAnchor =
                    currentInstrument.jointConnectedAnchorSettings;
                
                // kostyl
                currentInstrument.GetComponent<Rigidbody>().isKinematic = false;
                StartCoroutine(MakeInstrumentNotKinematic(GameManager.instance.playerTransform.GetComponent<Rigidbody>()));
            }

            type = currentInstrument.type;
            // Null when PlayerData holds no trailer of this type; then Telega, Water and Feeded
            // return early and the capacity properties must not be used.
            _currentTrailer =
                PlayerData.instance.playerTrailers.FirstOrDefault(i => i.type == currentInstrument.type);

            GameManager.instance.SetOnTrailersGUI(type);

            //Берем коллайдер, чтобы убрать пробел между игроком и трейлером
            TurnAntiSpaceCollider(currentInstrument, false);
            
            // Raised after _currentTrailer is set so RenewContainerText and other listeners read
            // the new trailer.
            if (TrailerPluged != null) TrailerPluged();
        }
    }

    /// <summary>
    /// Requires a child named exactly "AnitSpaceCollider" with a BoxCollider; enabled while
    /// detached and disabled while attached.
    /// </summary>
    private void TurnAntiSpaceCollider(TraktorInstrument instrument, bool b)
    {
        instrument.transform.Find("AnitSpaceCollider").GetComponent<BoxCollider>().enabled = b;
    }

    /// <summary>
    /// Receives the player's Rigidbody from the attach path and makes it dynamic after 0.5 seconds.
    /// </summary>
    IEnumerator MakeInstrumentNotKinematic(Rigidbody instrumentRigidbody)
    {
        yield return new WaitForSeconds(0.5f);
        instrumentRigidbody.isKinematic = false;
    }

    /// <summary>
    /// With an instrument attached the button always shows so it can detach; otherwise it needs the
    /// tractor near a trailer and facing nearly the same way as the nearest instrument: a dot
    /// product of unit forwards above 0.8 means under about 37 degrees apart, while facing opposite
    /// gives -1 and hides it.
    /// </summary>
    private void CheckIfPlayerAndTrailerCollinear()
    {
        if (currentInstrument != null)
        {
            plugUnplugInstrument.gameObject.SetActive(true);
            return;
        }

        TraktorInstrument closestInstrument = FindClosestInstrument();
        if (Vector3.Dot(GameManager.instance.playerTransform.forward, closestInstrument.transform.forward) > 0.8f &&
            _traktorNearTrailer)
        {
            plugUnplugInstrument.gameObject.SetActive(true);
        }
        else
        {
            plugUnplugInstrument.gameObject.SetActive(false);
        }
    }

    #region First time messages

    IEnumerator ShowMessageTelega()
    {
        GameManager.instance.popupInfo.Show("Your trailer is Full");

        yield return new WaitForSeconds(10);
        _messageFullTelegaBlocker = false;
    }

    IEnumerator ShowMessageFeeder()
    {
        GameManager.instance.popupInfo.Show("Your feeding machine is empty. Buy some feeds.");

        yield return new WaitForSeconds(10);
        _messageEmptyFeederBlocker = false;
    }

    IEnumerator ShowMessageWater()
    {
        GameManager.instance.popupInfo.Show("Your water tank is empty. Fill some water.");

        yield return new WaitForSeconds(10);
        _messageEmptyWaterBlocker = false;
    }

    #endregion

    #region Logic of Trailers

    /// <summary>
    /// Only raises FieldChangedByVehicle with the attached instrument type; no capacity changes.
    /// </summary>
    public void Watered()
    {
        if (FieldChangedByVehicle != null)
            FieldChangedByVehicle(type);
    }

    /// <summary>
    /// Syncs the cargo models of the instrument of instType with its saved PlayerTrailer; First
    /// throws if PlayerData has no trailer of instType, and the product is recorded only while the
    /// trailer holds something.
    /// </summary>
    void ChangeVisual(Products type, TraktorInstrumentType instType)
    {
        TraktorInstrument _instrument = _instruments.FirstOrDefault(i => i.type == instType);
        PlayerTrailer playerTrailer = PlayerData.instance.playerTrailers.First(i => i.type == instType);
        switch (instType)
        {
            case TraktorInstrumentType.None:
                break;
            case TraktorInstrumentType.Feeder_Container:
                if (playerTrailer != null && playerTrailer.Capacity > 0)
                {
                    playerTrailer.product = type;
                }

                if (_instrument != null)
                {
                    var feederCargo = _instrument.GetComponent<ShopCargo>();
                    if (feederCargo != null)
                    {
                        var limiter = feederCargo.listItems.First(i => i.itemType == ItemType.FeedBought)
                            .objectInCar.GetComponent<ObjectLimiter>();
                        int maxCapacity = PlayerData.instance.playerTrailers
                            .First(i => i.type == TraktorInstrumentType.Feeder_Container).MaxCapacity;
                        int capacity = PlayerData.instance.playerTrailers
                            .First(i => i.type == TraktorInstrumentType.Feeder_Container).Capacity;
                        if (limiter != null)
                        {
                            // Scales feed models to the fill ratio, rounding up: a limiter with 10
                            // objects at Capacity 45 of 100 gives ceil(4.5) = 5 visible.
                            int visibleCount = Mathf.CeilToInt((float)limiter.listObj.Count * capacity / maxCapacity);
                            feederCargo.EnableCargoWhenPlayerBoughtSomething(ItemType.FeedBought);
                            limiter.Set(visibleCount);
                        }
                    }
                }
                break;
            case TraktorInstrumentType.Water_Container:
                break;
            case TraktorInstrumentType.E8041_Container:
                if (playerTrailer != null && playerTrailer.Capacity > 0)
                {
                    playerTrailer.product = type;
                }

                var shopCargo = _instrument.GetComponent<ShopCargo>();
                if (shopCargo != null)
                {
                    // Box shows LoadedInContainer objects and Animal shows AnimalBought, with the
                    // limiter set to Capacity directly, one object per unit; other products leave
                    // the models as they are.
                    switch (type)
                    {
                        case Products.Box:
                            shopCargo.EnableCargoWhenPlayerBoughtSomething(ItemType.LoadedInContainer);
                            var item = shopCargo.listItems.First(i => i.itemType == ItemType.LoadedInContainer)
                                .objectInCar.GetComponent<ObjectLimiter>();
                            item.Set(playerTrailer.Capacity);
                            break;
                        case Products.Animal:
                            shopCargo.EnableCargoWhenPlayerBoughtSomething(ItemType.AnimalBought);
                            item = shopCargo.listItems.First(i => i.itemType == ItemType.AnimalBought)
                            .objectInCar.GetComponent<ObjectLimiter>();
                            item.Set(playerTrailer.Capacity);
                            break;
                    }
                }
            break;
        }
    }

    #region Telega
    /// <summary>
    /// Adds count to the attached trailer, negative to unload; int.MaxValue means fill to the top,
    /// e.g. Capacity 12 of 20 gives count 8. FieldChangedByVehicle fires only for positive counts.
    /// </summary>
    public void Telega(Products type = Products.None, int count = 0)
    {
        if (FieldChangedByVehicle != null && count > 0)
            FieldChangedByVehicle(this.type);

        // Runs before the null check so models update even with nothing attached, and again after
        // the capacity change.
        ChangeVisual(type, TraktorInstrumentType.E8041_Container);

        if (CurrentTrailer == null) return;

        if (count == int.MaxValue)
            count = CurrentTrailerMaxCapacity - CurrentTrailerCapacity;

        CurrentTrailerCapacity += count;
        // An emptied trailer drops its product so the next load can set a new one.
        if (CurrentTrailerCapacity == 0)
        {
            CurrentTrailer.product = Products.None;
        }
        // A zero maximum is set to 20 and the label is left unchanged for this call.
        if (CurrentTrailerMaxCapacity == 0)
        {
            CurrentTrailerMaxCapacity = 20;
        }
        else
        {
            telegaCapacity.text = $"{CurrentTrailerCapacity}/{CurrentTrailerMaxCapacity}";
        }

        ChangeVisual(type, TraktorInstrumentType.E8041_Container);

        // Popup only in Free mode, when the attached E8041 container has just reached full.
        if (currentInstrument != null &&
            CurrentTrailerCapacity == CurrentTrailerMaxCapacity &&
            !_messageFullTelegaBlocker && currentInstrument.type == TraktorInstrumentType.E8041_Container &&
            PlayerData.GameRegime == GameRegime.Free)
        {
            _messageFullTelegaBlocker = true;
            StartCoroutine(ShowMessageTelega());
        }
    }
    #endregion

    #region Water
    /// <summary>
    /// Same count rules as Telega but without ChangeVisual; the label animates from the old to the
    /// new percentage over 2 seconds with DOTween.
    /// </summary>
    public void Water(int count = 0)
    {
        if (FieldChangedByVehicle != null && count > 0)
            FieldChangedByVehicle(type);

        if (_currentTrailer == null) return;

        float previousValue = CurrentTrailerCapacity;
        if (count == int.MaxValue)
            count = CurrentTrailerMaxCapacity - CurrentTrailerCapacity;

        float nextCapacity = CurrentTrailerCapacity + count;

        // A zero maximum becomes 3000, and the label is not touched in that call.
        if (CurrentTrailerMaxCapacity == 0)
        {
            Debug.LogWarning("CurrentTrailerMaxCapacity равна нулю.");
            CurrentTrailerMaxCapacity = 3000;
        }
        else if (!previousValue.Equals(nextCapacity))
        {
            int maxCapacity = CurrentTrailerMaxCapacity;
            // E.g. Capacity 3000 of 3000 and count -500: the tween runs 3000 to 2500 and the label
            // goes from 100% to 83%; maxCapacity is copied so every step uses that maximum.
            DOTween.To(x => SetValue(waterCapacity, x, maxCapacity, "{0:D}%"),
                previousValue, nextCapacity, 2);
        }
        else
        {
            waterCapacity.text = Mathf.RoundToInt((100f * CurrentTrailerCapacity) / CurrentTrailerMaxCapacity) + "%";
        }
        // Capacity is written at once; only the label lags behind the tween.
        CurrentTrailerCapacity = (int)nextCapacity;

        // Empty-tank popup only when the water tank is the attached instrument in Free mode.
        if (CurrentTrailerCapacity == 0 && !_messageEmptyWaterBlocker &&
            currentInstrument != null && currentInstrument.type == TraktorInstrumentType.Water_Container &&
            PlayerData.GameRegime == GameRegime.Free)
        {
            _messageEmptyWaterBlocker = true;
            StartCoroutine(ShowMessageWater());
        }
    }
    #endregion




    #region Feeded
    /// <summary>
    /// Works like Water for the feeder label, with ChangeVisual before and after; here
    /// FieldChangedByVehicle fires only for negative counts, when feed is spent.
    /// </summary>
    public void Feeded(int count = 0)
    {
        if (FieldChangedByVehicle != null && count < 0) FieldChangedByVehicle(type);
        ChangeVisual(Products.Feeds, TraktorInstrumentType.Feeder_Container);
        if (CurrentTrailer == null) return;

        float previousValue = CurrentTrailerCapacity;
        if (count == int.MaxValue)
            count = CurrentTrailerMaxCapacity - CurrentTrailerCapacity;

        float nextCapacity = CurrentTrailerCapacity + count;

        if (CurrentTrailerMaxCapacity == 0)
        {
            Debug.LogWarning("CurrentTrailerMaxCapacity равна нулю.");
            CurrentTrailerMaxCapacity = 3000;
        }
        else if (!previousValue.Equals(nextCapacity))
        {
            int maxCapacity = CurrentTrailerMaxCapacity;
            DOTween.To(x => SetValue(feededCapacity, x, maxCapacity, "{0:D}%"),
                previousValue, nextCapacity, 2);
        }
        else
        {
            feededCapacity.text = Mathf.RoundToInt((100f * CurrentTrailerCapacity) / CurrentTrailerMaxCapacity) + "%";
        }
        CurrentTrailerCapacity = (int) nextCapacity;

        ChangeVisual(Products.Feeds, TraktorInstrumentType.Feeder_Container);

        if (CurrentTrailerCapacity == 0 && !_messageEmptyFeederBlocker &&
            currentInstrument != null && currentInstrument.type == TraktorInstrumentType.Feeder_Container &&
            PlayerData.GameRegime == GameRegime.Free)
        {
            _messageEmptyFeederBlocker = true;
            StartCoroutine(ShowMessageFeeder());
        }
    }
    #endregion

    /// <summary>
    /// Writes round(100 × value / max) into the format; each tween step calls it, so the label
    /// passes through every intermediate percentage.
    /// </summary>
    private void SetValue(Text _text, float _value, float _max, string _format)
    {
        _text.text = string.Format(_format, Mathf.RoundToInt((100f * _value) / _max));
    }

    #endregion

    #region Price calculating and selling

    /// <summary>
    /// Starts unloading only when the attached trailer is the E8041 container.
    /// </summary>
    public void SellAllInTelega()
    {
        if (CurrentTrailer != null && CurrentTrailer.type == TraktorInstrumentType.E8041_Container) StartCoroutine(TelegaUnLoading());
    }

    /// <summary>
    /// Freezes the car, removes one unit every timeDelayLoading seconds through Telega, then
    /// restarts the engine and pays; 6 units take about 3 seconds plus the first delay.
    /// </summary>
    IEnumerator TelegaUnLoading()
    {
        Debug.Log("СТАРТ КОРУТИНА РАЗГРУЗКИ");
        if (wfs == null) wfs = new WaitForSeconds(timeDelayLoading);
        yield return wfs;

        GameManager.instance.playerCar.rcc.engineRunning = false;
        GameManager.instance.playerCar.GetComponent<Rigidbody>().isKinematic = true;

        // Captured before the loop empties the trailer; CountCargoValue reads it.
        countToSell = CurrentTrailerCapacity;
        while (CurrentTrailerCapacity > 0)
        {
            Telega(Products.Box, -1);
            yield return wfs;
        }

        GameManager.instance.playerCar.rcc.KillOrStartEngine();
        // CountCargoValue is evaluated twice with the same countToSell, so the paid and shown
        // amounts match.
        PlayerData.Gold += CountCargoValue();
        GameManager.instance.popupInfo.Show("Sold for " + CountCargoValue());
        CurrentTrailerCapacity = 0;

        GameManager.instance.playerCar.rcc.engineRunning = true;
        GameManager.instance.playerCar.GetComponent<Rigidbody>().isKinematic = false;

        // Counts one sale per unload, not per unit.
        if (GameManager.instance.taskController) GameManager.instance.taskController.Sold++;
    }

    /// <summary>
    /// Adds 100 to the current car info and writes its raw capacity into the container label.
    /// </summary>
    [ContextMenu("Harvest Cheat")]
    public void AddHarvestedUnits()
    {
        GameManager.instance.currentPlayerCarInfo.Capacity += 100;
        telegaCapacity.text = GameManager.instance.currentPlayerCarInfo.Capacity + " / " +
                              GameManager.instance.currentPlayerCarInfo.MaxCapacity;
    }

    /// <summary>
    /// With a container, full and non-empty pays 700, else floor(capacity × 0.17), e.g. 100 gives
    /// 17; without one, countToSell is priced against the attached trailer's maximum: a full 20 of
    /// 20 pays 700, a partial 10 pays 10 × 35 = 350.
    /// </summary>
    public int CountCargoValue(CargoContainer cargoContainer = null)
    {
        if (cargoContainer)
        {
            if (cargoContainer.ContainerCapacity > 0 &&
                cargoContainer.ContainerCapacity == cargoContainer.MaxCapacity)
            {
                return 700;
            }

            return Mathf.FloorToInt(cargoContainer.ContainerCapacity * 0.17f);
        }

        if (countToSell > 0 &&
            countToSell == CurrentTrailerMaxCapacity)
        {
            return 700;
        }

        return Mathf.FloorToInt(countToSell * 35);
    }

    #endregion

    #region Saving Fields info

    /// <summary>
    /// Rebuilds PlayerData.fieldInfos in FindObjectsOfType order; clearing first keeps fieldIndex
    /// equal to the list index used in the loop.
    /// </summary>
    public void SaveFields()
    {
        Field[] fields = FindObjectsOfType<Field>();

        PlayerData.instance.fieldInfos.Clear();
        for (int fieldIndex = 0; fieldIndex < fields.Length; fieldIndex++)
        {
            PlayerData.instance.fieldInfos.Add(fields[fieldIndex].fieldInfo);
            // Copies each live cell's state into the saved grid, over the dimensions of
            // fieldInfo.cells.
            for (int i = 0; i < fields[fieldIndex].fieldInfo.cells.GetLength(0); i++)
            {
                for (int j = 0; j < fields[fieldIndex].fieldInfo.cells.GetLength(1); j++)
                {
                    PlayerData.instance.fieldInfos[fieldIndex].cells[i, j].state =
                        fields[fieldIndex].fieldCells[i, j].cellInfo.state;
                }
            }

            PlayerData.instance.fieldInfos[fieldIndex].bought = fields[fieldIndex].fieldInfo.bought;
        }
    }

    #endregion
}
