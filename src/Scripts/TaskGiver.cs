/*
 * Marks a free-ride mission point. When a Player enters its trigger and it is not blocked, it
 * raises TaskCanBeStarted and hides its marker. In Start it may pick a random task, and it
 * deactivates itself outside free ride or when the task is for another car type. Otherwise it
 * records the pose of each object the task activates. ResetTask puts those objects back, and after
 * 300 seconds it unblocks the giver, may pick a new random task and shows the marker again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TaskGiver : MonoBehaviour
{
    public Task task;
    public GameObject activeMarker;
	[Tooltip("Миссии будут рандомно выбираться из массива этого компонента")]
	public bool chooseRandomly; 
	public Task[] randomMissionContainer;

    public bool BlockMission { get; set; }

    public event Action<TaskGiver> TaskCanBeStarted;
    private Vector3[] initialObjectPositions;
    private Quaternion[] initialObjectQuaternions;

    private void Start()
	{
		GetRandomMissionIfNeeded();

		BlockMission = false;

	    // Inactive GameObjects receive no trigger callbacks, so only givers matching the current
	    // car can start tasks.
	    if (PlayerData.GameRegime != GameRegime.Free || PlayerData.instance.GetCurrentCar().type != task.carType)
	    {
            gameObject.SetActive(false);
	    }
	    else
	    {
            // The array sizes follow the chosen task, so the Length check below only skips tasks
            // that have no objects.
            initialObjectPositions = new Vector3[task.setObjectsActiveForTask.objects.Length];
            initialObjectQuaternions = new Quaternion[task.setObjectsActiveForTask.objects.Length];

            if ((initialObjectPositions != null) && (initialObjectPositions.Length > 0))
            {
                for(int i = 0; i < initialObjectPositions.Length; i++)
                {
                    initialObjectPositions[i] = task.setObjectsActiveForTask.objects[i].transform.position;
                    initialObjectQuaternions[i] = task.setObjectsActiveForTask.objects[i].transform.rotation;
                }
            }
        }

        activeMarker.SetActive (true);
    }

	private void GetRandomMissionIfNeeded()
	{
		if (chooseRandomly)
		{
			// Integer Random.Range excludes its maximum, so any element of the container can be
			// chosen.
			var missionNumber = UnityEngine.Random.Range (0, randomMissionContainer.Length);
			task = randomMissionContainer [missionNumber];
			initialObjectPositions = Array.ConvertAll(task.setObjectsActiveForTask.objects, o => o.transform.position);
			initialObjectQuaternions = Array.ConvertAll(task.setObjectsActiveForTask.objects, o => o.transform.rotation);
		}
	}

    void OnTriggerEnter(Collider col)
    {
        if (col.tag == "Player" && !BlockMission)
        {
            if (TaskCanBeStarted != null)
            {
                TaskCanBeStarted(this);
            }

            activeMarker.SetActive(false);
        }
    }

    public void ResetTask()
    {
        StartCoroutine(SetBlockOff());
        // Poses are restored by index, so the task's object list must match the one cached when
        // the task was chosen.
        if ((initialObjectPositions != null) && (initialObjectPositions.Length > 0))
        {
            for (int i = 0; i < task.setObjectsActiveForTask.objects.Length; i++)
            {
                task.setObjectsActiveForTask.objects[i].transform.position = initialObjectPositions[i];
                task.setObjectsActiveForTask.objects[i].transform.rotation = initialObjectQuaternions[i];
            }
        }
    }

    private IEnumerator SetBlockOff()
    {
        // The giver stays blocked for 300 scaled seconds, so the countdown stops while the time
        // scale is 0.
        yield return new WaitForSeconds(300f);
        BlockMission = false;
		GetRandomMissionIfNeeded();
        activeMarker.SetActive(true);
    }
}
