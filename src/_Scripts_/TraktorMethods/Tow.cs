/*
 * Holds the last CarToEvacuate-tagged object that entered this trigger and clears it only when
 * that same object leaves, not when another tagged object exits.
 */
using UnityEngine;

public class Tow : MonoBehaviour
{
	public GameObject carToEvacuate;
	
	void OnTriggerEnter (Collider other)
	{
		if (other.tag == "CarToEvacuate") {
			carToEvacuate = other.gameObject;
		}
	}

	void OnTriggerExit (Collider other)
	{
		if (other.tag == "CarToEvacuate" && other.gameObject == carToEvacuate) {
			carToEvacuate = null;
		}
	}
}
