/*
 * Starts an opening coroutine when the player enters this trigger and a closing coroutine when the
 * player leaves.
 */
using System.Collections;
using UnityEngine;

public class OpenCloseBarrier : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            // Stopping all coroutines first means an open routine and a close routine never run at
            // the same time.
            StopAllCoroutines();
            StartCoroutine(OpenBarrier());
        }
    }

    private IEnumerator OpenBarrier()
    {
        yield return null;
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            StopAllCoroutines();
            StartCoroutine(CloseBarrier());
        }
    }

    private IEnumerator CloseBarrier()
    {
        yield return null;
    }
}
