/*
 * A trigger zone on an instrument that tells FieldsController when the tractor body is inside it
 * and shows or hides the instrument's highlight and sprite. Any attach hides every zone's
 * highlight, and any detach shows it again for zones whose instrument qualifies.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TrailerZoneChecker : MonoBehaviour
{
    private const string LAYER_NAME = "Player";
    private const string VEHICLE_NAME= "HeadTracktor";

    public GameObject trailerSprite;
    private SpriteRenderer _sr;
    private TraktorInstrument _instrument;
    private Field[] _fieldsRef;

    private GameObject _highlightObj;

    private void Start()
    {
        if (trailerSprite != null)
        {
            _sr = trailerSprite.GetComponent<SpriteRenderer>();
        }

        // Expects to be a direct child of a TraktorInstrument and to have a child named
        // HighlightTrailer.
        _instrument = transform.parent.GetComponent<TraktorInstrument>();
        _highlightObj = transform.Find("HighlightTrailer").gameObject;
        _fieldsRef = GameManager.instance.fieldsController.farmFields;
        GameManager.instance.fieldsController.TrailerPluged += FieldsController_TrailerPluged;
        GameManager.instance.fieldsController.TrailerUnpluged += FieldsController_TrailerUnpluged;

        // Applies the attached-then-detached sequence now and again two frames later, so the
        // highlight reflects state other scripts set in their first frames.
        StartCoroutine(FirstCheck());
        FieldsController_TrailerPluged();
        FieldsController_TrailerUnpluged();
    }

    private IEnumerator FirstCheck()
    {
        yield return null;
        yield return null;

        FieldsController_TrailerPluged();
        FieldsController_TrailerUnpluged();
    }

    private void FieldsController_TrailerUnpluged()
    {
        // && binds tighter than ||: in Story mode the highlight shows only for the current task's
        // trailer type when nothing is attached, and in Free mode it always shows.
        if (PlayerData.GameRegime == GameRegime.Story &&
            GameManager.instance.taskController.currentTask.trailerType == _instrument.type &&
            FieldsController.instance.currentInstrument == null ||
            PlayerData.GameRegime == GameRegime.Free)
        {
            _highlightObj.SetActive(true);
            if (_sr != null)
            {
                _sr.enabled = true;
            }
        }
    }

    private void FieldsController_TrailerPluged() {
        _highlightObj.SetActive(false);
        if (_sr != null)
        {
            _sr.enabled = false;
        }
    }



    /// <summary>
    /// Matches the tractor by GameObject name; staying sets the flag every physics step and leaving
    /// clears it.
    /// </summary>
    private void OnTriggerStay(Collider other) {
        if (other.gameObject.name == VEHICLE_NAME)  {
            GameManager.instance.fieldsController.TraktorNearTrailer = true;
        }
    }

    private void OnTriggerExit(Collider other) {
        if (other.gameObject.name == VEHICLE_NAME) {
            GameManager.instance.fieldsController.TraktorNearTrailer = false;
        }
    }
}
