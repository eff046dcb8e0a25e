/*
 * Names the item types the active shop sells, through the static current instance that Shop.Check
 * reads.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShopPrice : MonoBehaviour 
{
	public static ShopPrice current;
	public List<ItemType> listItems = new List<ItemType> {ItemType.FeedBought, ItemType.AnimalBought };
}
