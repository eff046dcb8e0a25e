/*
 * Knocks down a Tree-tagged object when it enters this trigger. Its siblings are reparented under
 * it so they fall together, and it gets a Rigidbody of mass 2000. The winch close button is
 * clicked and the tree-break sound plays. Five seconds later the body and the tree's collider are
 * destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[RequireComponent(typeof(Collider))]
public class ObjectBreaker : MonoBehaviour
{
    private const string COLLIDERTAG = "Tree";
    public Button winchButtonClose;

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == COLLIDERTAG)
        {
            var rb = other.gameObject.GetComponent<Rigidbody>();
            // A tree that already has a Rigidbody is skipped, so each tree is broken only once
            // while it falls.
            if (rb != null)
            {
                return;
            }
            other.gameObject.GetComponent<Collider>().enabled = true;
            var siblingIndex = other.gameObject.transform.GetSiblingIndex();
            // Runs backwards because moving child i out of the parent shifts only the later
            // indices, which have already been visited.
            for (var i = other.gameObject.transform.parent.GetChildCount() - 1; i >= 0; i--)
            {
                if (siblingIndex != i)
                {
                    var child = other.gameObject.transform.parent.GetChild(i);
                    child.SetParent(other.gameObject.transform);
                }
            }

            rb = other.gameObject.AddComponent<Rigidbody>();
            rb.mass = 2000;
            winchButtonClose.onClick.Invoke();
            GameManager.instance.treeBreak.Play();

            // The tree keeps its body for five seconds; after that the body and its collider are
            // removed and it stays where it stopped.
            StartCoroutine(Destroy(rb, other.gameObject.GetComponent<Collider>()));
        }
    }

    IEnumerator Destroy(Rigidbody rb, Collider col)
    {
        yield return new WaitForSeconds(5.0f);
        Destroy(rb);
        Destroy(col);
    }

    void OnTriggerExit(Collider other)
    {
    }
}
