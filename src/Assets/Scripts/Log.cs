/*
 * When this object hits the collider named Terrain, the game ends, the lost-log message appears
 * and every Rope's line renderer is hidden.
 */
using UnityEngine;


public class Log : MonoBehaviour
{
	void OnCollisionEnter(Collision collision)
	{
		if (collision.collider.name == "Terrain")
		{
			GameManager.instance.GameOver();
			GameManager.instance.lostLogMessage.SetActive(true);
			var ropes = FindObjectsOfType<Rope>();
			foreach (var rope in ropes)
			{
				rope.lr.enabled = false;
			}
		}
	}
}
