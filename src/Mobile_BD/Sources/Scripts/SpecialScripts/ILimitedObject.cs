/*
 * Declares an object list and set, spawn and clear calls, two taking a count.
 */
using UnityEngine;
using System.Collections.Generic;

public interface ILimitedObject
{
	List<GameObject> listObj { get; set; }

	void Set ();
	void Set (int _count);
	void ClearSet ();
	void Spawn ();
	void Spawn (int _count);
	void ClearSpawn ();
}
