using System.Collections;
using UnityEngine;

public class OpenCloseBarrier : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            StopCoroutine(CloseBarrier());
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
            StopCoroutine(OpenBarrier());
            StartCoroutine(CloseBarrier());
        }
    }

    private IEnumerator CloseBarrier()
    {
        yield return null;
    }
}
