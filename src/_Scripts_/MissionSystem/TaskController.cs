/*
 * Runs the current mission. SetMission picks tasks[id] and moves this object's sphere trigger to
 * the task position with the task radius; radius 0 turns the zone off. It also shows the
 * description and switches the ForTask object sets. Init, which does nothing in Free regime, then
 * waits one frame before plugging the trailer, starting the guide arrow and preparing the game
 * state for the required action. It also adds a check to ItemIncremented that raises
 * MissionCompleted once the matching counter reaches quantityActionRequired. Player trigger enter
 * and exit switch correct_zone and the arrow's visibility.
 */
using UnityEngine;
using System.Collections;
using System;

[RequireComponent (typeof (SphereCollider))]
public class TaskController : MonoBehaviour
{
    public WinScreen win_screen;
	public GameObject lose_screen;
    public TextManager textManager;
	public TextManager textManagerCareerRegime;
	public GameObject gameGUI;
    public Transform arrow;
	public GameObject[] logginTruckLogsContainers;
    /// <summary>
    /// True while the player is inside the zone, or always when the task has radius 0.
    /// </summary>
    public bool correct_zone;
    public Task[] tasks;
    public Task currentTask;

    private int ID;

	/// <summary>
	/// A plain delegate field, so any holder can invoke or replace it; Timer adds its handler here.
	/// </summary>
	public Action MissionCompleted;
	/// <summary>
	/// Raised with the ItemType of whichever counter was set, even if the new value equals or is
	/// below the old one.
	/// </summary>
	public Action<ItemType> ItemIncremented;

	private Vector3 tmpVect3;

	private int _feedsBought;
	/// <summary>
	/// Each counter property below uses the same pattern: store the value, then raise
	/// ItemIncremented with its own ItemType.
	/// </summary>
	public int FeedsBought 
	{
		get { return _feedsBought; }
		set 
		{ 
			_feedsBought = value; 
			if(ItemIncremented != null)
			{
				ItemIncremented(ItemType.FeedBought);
			}
		}
	}

	private int _waterBought;
	public int WaterBought 
	{
		get { return _waterBought; }
		set 
		{ 
			_waterBought = value; 
			if(ItemIncremented != null)
			{
				ItemIncremented(ItemType.WaterBought);
			}
		}
	}

	private int _animalBought;
	public int AnimalBought 
	{
		get { return _animalBought; }
		set 
		{ 
			_animalBought = value; 
			if(ItemIncremented != null)
			{
				ItemIncremented(ItemType.AnimalBought);
			}
		}
	}


	private int _feedsDelived;
	public int FeedsDelived 
	{
		get { return _feedsDelived; }
		set 
		{ 
			_feedsDelived = value; 
			if(ItemIncremented != null)
			{
				ItemIncremented(ItemType.FeedDelived);
			}
		}
	}

	private int _waterDelived;
	public int WaterDelived 
	{
		get { return _waterDelived; }
		set 
		{ 
			_waterDelived = value; 
			if(ItemIncremented != null)
			{
				ItemIncremented(ItemType.WaterDelived);
			}
		}
	}

	private int _animalDelived;
	public int AnimalDelived 
	{
		get { return _animalDelived; }
		set 
		{ 
			_animalDelived = value; 
			if(ItemIncremented != null)
			{
				ItemIncremented(ItemType.AnimalDelived);
			}
		}
	}
	private int _loadedInContainer;
	public int LoadedInContainer
	{
		get { return _loadedInContainer; }
		set 
		{ 
			_loadedInContainer = value; 
			if(ItemIncremented != null)
			{
				ItemIncremented(ItemType.LoadedInContainer);
			}
		}
	}

	private int _sold;
	public int Sold
	{
		get { return _sold; }
		set 
		{ 
			_sold = value; 
			if(ItemIncremented != null)
			{
				ItemIncremented(ItemType.Sold);
			}
		}
	}

	private int _refueled;
	public int Refueled
	{
		get { return _refueled; }
		set 
		{ 
			_refueled = value; 
			if(ItemIncremented != null)
			{
				ItemIncremented(ItemType.Refuel);
			}
		}
	}

	private int _repaired;
	public int Repaired
	{
		get { return _repaired; }
		set 
		{ 
			_repaired = value; 
			if(ItemIncremented != null)
			{
				ItemIncremented(ItemType.Repaired);
			}
		}
	}

	private int _deliveredToHomeStore;
	public int DeliveredToHomeStore
	{
		get { return _deliveredToHomeStore; }
		set 
		{ 
			_deliveredToHomeStore = value; 
			if(ItemIncremented != null)
			{
				ItemIncremented(ItemType.DeliveredToHomeStore);
			}
		}
	}

	private int _fieldBought;
	public int FieldBought
	{
		get { return _fieldBought; }
		set 
		{ 
			_fieldBought = value; 
			if(ItemIncremented != null)
			{
				ItemIncremented(ItemType.FieldBought);
			}
		}
	}

    /// <summary>
    /// In Free regime it returns before SetMission, so currentTask stays unset here and no checks
    /// are added.
    /// </summary>
    public void Init()
    {

		if(PlayerData.GameRegime == GameRegime.Free)
		{
			return;
		}


        SetMission(PlayerData.missionLevel);
        // The arrow coroutine runs only for tasks that have both a position and a nonzero radius.
        if (currentTask.position != null && currentTask.radius != 0)
        {
            StartCoroutine(CrUpdateArrow());
        }

		StartCoroutine(InitMissions());
    }

	/// <summary>
	/// The yield puts all of this setup one frame after Init.
	/// </summary>
	private IEnumerator InitMissions()
	{
		yield return null;
		if(currentTask.trailerType != TraktorInstrumentType.None && currentTask.plug)
		{
			FieldsController.instance.UnplugOrPlugInstrument(
				FieldsController.instance.GetInstrumentOfType(currentTask.trailerType));
		}
		if(currentTask.position != null)
		{
			UseArrow();
		}
		// Each branch prepares the scene for its action and adds a check. The check ignores its
		// ItemType argument and tests only its own counter, so any counter set re-runs it. With
		// quantity 3, setting _animalBought to 3 raises MissionCompleted, and setting it to 4
		// raises it again. Action types without a branch get no automatic check.
		if(currentTask.actionRequired == ItemType.AnimalBought)
		{
			StartCoroutine(SetAnimalCount(int.MaxValue));
			ItemIncremented += (c)=>
			{
				if(_animalBought >= currentTask.quantityActionRequired && MissionCompleted != null)
				{			
					MissionCompleted();
				}
			};
		}
		else if(currentTask.actionRequired == ItemType.WaterDelived)
		{
			StartCoroutine(SetWaterCount(int.MaxValue));
			ItemIncremented += (c)=>
			{
				if(_waterDelived >= currentTask.quantityActionRequired && MissionCompleted != null)
				{			
					MissionCompleted();
				}
			};
		}
		else if(currentTask.actionRequired == ItemType.FeedDelived)
		{
			StartCoroutine(SetFeedsCount(int.MaxValue));
			ItemIncremented += (c)=>
			{
				if(_feedsDelived >= currentTask.quantityActionRequired && MissionCompleted != null)
				{			
					MissionCompleted();
				}
			};
		}
		else if(currentTask.actionRequired == ItemType.Sold)
		{
			StartCoroutine(MakeTrailerFullOfCargo());
			ItemIncremented += (c)=>
			{
				if(_sold >= currentTask.quantityActionRequired && MissionCompleted != null)
				{			
					MissionCompleted();
				}
			};
		}
		else if(currentTask.actionRequired == ItemType.Refuel)
		{
			StartCoroutine(MakeTankEmpty());
			ItemIncremented += (c)=>
			{
				if(_refueled >= currentTask.quantityActionRequired && MissionCompleted != null)
				{			
					MissionCompleted();
				}
			};
		}
		else if(currentTask.actionRequired == ItemType.Repaired)
		{
			StartCoroutine(MakeCarBroken());
			ItemIncremented += (c)=>
			{
				if(_repaired >= currentTask.quantityActionRequired && MissionCompleted != null)
				{			
					MissionCompleted();
				}
			};
		}
	}

	/// <summary>
	/// Leaves durability at 20 so that a Repaired task starts with something to repair.
	/// </summary>
	private IEnumerator MakeCarBroken()
	{
		yield return null;
		PlayerData.Durability = 20;
	}

	private IEnumerator ChangeFieldStateTo(FieldState state, TraktorInstrumentType type)
	{
		yield return null;

		GameManager.instance.fieldsController.SetAllCellsTo("Field", state, Cargo.Box);
		GameManager.instance.fieldsController.SetFieldRequirement(type);
	}

	/// <summary>
	/// Leaves fuel at 20 so that a Refuel task starts with a low tank.
	/// </summary>
	private IEnumerator MakeTankEmpty()
	{
		yield return null;
		PlayerData.Fuel = 20;
	}

	private IEnumerator MakeTrailerFullOfCargo()
	{
		yield return null;
		FieldsController.instance.Telega(Products.Box,int.MaxValue);
	}

	private IEnumerator MakeFertilizerEmpty(int capacity)
	{
		yield return null;
		Debug.LogError("Чтооо это такое?");
	}

	private IEnumerator SetAnimalCount(int capacity)
	{
		yield return null;
		FieldsController.instance.Telega(Products.Animal,capacity);
	}

	private IEnumerator SetFeedsCount(int capacity)
	{
		yield return null;
		FieldsController.instance.Feeded(capacity);
	}

	private IEnumerator SetWaterCount(int capacity)
	{
		yield return null;
		FieldsController.instance.Water(capacity);
	}

    /// <summary>
    /// Moves the zone, and the point CrUpdateArrow aims at, without changing the radius.
    /// </summary>
    public void SetNewTarget(Transform target)
    {
        transform.position = target.position;
    }
    /// <summary>
    /// Aims the arrow at this zone each frame while the task radius is nonzero.
    /// </summary>
    private IEnumerator CrUpdateArrow()
    {
        while (currentTask.radius != 0)
        {
            arrow.LookAt(this.transform);
            tmpVect3 = arrow.eulerAngles;
            // LookAt sets all three angles; pitch is then fixed at 60 degrees, so only the heading
            // follows the target.
            tmpVect3.x = 60;
            arrow.eulerAngles = tmpVect3;
            yield return null;
        }
    }
    /// <summary>
    /// Applies only the two ForTask sets; this method never touches the AfterTask sets.
    /// </summary>
    private void SetObjects(Task task)
    {
        if (task.setObjectsActiveForTask != null)
        {
            foreach (GameObject item in task.setObjectsActiveForTask.objects)
            {
                item.SetActive(true);
            }
        }
        if (task.setObjectsInactiveForTask != null)
        {
            foreach (GameObject item in task.setObjectsInactiveForTask.objects)
            {
				item.SetActive(false);
            }
        } 
    }
    /// <summary>
    /// Started by name, because StopCoroutine with a string can stop only coroutines that were
    /// started with that string.
    /// </summary>
    public void UseArrow()
    {
        StartCoroutine("SetUpArrow");
    }
    public void StopUseArrow()
    {
        StopCoroutine("SetUpArrow");
    }
    /// <summary>
    /// Aims at freeRideTaskController's transform, not this object. It hides the arrow once there
    /// is no current task or its radius is 0.
    /// </summary>
    private IEnumerator SetUpArrow()
    {
        while (GameManager.instance.taskController.currentTask != null && GameManager.instance.taskController.currentTask.radius != 0)
        {
            arrow.gameObject.SetActive(true);
			arrow.LookAt(GameManager.instance.freeRideTaskController.transform);
			tmpVect3 = arrow.eulerAngles;
			tmpVect3.x = 60;
			arrow.eulerAngles = tmpVect3;
			yield return null;
        }
		arrow.gameObject.SetActive(false);
    }
    /// <summary>
    /// id indexes tasks directly, so it must be within the array bounds. With radius 0 the zone
    /// trigger is turned off and correct_zone is true at once.
    /// </summary>
    public void SetMission(int id)
    {
        currentTask = tasks[id];
        ID = id;
        if (currentTask.radius == 0)
        {
            this.GetComponent<SphereCollider>().enabled = false;
            correct_zone = true;
            if (arrow != null)
            {
                arrow.gameObject.SetActive(false);
            }
        }
        else
        {
            this.GetComponent<SphereCollider>().enabled = true;
            arrow.gameObject.SetActive(true);
            if (currentTask.position != null)
            {
                transform.position = currentTask.position.position;
            }
            this.GetComponent<SphereCollider>().radius = currentTask.radius;
            correct_zone = false;
        }
        // For career mission 1 before the tutorial is done, the description waits until
        // TutorialComplitedEvent fires. Replace turns a literal backslash-n typed in the inspector
        // into a real line break.
        if (PlayerData.missionLevel == 1 && PlayerData.tutorialCompleted == 0 && PlayerData.GameRegime == GameRegime.Career)
        {
            PlayerData.TutorialComplitedEvent += () =>
            {
                textManagerCareerRegime.ShowText(currentTask.description.Replace("\\n", "\n"));
            };
        }
		else if(PlayerData.GameRegime == GameRegime.Free)
		{
			textManager.ShowText(currentTask.description.Replace("\\n", "\n"));
		}
		else
		{
			textManagerCareerRegime.ShowText(currentTask.description.Replace("\\n", "\n"));
		}
		SetObjects(currentTask);
    }
	public void AddGold(int reward)
	{
		PlayerData.Gold += reward;
    }
    void OnTriggerEnter(Collider col)
    {
        if (col.tag != "Player")
        {
            return;
        }
        correct_zone = true;
        arrow.gameObject.SetActive(false);
    }
    void OnTriggerExit(Collider col)
    {
        if (col.tag != "Player")
        {
            return;
        }
        correct_zone = false;
        arrow.gameObject.SetActive(true);
    }
    /// <summary>
    /// Draws the task zone in the editor as a half-transparent red sphere.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = new Color(1f, 0f, 0f, 0.5f);
        Gizmos.DrawSphere(transform.position, currentTask.radius);
    }
    /// <summary>
    /// Raises MissionCompleted, then unlocks the next level only when replaying the highest
    /// unlocked level below 30. For example, level 5 with highest 5 saves highest 6, while
    /// replaying level 3 changes nothing. It then plays the win sound, hides the common GUI and
    /// shows the win screen with the task reward.
    /// </summary>
    public void CompleteMission()
    {
		MissionCompleted();
        if (PlayerData.missionLevel == PlayerData.highestLevel && PlayerData.missionLevel < 30)
        {
            PlayerData.highestLevel++;
            PlayerData.instance.SaveData();
        }
		AudioManager.instance.PlaySound("win");
		GameManager.instance.commonGUI.SetActive(false);
        
		win_screen.Show(currentTask.reward);
    }
	public void ResetTaskCounters()
	{
		Debug.LogError("Здесь нужно добавить сброс значений для заданий");
		FeedsBought = 0;
	}
    public void IncrementItem(ItemType item, int quantity = 1)
	{
		Debug.LogError("Событие для заданий");
	}
}
