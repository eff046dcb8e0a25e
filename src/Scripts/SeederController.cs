/*
 * A UI button toggles the Active bool on the Feeder_Container instrument's animator and swaps the
 * button sprite. After 1.5 seconds it enables or disables the instrument's WorkTrigger collider to
 * match. Unplugging a trailer switches an active instrument off through the same handler.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class SeederController : MonoBehaviour 
{
    private const string SEEDER_ANIM_STATE = "Active";

    public Sprite workState;
    public Sprite driveState;


    private Button seedButton;

    private TraktorInstrument seedInstrument;
    private Animator seedAnimator;
    private Collider seedTrigger;
    private void Start()
    {
        seedInstrument = GameManager.instance.fieldsController.GetInstrumentOfType(TraktorInstrumentType.Feeder_Container);
        seedAnimator = seedInstrument.gameObject.GetComponent<Animator>();
        seedTrigger = seedInstrument.transform.Find("WorkTrigger").GetComponent<Collider>();
        seedButton = GetComponent<Button>();
        seedButton.onClick.AddListener(SeederButtonHandler);
        GameManager.instance.fieldsController.TrailerUnpluged += TrailerUnplugedHandler;
    }

    private void TrailerUnplugedHandler()
    {
        // The handler only toggles when the instrument is active, so unplugging never switches it
        // on.
        if (seedAnimator.GetBool(SEEDER_ANIM_STATE))
        {
            SeederButtonHandler();
        }   
    }

    private void SeederButtonHandler()
    {
        seedAnimator.SetBool(SEEDER_ANIM_STATE, !seedAnimator.GetBool(SEEDER_ANIM_STATE));
        StartCoroutine(SetTrigger());

        // An inactive instrument shows workState on the button, and an active one shows
        // driveState.
        if (!seedAnimator.GetBool(SEEDER_ANIM_STATE))
        {
            seedButton.image.overrideSprite = workState;
        }
        else
        {
            seedButton.image.overrideSprite = driveState;
        }
    }

    private IEnumerator SetTrigger()
    {
        // The collider follows the animator flag as read after the delay, so rapid presses settle
        // on the final state.
        yield return new WaitForSeconds(1.5f);
        seedTrigger.enabled = seedAnimator.GetBool(SEEDER_ANIM_STATE);
    }
}
