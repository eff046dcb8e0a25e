/*
 * Forwards every ILimitedObject call to the component assigned as limitedScript, so a spawner can
 * be driven through a separate object.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectLimiter : MonoBehaviour, ILimitedObject
{
	public MonoBehaviour limitedScript;
	private ILimitedObject _limitedObject;

	public ILimitedObject limitedObject
	{
		get
		{
			if (_limitedObject == null)
			{
				// The cast happens on first use and is then cached. It throws if limitedScript
				// does not implement ILimitedObject.
				_limitedObject = (ILimitedObject)limitedScript;
			}

			return _limitedObject;
		}
	}

	#region ILimitedObject implementation

	public List<GameObject> listObj {
		get {
			return limitedObject.listObj;
		}
		set {
			limitedObject.listObj = value;
		}
	}

	public void Set ()
	{
		limitedObject.Set ();
	}

	public void Set (int _count)
	{
		limitedObject.Set (_count);
	}

	public void ClearSet ()
	{
		limitedObject.ClearSet ();
	}

	public void Spawn ()
	{
		limitedObject.Spawn ();
	}

	public void Spawn (int _count)
	{
		limitedObject.Spawn (_count);
	}

	public void ClearSpawn ()
	{
		limitedObject.ClearSpawn ();
	}

	#endregion
}
