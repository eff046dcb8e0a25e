/*
 * Unloads the car's cargo into a CargoContainer while this instrument stays inside a
 * Container-tagged trigger, one unit per step, and plays particles while
 * currentPlayerCarInfo.Capacity is above zero.
 */
using System.Collections;
using UnityEngine;

public class ContainerFillerInstrument : MonoBehaviour
{
    public const string CONTAINER_TAG = "Container";

    public ParticleSystem particles;

    /// <summary>
    /// Set for 0.3 seconds after each transfer, which limits unloading to about three units per
    /// second however often OnTriggerStay runs.
    /// </summary>
    bool locker;
    CargoContainer container;

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag(CONTAINER_TAG))
        {
            container = other.gameObject.GetComponent<CargoContainer>();    
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (other.CompareTag(CONTAINER_TAG) && GameManager.instance.currentPlayerCarInfo.Capacity > 0)
        {
            if (!particles.isPlaying)
            {
                particles.Play(); 
            }

            if (!locker)
            {
                locker = true;
                // Passes -1 to Telega and adds one to the container, whose setter applies the
                // MaxCapacity limit and moves the level marker.
                GameManager.instance.fieldsController.Telega(Products.None, -1);
                container.ContainerCapacity ++;
                StartCoroutine(UnlockCoroutine());

                if (GameManager.instance.taskController)
                {
                    GameManager.instance.taskController.LoadedInContainer++;
                }
            }

        }
        else if (other.CompareTag(CONTAINER_TAG))
        {
            particles.Stop();
        }
    }

    IEnumerator UnlockCoroutine()
    {
        yield return new WaitForSeconds(0.3f);
        locker = false;
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag(CONTAINER_TAG))
        {
            particles.Stop();
            container = null;
        }
    }
}
