/*
 * Any collider entering this trigger makes the game manager run its rescue action.
 */
using UnityEngine;

public class ResetCar : MonoBehaviour 
{
	void OnTriggerEnter(Collider other)
	{
		GameManager.instance.RescueButton();
	}
}
