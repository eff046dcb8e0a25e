/*
 * Swaps each listed object for a new prefab copy with the same position, rotation, parent and
 * name. It can also delete the originals. It runs from the component's context menu.
 */
using UnityEngine;

public class ObjectReplacer : MonoBehaviour 
{
	public GameObject prefab;
	public GameObject[] toReplace;

	public bool destroyOriginal = true;

	[ContextMenu("Replace")]
	public void Replace()
	{
		if (prefab != null && toReplace.Length > 0)
		{
			GameObject temp;

			for (int i=0; i<toReplace.Length; i++)
			{
				if (toReplace[i] != null)
				{
					temp = Instantiate(prefab, toReplace[i].transform.position, toReplace[i].transform.rotation) as GameObject;
					temp.transform.parent = toReplace[i].transform.parent;
					temp.name = toReplace[i].name;

					if (destroyOriginal)
					{
						// Destroy only works in play mode; DestroyImmediate handles the editor.
						if (Application.isPlaying)
						{
							Destroy(toReplace[i]);
						}
						else
						{
							DestroyImmediate(toReplace[i]);
						}
					}
				}
			}
		}
		else
		{
			Debug.LogError("Ошибка входных данных");
		}
	}
}
