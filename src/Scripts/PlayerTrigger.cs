/*
 * Turns contact with objects tagged Player into PlayerEntered and PlayerExit events. The events
 * can come from this object's own trigger or from PlayerTriggerPart components on the listed
 * colliders. Start gives those components a back-reference so they can call the public methods.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(Collider))]
public class PlayerTrigger : MonoBehaviour
{
	private const string playerTag = "Player";	

	public event Action PlayerEntered;
	public event Action PlayerExit;
	public Collider[] triggers;

	void Start() {
		foreach(var col in triggers) {
			var trigger = col.gameObject.GetComponent<PlayerTriggerPart>();
			if (trigger != null) {
				trigger.playerTrigger = this;
			}
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.tag == playerTag)
		{
			PlayerEnteredTrigger();
		}
	}

	void OnTriggerExit(Collider other)
	{
		if (other.tag == playerTag)
		{
			if (PlayerExit != null) {
				PlayerExit.Invoke ();
			}
		}
	}

	public void PlayerEnteredTrigger() {
		if (PlayerEntered != null){
			PlayerEntered.Invoke ();
		}
	}

	public void PlayerExitedTrigger() {
		if (PlayerExit != null) {
			PlayerExit.Invoke ();
		}
	}

	/// <summary>
	/// Enables or disables only the listed colliders, not this object's own collider.
	/// </summary>
	public void ActivateTrigger(bool activate) {
		foreach (var trigger in triggers) {
			trigger.enabled = activate;
		}
	}
}
