/*
 * When the player enters, completes the campaign mission or the free-ride task depending on
 * PlayerData.GameRegime. Any other regime does nothing.
 */
using UnityEngine;

public class FinishMission : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            if (PlayerData.GameRegime == GameRegime.Campaign)
            {
                GameManager.instance.taskController.CompleteMission();
            }
            else if (PlayerData.GameRegime == GameRegime.Free)
            {
                GameManager.instance.freeRideTaskController.CompleteTask();
            }
        }
    }

}
