/*
 * Ends the game through GameManager when a Player-tagged object enters this trigger.
 */
using UnityEngine;


public class GameOver : MonoBehaviour
{
	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.tag == "Player")
		{
			GameManager.instance.GameOver();
		}
	}
}
