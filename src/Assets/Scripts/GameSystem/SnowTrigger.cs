/*
 * Sets GameManager's inDirt flag while a Player-tagged collider is in this trigger and clears it
 * when the collider leaves.
 */
using UnityEngine;

public class SnowTrigger : MonoBehaviour {
	
	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Player")
		{
			GameManager.instance.inDirt = true;
		}
	}

	/// <summary>
	/// Setting it again on every stay step undoes another trigger's exit clearing the shared flag
	/// while the player is still in here.
	/// </summary>
	void OnTriggerStay(Collider other)
	{
		if (other.tag == "Player")
		{
			GameManager.instance.inDirt = true;
		}
	}

	void OnTriggerExit(Collider other)
	{
		if (other.tag == "Player")
		{
			GameManager.instance.inDirt = false;
		}
	}
}
