/*
 * Holds an evacuation state value; nothing in this class changes it.
 */
using UnityEngine;

public class CarEvacuation : MonoBehaviour
{
	public EvacuationState State { get; set; }
}
