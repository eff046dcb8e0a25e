/*
 * Gives each listed log a physics Rigidbody once this object's CarEvacuation has stayed in state
 * None for more than three seconds. It strips those bodies again when the state becomes Decoupled.
 * The timer adds fixed steps only in None, resets in Decoupled and holds in any other state.
 * logsWithRigidbody makes bodies get added once and removed once per cycle.
 */
using UnityEngine;

public class LogKostil : MonoBehaviour
{

    CarEvacuation ce;
    bool logsWithRigidbody;
    float timerForRBEnabling;

    public GameObject[] logGameobjects;

    // Use this for initialization
    void Start()
    {
        logsWithRigidbody = false;
        ce = GetComponent<CarEvacuation>();
        timerForRBEnabling = 0;
    }

    void FixedUpdate()
    {
        // Without a CarEvacuation on this object neither branch runs, so the logs never get
        // bodies.
        if (ce && ce.State == EvacuationState.None)
        {
            timerForRBEnabling += Time.fixedDeltaTime;
            if (!logsWithRigidbody && timerForRBEnabling > 3.0f)
            {
                logsWithRigidbody = true;
                foreach (var l in logGameobjects)
                {
                    var rb = l.AddComponent<Rigidbody>();
                    rb.mass = 300;
                    rb.drag = 1.76f;
                    rb.angularDrag = 0.05f;
                    rb.useGravity = true;
                    rb.isKinematic = false;
                    rb.interpolation = RigidbodyInterpolation.Interpolate;
                    rb.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
                }
            }
        }
        else if (ce && ce.State == EvacuationState.Decoupled)
        {
            timerForRBEnabling = 0;
            if (logsWithRigidbody)
            {
                foreach (var l in logGameobjects)
                {
                    Destroy(l.GetComponent<Rigidbody>());
                }
                logsWithRigidbody = false;
            }
        }
    }

}
