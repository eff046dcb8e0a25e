/*
 * Lists cargo props on a vehicle and turns each one on when the task controller reports an item of
 * its type. Setting Bought shows or hides the linked object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ShopCargo : MonoBehaviour 
{
	[Serializable]
	public class CargoShopItem
	{
		public GameObject objectInCar;
		public ItemType itemType;
		private bool _bought;

		public bool Bought 
		{
			get
			{
				return _bought;
			}
			set
			{
				_bought = value;
                if (objectInCar)
				{
					objectInCar.SetActive(value);
				}
			}
		}
	}

	public List<CargoShopItem> listItems;

	void Start()
	{
		GameManager.instance.taskController.ItemIncremented += EnableCargoWhenPlayerBoughtSomething;
	}

	public void EnableCargoWhenPlayerBoughtSomething(ItemType type)
	{
		for (int i = 0; i < listItems.Count; i++)
		{
			// Every entry with the matching type is marked, not just the first one.
			if (listItems[i].itemType == type)
			{
				listItems[i].Bought = true;
			}
		}
	}

}
