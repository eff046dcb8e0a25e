/*
 * Handles a map point's trigger: when the player car or a towed instrument enters or leaves, it
 * acts according to the point's carStat value. For the player it switches background music, may
 * show the MIBEVO_Show panel, and either offers refill, repair, shop or sell buttons through
 * GameManager or shows an info popup; leaving hides those buttons again. For an instrument it can
 * hand cargo to the home store, fill a water container, or raise inPoint at a paddock. In Cup
 * regime a coroutine started in Start shows this point's highlight child when the current task
 * asks for this point's action.
 */
using System.Collections;
using UnityEngine.EventSystems;
using UnityEngine;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

public class CarInteraction : MonoBehaviour
{
    /// <summary>
    /// Gold charged when the refill button is pressed; it is also compared with current gold when
    /// the button is offered.
    /// </summary>
    public const int refillValue = 70;
    /// <summary>
    /// Gold charged for a repair, used the same way as refillValue.
    /// </summary>
    public const int repairValue = 120;

    const string playerTag = "Player";
    const string instrumentTag = "Instrument";
    public CarEvents carStat;
    /// <summary>
    /// Raised when an instrument enters a Paddock point.
    /// </summary>
    public event System.Action inPoint;
    private void Start()
    {
        StartCoroutine(Highlight());
    }
    IEnumerator Highlight()
    {
        // Waits one frame, so the task controller and current task are read after the Start
        // methods of objects already in the scene have run.
        yield return null;

        if (PlayerData.GameRegime == GameRegime.Cup)
        {
            // Requires a child named Highlight under this point.
            GameObject highlight = transform.Find("Highlight").gameObject;
            Transform trHighlight = highlight.transform;

            ItemType actionReq = GameManager.instance.taskController.currentTask.actionRequired;

            // The highlight is turned on only when the task's required action matches this point:
            // Refuel for Refilling, Repaired for Repairing, FeedBought or AnimalBought for Shop,
            // DeliveredToHomeStore for Home. Garage, Train, Bakery, Grainary and CantBuyField
            // always hide it, and types not listed, such as Forest or Water, leave it as it is.
            switch (carStat)
            {
                case CarEvents.Refilling:
                    {
                        if (actionReq == ItemType.Refuel)
                        {
                            trHighlight.gameObject.SetActive(true);
                        }
                        else
                        {
                            highlight.SetActive(false);
                        }
                        break;
                    }
                case CarEvents.Repairing:
                    {
                        if (actionReq == ItemType.Repaired)
                        {
                            trHighlight.gameObject.SetActive(true);
                        }
                        else
                        {
                            highlight.SetActive(false);
                        }
                        break;
                    }
                case CarEvents.Garage:
                    {
                        highlight.SetActive(false);
                        break;
                    }
                case CarEvents.Shop:
                    {
                        if (actionReq == ItemType.FeedBought || actionReq == ItemType.AnimalBought)
                        {
                            trHighlight.gameObject.SetActive(true);
                        }
                        else
                        {
                            highlight.SetActive(false);
                        }
                        break;
                    }
                case CarEvents.Home:
                    {
                        if (actionReq == ItemType.DeliveredToHomeStore)
                        {
                            trHighlight.gameObject.SetActive(true);
                        }
                        else
                        {
                            highlight.SetActive(false);
                        }
                        break;
                    }
                case CarEvents.Train:
                    {
                        highlight.SetActive(false);
                        break;
                    }
                case CarEvents.Bakery:
                    {
                        highlight.SetActive(false);
                        break;
                    }
                case CarEvents.Grainary:
                    {
                        highlight.SetActive(false);
                        break;
                    }
                case CarEvents.CantBuyField:
                    {
                        highlight.SetActive(false);
                        break;
                    }
            }
        }
    }



    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == playerTag)
        {
            // Industrial points switch to the industrial background clip; OnTriggerExit switches
            // back to "farm".
            if (carStat == CarEvents.Train
                || carStat == CarEvents.Bakery
                || carStat == CarEvents.Repairing
                || carStat == CarEvents.Grainary)
            {
                AudioManager.instance.PlayBackgroundClip("industrial_zones");
            }

            // In Free regime the panel is shown on entering any point except the ones listed here.
            if (PlayerData.GameRegime == GameRegime.Free
                && carStat != CarEvents.Forest
                && carStat != CarEvents.Start
                && carStat != CarEvents.Repairing
                && carStat != CarEvents.Shop
                && carStat != CarEvents.Water
                && carStat != CarEvents.Paddock)
            {
                MIBEVO_Show.Instance.ShowNow();
            }

            switch (carStat)
            {
                case CarEvents.Refilling:
                    {
                        // Refilling is offered only when the fuel ratio is under 0.8. The delegate
                        // runs later, on button press, and counts a refuel for tasks only if a
                        // task controller exists. The gold comparison argument is evaluated now,
                        // on entry, not when the button is pressed.
                        if (PlayerData.Fuel / PlayerData.MaxFuel < 0.8f)
                        {
                            GameManager.instance.SetFuelInteractionButton(true, "Refill", delegate ()
                            {
                                // The tank is filled to max whatever amount was missing, for the
                                // flat refillValue.
                                PlayerData.Fuel = PlayerData.MaxFuel;
                                PlayerData.Gold -= refillValue;

                                MIBEVO_Show.Instance.ShowNow();
                                if (GameManager.instance.taskController)
                                {
                                    GameManager.instance.taskController.Refueled ++;
                                }
                            },
                            PlayerData.Gold >= refillValue, true);
                        }
                        else
                        {
                            GameManager.instance.popupInfo.Show("You don't need to refill");
                        }
                        break;
                    }
                case CarEvents.Repairing:
                    {
                        // Same flow as refilling, applied to durability and repairValue.
                        if (PlayerData.Durability / PlayerData.MaxDurability < 0.8f)
                        {
                            GameManager.instance.SetRepairInteractionButton(true, "Repair", delegate ()
                            {
                                PlayerData.Durability = PlayerData.MaxDurability;
                                PlayerData.Gold -= repairValue;

                                MIBEVO_Show.Instance.ShowNow();
                                if (GameManager.instance.taskController)
                                {
                                    GameManager.instance.taskController.Repaired ++;
                                }
                            },
                            PlayerData.Gold >= repairValue, true);
                        }
                        else
                        {
                            GameManager.instance.popupInfo.Show("You don't need to repair");
                        }
                        break;
                    }
                case CarEvents.Garage:
                    {
                        // Garage, Train, Bakery, Grainary, CantBuyField and Home only show a
                        // popup.
                        GameManager.instance.popupInfo.Show("You can’t buy any vehicles right now");
                        break;
                    }
                case CarEvents.Shop:
                    {
                        GameManager.instance.ShowRateUs();
                        // The shop needs a trailer. ShopPrice.current is pointed at this point's
                        // ShopPrice component before any shop or sell button is shown.
                        if (FieldsController.instance.CurrentTrailer == null)
                        {
                            GameManager.instance.popupInfo.Show("You don’t have any trailer.");
                        }
                        else
                        {
                            ShopPrice.current = GetComponent<ShopPrice>();

                            // A loaded E8041_Container gets the sell button. Any other instrument
                            // whose type name contains "Container", including an empty
                            // E8041_Container, opens the shop when Shop.Check() allows it;
                            // otherwise nothing is shown.
                            if (GameManager.instance.fieldsController.currentInstrument.type == TraktorInstrumentType.E8041_Container && FieldsController.instance.CurrentTrailerCapacity > 0)
                            {
                                Debug.Log("ПРОДАЖА ЕНТЕР");

                                GameManager.instance.SetSellButton(true);
                            }
                            else if (GameManager.instance.fieldsController.currentInstrument.type.ToString().Contains(
                                "Container") && Shop.Check())
                            {
                                GameManager.instance.SetShop(true);
                            }
                            else
                            {
                            }
                        }
                        break;
                    }
                case CarEvents.Train:
                    {
                        GameManager.instance.popupInfo.Show("You can’t use this object right now.");
                        break;
                    }
                case CarEvents.Bakery:
                    {
                        GameManager.instance.popupInfo.Show("You can’t make any bread right now");
                        break;
                    }
                case CarEvents.Grainary:
                    {
                        GameManager.instance.popupInfo.Show("You can’t store any grain right now");
                        break;
                    }
                case CarEvents.CantBuyField:
                    {
                        GameManager.instance.popupInfo.Show("You can’t buy this field right now");
                        break;
                    }
                case CarEvents.Forest:
                    {
                        // Forest only changes the background clip; Start, Water and Paddock do
                        // nothing for the player.
                        AudioManager.instance.PlayBackgroundClip("forest");
                        break;
                    }
                case CarEvents.Home:
                    {
                        GameManager.instance.popupInfo.Show("This is your barn.You store all your stuff here");
                        break;
                    }
                default:
                    {
                        break;
                    }
            }

        }
        else if (other.CompareTag(instrumentTag))
        {
            // Runs when an object tagged Instrument, rather than the player, enters.
            switch (carStat)
            {
                case CarEvents.Home:
                    {
                        Debug.LogError("Что-то сломалось :c");
                        // Passes the entering instrument's ShopCargo to the home store.
                        GameManager.instance.SetHomeStore(other.GetComponent<ShopCargo>());
                        break;
                    }
                case CarEvents.Water:
                    {
                        GameManager.instance.ShowRateUs();
                        // Water is added only to a water container that is not already at its
                        // trailer max; int.MaxValue is passed as the amount to Water.
                        if (FieldsController.instance.currentInstrument != null
                            && FieldsController.instance.currentInstrument.type == TraktorInstrumentType.Water_Container 
                            && FieldsController.instance.CurrentTrailerCapacity != FieldsController.instance.CurrentTrailerMaxCapacity)
                        {
                            FieldsController.instance.Water(int.MaxValue);

                            GameManager.instance.popupInfo.Show("Full water!");
                        }

                        break;
                    }
                case CarEvents.Paddock:
                    {
                        // Notifies inPoint subscribers that an instrument reached this paddock.
                        inPoint();
                        break;
                    }
                default:
                    {

                        break;
                    }
            }
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.tag == playerTag)
        {
            // Leaving any point resets the background clip to "farm", undoing the forest or
            // industrial clip chosen on entry.
            AudioManager.instance.PlayBackgroundClip("farm");

            switch (carStat)
            {
                case CarEvents.Refilling:
                    {
                        // Hides the refill button with an empty label and no callback.
                        GameManager.instance.SetFuelInteractionButton(false, string.Empty, null, true, false);
                        break;
                    }
                case CarEvents.Repairing:
                    {
                        GameManager.instance.SetRepairInteractionButton(false, string.Empty, null, true, false);
                        break;
                    }
                case CarEvents.Garage:
                    {

                        break;
                    }
                case CarEvents.Shop:
                    {
                        // Closes the shop opened on entry.
                        GameManager.instance.SetShop(false);
                        break;
                    }
                default:
                    {
                        break;
                    }
            }


        }
    }

}
