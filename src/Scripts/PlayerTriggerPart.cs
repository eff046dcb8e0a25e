/*
 * Forwards the entry and exit of colliders tagged Player on this trigger to the linked
 * PlayerTrigger, so several parts can report to one.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class PlayerTriggerPart : MonoBehaviour
{
	private const string playerTag = "Player";

	public PlayerTrigger playerTrigger;

	void OnTriggerEnter(Collider other)
	{
		if (other.tag == playerTag)
		{
			playerTrigger.PlayerEnteredTrigger();
		}
	}

	void OnTriggerExit(Collider other)
	{
		if (other.tag == playerTag)
		{
			playerTrigger.PlayerExitedTrigger();
		}
	}
}
