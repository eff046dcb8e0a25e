/*
 * Ends the game through GameManager when a Player-tagged collider enters.
 */
using UnityEngine;
using UnityEngine.Events;

public class LoseTrigger : MonoBehaviour
{
	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Player")
		{
			GameManager.instance.GameOver();
		}
	}
}
