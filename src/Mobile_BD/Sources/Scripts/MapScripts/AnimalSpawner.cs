/*
 * Spawns animals from per-prefab counts around a spawn point and drives each with an idle/walk
 * cycle on its NavMeshAgent. Spawn builds the Animal wrappers. DoWork ticks each active animal's
 * timer so it alternates between standing and walking to a random point; it runs from Update,
 * FixedUpdate or a coroutine, as currentUpdate picks. The ILimitedObject members let callers
 * pre-spawn everything hidden, then show only the first N objects with Set. countAnimals caches
 * the list size, so DoWork does nothing until Spawn runs and again after ClearSpawn.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AnimalSpawner : MonoBehaviour, ILimitedObject
{
	public enum TypeUpdate {none = 0, update = 1, fixedupdate = 2, coroutine = 3};

	public bool spawnOnStart;
	public TypeUpdate currentUpdate = TypeUpdate.update;

	public Transform spawnPoint;
	public float distanceActive = 10f;
	public Vector2 spawnRadius = new Vector2(15f, 15f);

	public int countCurrent = 0;
	/// <summary>
	/// -1 means no cap until the first Set replaces it with the object count.
	/// </summary>
	public int countMax = -1;

	private Transform _transform;

	public List<GameObject> _listObj;

	public List<AnimalData> listAnimalData;
	public List<Animal> listAnimals;

	private WaitForSeconds wfsDoWork;
	public float coroutineDelay = 1f;

	private int doWorkI;
	private int countAnimals;

	[System.Serializable]
	public struct AnimalData
	{
		public int count;
		public GameObject prefab;

		public void SetCount (int _count) {count = _count;}
	}

	// class
	[System.Serializable]
	public class Animal
	{
		public enum State {idle = 0, walk = 1};

		public Transform transform;

		public NavMeshAgent navMeshAgent;
		public Animator anim;
		public float delay;

		public State currentState;
		private State oldState;

		/// <summary>
		/// The starting state is random, and oldState is set to its opposite so the guard in
		/// SetState never blocks the first switch.
		/// </summary>
		public Animal (Transform _transform, NavMeshAgent _navMeshAgent, Animator _anim)
		{
			transform = _transform;
			navMeshAgent = _navMeshAgent;
			anim = _anim;

			delay = 1f;

			currentState = Random.Range(0, 2) == 0 ? State.idle : State.walk;
			oldState = currentState == State.idle ? State.walk : State.idle;
		}

		/// <summary>
		/// Idle stops the agent at its own position for 5–10 s. Walk sends it to a point 2–20 units
		/// off on x and z for 10–15 s at most. Nothing happens without an agent.
		/// </summary>
		public void SetState (State _state, float _delay)
		{
			if (currentState == oldState || navMeshAgent == null)
				return;

			oldState = currentState;
			currentState = _state;

			switch (currentState)
			{
				case State.idle: 
					navMeshAgent.SetDestination(transform.position);

					if (anim)
						anim.SetBool("run", false);

					delay = GetRandom(delayIdleMinMax);
					break;
				case State.walk:
					Vector3 destination = GetRandomDestination(transform.position, radiusMinMax);
					navMeshAgent.SetDestination(destination);

					if (anim)
						anim.SetBool("run", true);

					delay = GetRandom(delayWalkMinMax);

					break;
			}
		}

		/// <summary>
		/// A walk also ends early once the agent is inside its stopping distance. After delay runs
		/// out, the next call flips the state.
		/// </summary>
		public void Wait (float _time)
		{
			if (delay > 0)
			{
				delay -= _time;

				if (currentState == State.walk)
				{
					if (navMeshAgent.remainingDistance < navMeshAgent.stoppingDistance)
					{
						delay = 0f;
					}
				}
			}
			else
			{
				delay = 0f;

				switch (currentState)
				{
					case State.idle:  SetState(State.walk, 0f); break;
					case State.walk:  SetState(State.idle, 0f); break;
				}
			}
		}
	}

	/// <summary>
	/// Shared by every spawner: walk offset per axis, then idle and walk durations in seconds.
	/// </summary>
	public static Vector2 radiusMinMax = new Vector2(2f, 20f);
	public static Vector2 delayIdleMinMax = new Vector2(5f, 10f);
	public static Vector2 delayWalkMinMax = new Vector2(10f, 15f);

	// --------------------- interface ---------------------
	public List<GameObject> listObj
	{
		get
		{
			// Rebuilt from listAnimals when missing or out of step, e.g. after a new Spawn; an
			// empty listAnimals keeps the old list.
			if (_listObj == null || (_listObj.Count != listAnimals.Count && listAnimals.Count > 0))
			{
				_listObj = new List<GameObject>();

				for (int i=0; i<listAnimals.Count; i++)
				{
					_listObj.Add(listAnimals[i].transform.gameObject);
				}
			}

			return _listObj;
		}
		set {_listObj = value;}
	}
	private Transform transform
	{
		get
		{
			if (_transform == null)
			{
				_transform = GetComponent<Transform>();
			}
			return _transform;
		}
	}

	// --------------------- Unity ---------------------

	void Start()
	{
		if (spawnOnStart)
		{
			Init ();
		}

		if (currentUpdate.Equals(TypeUpdate.coroutine))
		{
			StartCoroutine(DoWorkCoroutine());
		}
	}

	void Update()
	{
		if (currentUpdate.Equals(TypeUpdate.update))
		{
			DoWork(Time.deltaTime);
		}
	}

	void FixedUpdate()
	{
		if (currentUpdate.Equals(TypeUpdate.fixedupdate))
		{
			DoWork(Time.fixedDeltaTime);
		}
	}

	IEnumerator DoWorkCoroutine()
	{
		// Created once, so a later change to coroutineDelay does not change the wait length.
		if (wfsDoWork == null)
		{
			wfsDoWork = new WaitForSeconds(coroutineDelay);
		}

		while (true)
		{
			yield return wfsDoWork;
			DoWork(coroutineDelay);
		}
	}

	private void DoWork (float _time)
	{
		// Animals hidden by Set or ClearSet are inactive and do not tick.
		for (doWorkI=0; doWorkI < countAnimals; doWorkI++) 
		{
			if (listAnimals[doWorkI].transform.gameObject.activeSelf)
				listAnimals[doWorkI].Wait(_time);
		}
	}

	// --------------------- functions ---------------------

	public void Init ()
	{
		// Spawn places and parents animals at spawnPoint, so it falls back to this object.
		if (spawnPoint == null)
		{
			spawnPoint = transform;
		}

		if (spawnOnStart)
		{
			Spawn ();
		}
	}

	/// <summary>
	/// Creates animals up to countMax and hides them all, ready for Set.
	/// </summary>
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

	public void Set ()
	{
		Set (countCurrent);
	}

	public void Set (int _count)
	{
		// Example: 8 spawned gives countMax 8, and _count -1 then shows all 8.
		if (countMax == -1)
			countMax = listObj.Count;

		if (_count == -1)
			_count = countMax;

		for (int i=0; i<listObj.Count; i++)
		{
			// Set(3) over 5 objects leaves indices 0–2 active.
			listObj[i].SetActive(i < _count);
		}
	}

	public void ClearSet()
	{
		for (int i=0; i<listObj.Count; i++)
		{
			listObj[i].SetActive(false);
		}
	}

	public void Spawn()
	{
		Spawn(countMax);
	}

	/// <summary>
	/// Walks listAnimalData in order until _count animals exist; -1 means no cap. With counts 3 and
	/// 4 and _count 5, three of the first prefab and two of the second are made.
	/// </summary>
	public void Spawn (int _count)
	{
		AnimalData curAnimalData;

		// Offsets start at 0.1, so each animal lands at least 0.1 units from the spawn point on x
		// and z.
		Vector2 x = new Vector2(0.1f, spawnRadius.x);
		Vector3 z = new Vector2(0.1f, spawnRadius.y);

		GameObject curObj;
		listAnimals = new List<Animal>();
		int realCount = 0;

		for (int jj=0; jj<listAnimalData.Count; jj++)
		{
			curAnimalData = listAnimalData[jj];

			if (curAnimalData.count > 0 && curAnimalData.prefab != null)
			{
				for (int ii=0; ii<curAnimalData.count; ii++)
				{
					if (_count == -1 || realCount < _count)
					{
						realCount++;

						curObj = Instantiate(curAnimalData.prefab, spawnPoint.position, Quaternion.identity) as GameObject;

						curObj.transform.eulerAngles = GetRandomRotation(curObj.transform.eulerAngles);
						curObj.transform.position = GetRandomDestination(curObj.transform.position, x, z);

						curObj.transform.parent = spawnPoint;

						listAnimals.Add (
							new Animal (
							curObj.transform, 
							curObj.GetComponent<NavMeshAgent>(), 
							curObj.GetComponent<Animator>())
						);
					}
				}
			}
		}

		countAnimals = listAnimals.Count;
	}

	public void ClearSpawn()
	{
		if (listObj.Count > 0)
		{
			for (int ii=0; ii<listObj.Count; ii++)
			{
				// Destroy only works in play mode; in the editor DestroyImmediate removes objects
				// at once.
				if (Application.isPlaying)
				{
					Destroy(listObj[ii]);
				}
				else
				{
					DestroyImmediate(listObj[ii]);
				}
			}
		}

		listAnimals.Clear();
		countAnimals = 0;
		listObj = new List<GameObject>();
	}

	// --------------------- static methods ---------------------

	public static Vector3 GetRandomDestination (Vector3 _start, Vector2 _radius)
	{
		return GetRandomDestination(_start, _radius, _radius);
	}

	/// <summary>
	/// Each axis moves by a random magnitude from its range with a random sign, and height is kept.
	/// Magnitudes 4 and 7 with signs + and - move (0,0,0) to (4,0,-7).
	/// </summary>
	public static Vector3 GetRandomDestination (Vector3 _start, Vector2 _radiusX, Vector2 _radiusZ)
	{
		return new Vector3(
			_start.x + Mathf.Sign(Random.Range(-1f, 1f)) * GetRandom(_radiusX), 
			_start.y,
			_start.z + Mathf.Sign(Random.Range(-1f, 1f)) * GetRandom(_radiusZ)
		);
	}

	public static float GetRandom (Vector2 _value)
	{
		return Random.Range(_value.x, _value.y);
	}

	/// <summary>
	/// Only the yaw is randomised.
	/// </summary>
	public static Vector3 GetRandomRotation (Vector3 _eulerAngles)
	{
		_eulerAngles.y = Random.Range(0f, 360f);
		return _eulerAngles;
	}
}
