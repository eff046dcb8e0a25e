/*
 * Drives free-ride side tasks. TaskGiver triggers report the player, and StartTask takes the
 * giver's Task, toggles its scene objects, pauses the game and shows the task text. For tasks with
 * a radius, StartTask also moves this object's sphere trigger to the target and shows the guide
 * arrow. Only one task runs at a time. StopMission, raised on completion or on losing, resumes
 * time and hides the arrow, then one frame later restores the giver, its objects and every giver
 * suited to the current car. Init must run before any giver fires, and it does nothing outside
 * free-ride mode.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

[RequireComponent(typeof(SphereCollider))]
public class FreeRideTaskController : MonoBehaviour
{
    public event System.Action TaskCompleted;
    public event System.Action TaskStarted;

    /// <summary>
    /// Every TaskGiver found in the scene at Init. StartTask hides all of them except the chosen
    /// one, and TurnOffTask shows them again.
    /// </summary>
    private TaskGiver[] taskGivers;
    private Transform arrow;

    public TaskGiver CurrentTaskGiver { get; private set; }
    public Task CurrentTask { get; private set; }

    private TaskController taskController;
    private Vector3 eulerAngVector = new Vector3();

    public void Init()
    {
        // Outside free ride nothing is looked up or subscribed.
        if (PlayerData.GameRegime != GameRegime.Free) return;

        taskGivers = FindObjectsOfType<TaskGiver>();
        taskController = FindObjectOfType<TaskController>();

        if (taskController == null)
        {
            Debug.LogError("There is no \"TaskController\" in FreeRideTaskController Component");
            return;
        }
        arrow = taskController.arrow;
        arrow.gameObject.SetActive(false);

        if (taskGivers == null)
        {
            Debug.LogError("In free ride there is no one who gives tasks, add some \"TaskGiver\" components");
        }

        foreach (var taskgiver in taskGivers)
        {
            taskgiver.TaskCanBeStarted += StartTask;
        }

        // Completing a task and losing the game both end the mission through the same StopMission
        // path.
        TaskCompleted += StopMission;
        GameManager.instance.YouLose += StopMission;
    }


    public void StopMission()
    {
        // A near-zero time scale is reset to 1 so play resumes; scales of 0.1 or more are kept as
        // they are.
        if (Time.timeScale < 0.1)
        {
            Time.timeScale = 1;
        }

        MIBEVO_Show.Instance.ShowNow();
        // The arrow is hidden immediately, while restoring givers and clearing the task waits a
        // frame inside the coroutine.
        StartCoroutine(TurnOffTask());
        taskController.StopUseArrow();
        arrow.gameObject.SetActive(false);
    }

    public void CompleteTask()
    {
        // Raises TaskCompleted, whose handlers include StopMission once Init has run in free ride.
        TaskCompleted();
    }

    private IEnumerator TurnOffTask()
    {
        yield return null;

        if (CurrentTaskGiver != null && CurrentTaskGiver.task != null)
        {
            SetInactiveAfterSubtask(CurrentTask);
            CurrentTaskGiver.ResetTask();
            var playerCarType = PlayerData.instance.GetCurrentCar().type;

            // Givers are shown again only if their task suits the player's current car. Markers
            // return for every giver that is not blocked, so the giver just finished stays hidden
            // until its ResetTask delay ends.
            foreach (var tg in taskGivers)
            {
                if (tg.task.carType == playerCarType)
                {
                    tg.gameObject.SetActive(true);
                }

                if (!tg.BlockMission)
                {
                    tg.activeMarker.SetActive(true);
                }
            }
        }

        CurrentTaskGiver = null;
        CurrentTask = null;
        // The trigger goes back to the world origin until the next task positions it.
        transform.position = Vector3.zero;
    }

    private void StartTask(TaskGiver taskGiver)
    {
        // New givers are ignored while a task is active, which keeps it to one task at a time.
        if (CurrentTask != null) return;

        // Task counters are reset before any TaskStarted listener runs.
        taskController.ResetTaskCounters();

        if (TaskStarted != null)
        {
            TaskStarted();
        }

        MIBEVO_Show.Instance.ShowNow();

        CurrentTask = taskGiver.task;
        SetObjects(CurrentTask);

        CurrentTaskGiver = taskGiver;

        // Blocking stops this giver's trigger from offering its task again until the delay started
        // by ResetTask clears the block.
        CurrentTaskGiver.BlockMission = true;

        if (CurrentTask.radius != 0)
        {
            taskController.UseArrow();
        }

        foreach (var tg in taskGivers)
        {
            tg.activeMarker.SetActive(false);
            if (tg != taskGiver)
            {
                tg.gameObject.SetActive(false);
            }
        }

        // Radius 0 means there is no target area, so the trigger and arrow stay off. Otherwise the
        // sphere trigger moves to the task position, when one is set, and takes the task radius.
        // That radius is scaled by this transform, so radius 20 at scale 1 covers 20 units.
        if (CurrentTask.radius == 0)
        {
            GetComponent<SphereCollider>().enabled = false;

            if (arrow != null)
                arrow.gameObject.SetActive(false);
        }
        else
        {
            GetComponent<SphereCollider>().enabled = true;
            arrow.gameObject.SetActive(true);
            if (CurrentTask.position != null)
            {
                transform.position = CurrentTask.position.position;
            }
            GetComponent<SphereCollider>().radius = CurrentTask.radius;
            Debug.Log(CurrentTask.radius);
        }

        GameManager.instance.Pause();
        // Literal backslash-n sequences in the task description become real line breaks.
        GameManager.instance.textManager.ShowText(CurrentTask.description.Replace("\\n", "\n"));
        SetTaskTarget();
    }

    private void SetTaskTarget()
    {
        // Assigning null removes every existing ItemIncremented subscriber, including the ones
        // ShopCargo adds in its Start.
        taskController.ItemIncremented = null;
    }

    private IEnumerator CrUpdateArrow()
    {
        while (CurrentTask.radius != 0)
        {
            arrow.LookAt(transform);
            eulerAngVector = arrow.eulerAngles;
            eulerAngVector.x = 60;
            arrow.eulerAngles = eulerAngVector;
            yield return null;
        }
    }

    void OnTriggerEnter(Collider col)
    {
        // Reaching the target area hides the arrow. Leaving it shows the arrow again, but only
        // while a task is active.
        if (col.tag != "Player") return;

        arrow.gameObject.SetActive(false);
    }

    void OnTriggerExit(Collider col)
    {
        if (col.tag != "Player") return;

        if (GameManager.instance.freeRideTaskController.CurrentTask == null)
        {
            arrow.gameObject.SetActive(false);
        }

        if (GameManager.instance.freeRideTaskController.CurrentTask != null)
        {
            arrow.gameObject.SetActive(true);
        }

        Debug.Log("Exit side task trigger");
    }

    void OnDrawGizmos()
    {
        // In the editor this draws the target sphere in half-transparent green while a task is
        // active.
        if (CurrentTask == null) return;

        Gizmos.color = new Color(0f, 1f, 0f, 0.5f);
        Gizmos.DrawSphere(transform.position, CurrentTask.radius);
    }

    /// <summary>
    /// Applies a task's after-task lists, deactivating first and then activating, so an object
    /// listed in both ends up active.
    /// </summary>
    private void SetInactiveAfterSubtask(Task task)
    {
        if (task == null)
        {
            return;
        }

        if (task.setObjectsInactiveAfterTask != null)
        {
            foreach (var go in task.setObjectsInactiveAfterTask.objects)
            {
                go.SetActive(false);
            }
        }

        if (task.setObjectsActiveAfterTask != null)
        {
            foreach (var go in task.setObjectsActiveAfterTask.objects)
            {
                go.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Applies a task's for-task lists in the opposite order, activating first and then
    /// deactivating, so an object listed in both ends up inactive.
    /// </summary>
    private void SetObjects(Task task)
    {
        if (task.setObjectsActiveForTask != null)
        {
            foreach (var go in task.setObjectsActiveForTask.objects)
            {
                go.SetActive(true);
            }
        }

        if (task.setObjectsInactiveForTask != null)
        {
            foreach (var go in task.setObjectsInactiveForTask.objects)
            {
                go.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Moves the target trigger without changing its radius or the arrow.
    /// </summary>
    public void SetNewTarget(Transform target)
    {
        transform.position = target.position;
    }
}
