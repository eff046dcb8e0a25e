// Stand-in for the car-controller asset on the tractor: only whether its engine runs.
using UnityEngine;

public class RCC_CarControllerV3 : MonoBehaviour
{
    public bool engineRunning = true;

    public void KillOrStartEngine() => engineRunning = !engineRunning;
}
