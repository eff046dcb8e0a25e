/*
 * Fills a grid of up to limits.x × limits.y × limits.z copies of prefab under parentSpawn, spaced
 * by boxSpacing. The copies are kept in _listObj for the ILimitedObject show and hide calls. Spawn
 * clears the previous boxes first. When the list is empty, ClearSpawn rebuilds it by name from
 * children, so boxes made in the editor are found again. SpawnIC builds the same grid over time
 * from a coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BoxSpawner : MonoBehaviour, ILimitedObject
{
	public GameObject prefab;
	public Transform parentSpawn;

	public int countCurrent = 0;

	public bool useLocalPos = true;
	public int countMax = -1;
	public Vector3 limits = new Vector3 (3,3,3);
	public Vector3 boxSpacing = new Vector3 (0.5f, 0.3f, 0.5f);

	// ILimitedObject
	public List<GameObject> _listObj = new List<GameObject>();

	private WaitForSeconds tempWFS = new WaitForSeconds (0.1f);

	#region ILimitedObject implementation

	List<GameObject> ILimitedObject.listObj {
		get {
			return _listObj;
		}
		set {
			_listObj = value;
		}
	}

	#endregion

	public void PreSpawn()
	{
		Spawn(countMax);
		ClearSet();
	}

	public void PreSpawn (int _count)
	{
		Spawn(_count);
		ClearSet();
	}

	public void Spawn()
	{
		Spawn(countMax);
	}

	/// <summary>
	/// Boxes are made in x, then y, then z order. With limits 3×3×3 and _count 10, all nine boxes
	/// at x=0 are made, then [1:0:0].
	/// </summary>
	public void Spawn(int _count)
	{
		ClearSpawn ();

		int currentCount = 0;

		GameObject newGO;
		for(int x=0; x<limits.x; x++)
		{
			for(int y=0; y<limits.y; y++)
			{
				for(int z=0; z<limits.z; z++)
				{
					if (_count == -1 || currentCount < _count)
					{
						currentCount++;

						newGO = Instantiate(prefab) as GameObject;
						newGO.transform.parent = parentSpawn;
						newGO.name = string.Format("{0}[{1}:{2}:{3}]", prefab.name, x, y, z);

						// Local mode offsets from parentSpawn's local position; world mode offsets
						// from its world position.
						if (useLocalPos)
						{
							newGO.transform.localPosition = GetSpawnPoint(parentSpawn.localPosition, x, y, z);
						}
						else
						{
							newGO.transform.position = GetSpawnPoint (parentSpawn.position, x, y, z);
						}

						newGO.transform.localRotation = parentSpawn.localRotation;
						_listObj.Add(newGO);
					}
				}
			}
		}
	}

	public void ClearSpawn()
	{
		// Nothing is tracked, so search the children for boxes named after the prefab.
		if (_listObj.Count == 0)
		{
			Get();
		}

		if (_listObj.Count > 0)
		{
			for (int x=0; x < _listObj.Count; x++)
			{
				if (Application.isPlaying)
				{
					Destroy(_listObj[x]);
				}
				else
				{
					DestroyImmediate(_listObj[x]);
				}
			}
		}

		_listObj = new List<GameObject>();
	}

	public void Set()
	{
		Set(countCurrent);
	}

	public void Set (int _count)
	{
		// The first Set fixes countMax at the box count, and _count -1 then shows every box.
		if (countMax == -1)
			countMax = _listObj.Count;

		if (_count == -1)
			_count = countMax;

		for (int i=0; i<_listObj.Count; i++)
		{
			_listObj[i].SetActive(i < _count);
		}
	}

	public void ClearSet()
	{
		for (int i=0; i<_listObj.Count; i++)
		{
			_listObj[i].SetActive(false);
		}
	}

	/// <summary>
	/// Offset is grid index times spacing: index (1,2,0) with spacing (0.5,0.3,0.5) adds
	/// (0.5,0.6,0).
	/// </summary>
	private Vector3 GetSpawnPoint (Vector3 startPoint, int x, int y, int z)
	{
		return new Vector3 (startPoint.x + x*boxSpacing.x, 
			startPoint.y + y*boxSpacing.y, 
			startPoint.z + z*boxSpacing.z);
	}

	public void Get ()
	{
		// The result includes this object itself; any transform whose name contains the prefab
		// name is taken.
		Transform[] transforms = GetComponentsInChildren<Transform>();

		if (transforms.Length > 1)
		{
			_listObj = new List<GameObject>();
		}

		for (int i=0; i<transforms.Length; i++)
		{
			if (transforms[i].name.Contains(prefab.name))
			{
				_listObj.Add(transforms[i].gameObject);
			}
		}
	}

	// --------------------- Coroutine ---------------------

	public void SpawnIC()
	{
		StartCoroutine (SpawnI());
	}

	/// <summary>
	/// Waits 0.1 s after each box, always uses local positions and makes the full grid regardless
	/// of countMax.
	/// </summary>
	IEnumerator SpawnI () // с задержками
	{
		ClearSpawn ();

		GameObject newGO;

		for(int x=0; x<limits.x; x++)
		{
			for(int y=0; y<limits.y; y++)
			{
				for(int z=0; z<limits.z; z++)
				{
					newGO = Instantiate(prefab) as GameObject;
					newGO.transform.parent = parentSpawn;
					newGO.name = string.Format("{0}[{1}:{2}:{3}]", prefab.name, x, y, z);
					newGO.transform.localPosition = GetSpawnPoint(parentSpawn.localPosition, x,y,z);
					newGO.transform.localRotation = parentSpawn.localRotation;
					_listObj.Add(newGO); // объект в список
					yield return tempWFS;
				}
			}
		}
	}
}
