/*
 * Runs the in-game shop panel, where each listed item's button buys a product. Each time the panel
 * opens, it works out from the currently attached instrument which rows are visible and which are
 * affordable. Buying subtracts gold, tags the matching player trailer, fills the field resource
 * through FieldsController, increments a task counter and closes the panel to resume play. While
 * the panel is enabled it follows gold changes and rewarded-ad completion, and a completed ad
 * grants 150 gold.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using Random = UnityEngine.Random;

public class Shop : MonoBehaviour 
{
    private const float WATER_UNIT_VALUE = 0.3f;
    private const float FEEDS_UNIT_VALUE = 0.2f;
    /// <summary>
    /// Inspector row that links a shop entry's UI to the product it sells and to the instrument
    /// type it is shown for.
    /// </summary>
    [Serializable]
	public struct ShopItem
	{
		public GameObject item;
		public Button button;
		public Text text;
		public Text price;
		public Products product;
		public TraktorInstrumentType typeInstrument;
	}

	public List<ShopItem> listItems;
	public Button homeButton;
	public Button earnButton;
	public Text moneyText;

	/// <summary>
	/// Returns the button of the first row that sells the product, or null when no row does.
	/// BuyItem expects such a row to exist for Feeds and Animal.
	/// </summary>
	public Button GetShopButton(Products _product)
	{
		for (int i = 0; i < listItems.Count; i++) {
			if (listItems[i].product == _product) {
				return listItems[i].button;
			}
		}
		return null;
	}

	void Start () 
	{
		for (int i = 0; i < listItems.Count; i++) {
			// Copying the row into a local gives each lambda its own product. Capturing i instead
			// would make every listener see the loop's final value.
			ShopItem tempItem = listItems [i];
			tempItem.button.onClick.AddListener(() =>
			{
				BuyItem(tempItem.product);
			});
		}

		homeButton.onClick.AddListener(() => 
			{
				gameObject.SetActive(false);
				GameManager.instance.Play();
			});
    }

    private void GiveReward()
    {
        PlayerData.Gold += 150;
		moneyText.text = PlayerData.Gold.ToString();
    }

	void Update()
	{
		// Polled every frame so the earn button follows rewarded-ad availability.
		earnButton.interactable = MIBEVO_Show.IncentivizedAvailable;
	}

	public void EarnButton()
	{
		MIBEVO_Show.Instance.ShowIncentivized();
	}

	void OnEnable()
	{
		// All buttons are reset to interactable first. CheckItems then disables the unaffordable
		// ones, but only among rows that match the current instrument.
		for (int i = 0; i < listItems.Count; i++) {
			listItems [i].button.interactable = true;
		}

		CheckItems();

		// Clearing the listeners before adding one keeps repeated enables from stacking duplicate
		// EarnButton handlers.
		earnButton.onClick.RemoveAllListeners();
		earnButton.onClick.AddListener(EarnButton);

		// OnDisable undoes these subscriptions, so rewards and gold updates only reach a shop that
		// is open.
		MIBEVO_Show.IncentivizedComplited += GiveReward;
	   
		PlayerData.GoldChanged += ChangeMoneyText;
		ChangeMoneyText();
	}

	private void OnDisable()
	{
		PlayerData.GoldChanged -= ChangeMoneyText;
		MIBEVO_Show.IncentivizedComplited -= GiveReward;
	}

	private void ChangeMoneyText()
	{
		moneyText.text = PlayerData.Gold.ToString();

        // Prices are fixed, so this loop only rewrites their text alongside the gold display.
        for (int i = 0; i < listItems.Count; i++)
        {
            listItems[i].price.text = GetPrice(listItems[i].product).ToString();
        }
	}

	/// <summary>
	/// Fixed price table: Feeds 270, Water 220, Animal 350. Any other product costs 0.
	/// </summary>
	private int GetPrice(Products product)
	{
	    Debug.LogError("Чтооо это такое?");
	    switch (product)
	    {
	        case Products.Feeds:
                return 270;

	        case Products.Water:
	            return 220;

	        case Products.Animal:
	            return 350;

	        default:
	            return 0;
	    }
	}

	private void CheckItems()
	{
		// With no current instrument nothing is toggled, and the rows keep their previous
		// visibility.
		if (FieldsController.instance.currentInstrument != null) {
			for (int i = 0; i < listItems.Count; i++) {
				if (listItems [i].typeInstrument == FieldsController.instance.currentInstrument.type) {
					listItems [i].item.SetActive (true);
					listItems [i].button.interactable = CheckCanBuy(listItems [i].product, listItems [i].typeInstrument);
				} else {
					listItems [i].item.SetActive (false);
				}
			}
		}
	}

	/// <summary>
	/// Returns true when any cargo item type on the current instrument's ShopCargo is also listed
	/// by the active ShopPrice. It returns false when either component is absent. It needs an
	/// attached instrument, because it reads components from currentInstrument.
	/// </summary>
	public static bool Check()
	{
		bool match = false;
		ShopPrice sm = ShopPrice.current;
		ShopCargo sc = GameManager.instance.fieldsController.currentInstrument.GetComponent<ShopCargo>();
		if (sm != null && sc != null) {
			for (int i = 0; i < sc.listItems.Count; i++) {
				if(sm.listItems.Contains(sc.listItems[i].itemType))
				{
					match = true;
					break;
				}
			}
		}
		return match;
	}

	/// <summary>
	/// An item is buyable only when all of these hold: the instrument type matches, the active shop
	/// sells a cargo this instrument carries, the current trailer has spare capacity, and gold
	/// covers the price. For example, 300 gold buys Feeds at 270 but not Animal at 350.
	/// </summary>
	private bool CheckCanBuy(Products product, TraktorInstrumentType instrumentType)
	{
		if (FieldsController.instance.currentInstrument.type == instrumentType 
            && Check() 
		    && FieldsController.instance.CurrentTrailerCapacity < FieldsController.instance.CurrentTrailerMaxCapacity
		    && PlayerData.Gold >= GetPrice(product))
        {
            return true;
        }
		return false;
	}

	private void BuyItem(Products product)
	{
	    Debug.Log(string.Format("Купили {0}", product));
        // Feeds and Animal tag the trailer of their container type and disable their own shop
        // button. Water only refills and shows a popup. Each case passes int.MaxValue as the
        // amount to its FieldsController call.
        switch (product)
        {
            case Products.Feeds:
                // FirstOrDefault yields null when the player has no Feeder_Container trailer, and
                // the product assignment below needs one.
                var currentTrailerF = PlayerData.instance.playerTrailers.FirstOrDefault(i => i.type == TraktorInstrumentType.Feeder_Container);

                int priceF = GetPrice(Products.Feeds);
                PlayerData.Gold -= priceF;
                currentTrailerF.product = product;
                GetShopButton(product).interactable = false;
                // CloseShop runs before the field update, so the panel is already inactive and
                // unsubscribed from gold changes when FieldsController is called.
                CloseShop();
                FieldsController.instance.Feeded(int.MaxValue);

                // taskController is optional; the counters only advance when one exists.
                if (GameManager.instance.taskController)
                {
                    GameManager.instance.taskController.FeedsBought++;
                }
                break;
            case Products.Animal:
                var currentTrailerA = PlayerData.instance.playerTrailers.FirstOrDefault(i => i.type == TraktorInstrumentType.E8041_Container);

                int priceA = GetPrice(Products.Animal);
                PlayerData.Gold -= priceA;
                currentTrailerA.product = product;
                GetShopButton(product).interactable = false;
                CloseShop();
                FieldsController.instance.Telega(Products.Animal, int.MaxValue);

                if (GameManager.instance.taskController)
                {
                    GameManager.instance.taskController.AnimalBought++;
                }
                break;
            case Products.Water:
                int priceW = GetPrice(Products.Water);
                PlayerData.Gold -= priceW;
                CloseShop();
                FieldsController.instance.Water(int.MaxValue);
                GameManager.instance.popupInfo.Show("Full water!");

                if (GameManager.instance.taskController)
                {
                    GameManager.instance.taskController.WaterBought++;
                }
                break;
        }
	}

	/// <summary>
	/// Hides the shop, shows rccCanvas and resumes the game.
	/// </summary>
	private void CloseShop()
	{
		gameObject.SetActive (false);
        GameManager.instance.rccCanvas.SetActive(true);
        GameManager.instance.Play();
	}
}
