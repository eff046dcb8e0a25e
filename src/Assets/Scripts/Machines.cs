/*
 * Serializable record of one trailer the player can buy: instrument type, price, purchase and
 * selection flags, cargo, product, and a capacity pair whose setters accept any value.
 */
using UnityEngine;

[System.Serializable]
public class PlayerTrailer {
	public TraktorInstrumentType type;
	public int price;
	public bool bought;
	public bool current;
	public Cargo cargo;
	public Products product;

	private int _capacity;
	private int _maxCapacity;

	/// <summary>
	/// Every new trailer starts unselected, and both capacities default to 0 when they are omitted.
	/// </summary>
	public PlayerTrailer (TraktorInstrumentType type, int price, bool bought, int capacity = 0, int maxcapacity = 0) {
		this.type  = type;
		this.price = price;
		this.bought = bought;
		this._capacity = capacity;
		this._maxCapacity = maxcapacity;
		current = false;
	}

	public int Capacity {
		get {
			return _capacity;
		}
		set {
			_capacity = value;
		}
	}

	public int MaxCapacity {
		get {
			return _maxCapacity;
		}
		set {
			_maxCapacity = value;
		}
	}
}
