/*
 * An attachable tractor tool that records its joint anchor at start and, when enabled as a
 * jointless child of the player, reports its type to FieldsController as the current instrument.
 */
using System.Collections;
using UnityEngine;

public class TraktorInstrument : MonoBehaviour
{
    public TraktorInstrumentType type;
    public Products currentCargo;
    [HideInInspector] public Vector3 jointConnectedAnchorSettings;

    private void Start()
    {
        var currentInstrumentJoint = GetComponent<ConfigurableJoint>();
        if (currentInstrumentJoint)
        {
            // Saved so FieldsController can restore this anchor each time the tool is attached.
            jointConnectedAnchorSettings = currentInstrumentJoint.connectedAnchor;
        }
    }

    private void OnEnable()
    {
        StartCoroutine(ChangeInstrument());
    }

    

    void BlockInstrument()
    {
        if (GetComponent<Rigidbody>().isKinematic == false) StartCoroutine(BlockInstrumentCr());
    }

    private IEnumerator BlockInstrumentCr()
    {
        GetComponent<Rigidbody>().isKinematic = true;
        yield return new WaitForSeconds(1);
        if (GameManager.instance.fieldsController.currentInstrument != null && GameManager.instance.fieldsController.currentInstrument.type == type)
            GetComponent<Rigidbody>().isKinematic = false;
    }

    private IEnumerator ChangeInstrument()
    {
        // Checked one frame after enabling; only a tool without a joint that is parented under the
        // player is selected.
        yield return null;
        if (GetComponent<ConfigurableJoint>() == null &&
            transform.IsChildOf(GameManager.instance.playerTransform))
        {
            GameManager.instance.fieldsController.ChangeInstrument(type);
        }
    }
}
