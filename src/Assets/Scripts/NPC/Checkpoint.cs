/*
 * The first time the player enters this trigger, the task arrow moves to the next target, this
 * checkpoint hides and the next one shows.
 */
using UnityEngine;

public class Checkpoint : MonoBehaviour
{
    [SerializeField]
    private Transform newTarget;

    private bool reached;

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player" && !reached)
        {
            reached = true;
            GameManager.instance.taskController.SetNewTarget(newTarget);
            // A null newTarget marks the last checkpoint: the arrow hides and this object stays
            // active, with reached stopping any repeat.
            if (newTarget == null)
            {
                GameManager.instance.taskController.arrow.gameObject.SetActive(false);
            }
            else
            {
                newTarget.gameObject.SetActive(true);
                gameObject.SetActive(false);
            }
        }
    }

}
