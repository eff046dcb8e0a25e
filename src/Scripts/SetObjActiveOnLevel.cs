/*
 * On start, PlayerData.missionLevel indexes both arrays. That level's single object is activated
 * and that level's object group is deactivated, and null entries are skipped. Both arrays need an
 * entry for every level the player can reach.
 */
using System;
using UnityEngine;

public class SetObjActiveOnLevel : MonoBehaviour
{

	public GameObject[] setActiveObj;
	public InactiveObjects[] setInactiveObj;

	private void Start ()
	{
		if (setActiveObj[PlayerData.missionLevel] != null)
		{
			setActiveObj[PlayerData.missionLevel].SetActive(true);
		}

		if (setInactiveObj[PlayerData.missionLevel] != null)
		{
			foreach (var go in setInactiveObj[PlayerData.missionLevel].objects)
			{
				go.SetActive(false);
			}
		}
	}

	[Serializable]
	public class InactiveObjects
	{
		public GameObject[] objects;
	}
}
