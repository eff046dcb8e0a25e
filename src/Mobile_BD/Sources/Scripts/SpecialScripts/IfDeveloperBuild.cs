/*
 * Hides its GameObject at start outside development builds.
 */
using UnityEngine;

public class IfDeveloperBuild : MonoBehaviour 
{
	void Start()
	{
		if (Debug.isDebugBuild == false)
		{
			gameObject.SetActive(false);
		}
	}
}
