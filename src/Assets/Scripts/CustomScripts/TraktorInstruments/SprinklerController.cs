/*
 * Lets a UI button switch the water-container instrument's animator "Active" bool on and off. Each
 * switch swaps the button sprite and locks the button for 10 s. After 8 s, the work trigger and
 * its child colliders are set to match the bool. Turning off stops the particle systems at once,
 * while turning on starts them after 10 s. Unplugging the trailer switches the sprinkler off if it
 * is on.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class SprinklerController : MonoBehaviour {

	private const string SPRINKLE_ANIM_STATE = "Active";

	public Sprite workState, driveState;

	private Button sprinklerButton;

	private TraktorInstrument sprinklerInstrument;

	private Animator sprinklerAnimator;

	private Collider triggerSprinkler;
	/// <summary>
	/// Colliders under the WorkTrigger object, without the trigger itself, switched together with
	/// it in SetTrigger.
	/// </summary>
	private List<Collider> colliders;
	// Use this for initialization
	void Start () {
		sprinklerButton = GetComponent<Button>();
		sprinklerInstrument = GameManager.instance.fieldsController.GetInstrumentOfType(TraktorInstrumentType.Water_Container);
		sprinklerAnimator = sprinklerInstrument.GetComponent<Animator>();
		triggerSprinkler = sprinklerInstrument.transform.Find("WorkTrigger").GetComponent<Collider>();
		// Passing true also collects colliders on inactive children, so they can be switched on
		// later; GetComponentsInChildren includes the trigger's own collider, hence the Remove
		// below.
		colliders = new List<Collider>(triggerSprinkler.GetComponentsInChildren<Collider>(true));
		colliders.Remove(triggerSprinkler);
		sprinklerButton.onClick.AddListener(SprinklerButtonHandler);
		GameManager.instance.fieldsController.TrailerUnpluged += TrailerUnplugedHandler;
	}

	/// <summary>
	/// Acts only when the bool is true, so an unplug can switch the sprinkler off but never on.
	/// </summary>
	private void TrailerUnplugedHandler()
	{
		if(sprinklerAnimator.GetBool(SPRINKLE_ANIM_STATE))
		{
			SprinklerButtonHandler();
		}
	}
	private void SprinklerButtonHandler() 
	{
		sprinklerAnimator.SetBool(SPRINKLE_ANIM_STATE, !sprinklerAnimator.GetBool(SPRINKLE_ANIM_STATE));

		// SetTrigger reads the bool 8 s later, not now, so the colliders take whatever state holds
		// at that moment.
		StartCoroutine(SetTrigger());
		// Read after the flip, so false here means the sprinkler was just switched off.
		if(!sprinklerAnimator.GetBool(SPRINKLE_ANIM_STATE))
		{
			sprinklerButton.image.overrideSprite = workState;
			ParticleSystem[] systems = null;
			// Prefers the particles under the current instrument and falls back to the scene
			// object found by name when there is none.
			if(GameManager.instance.fieldsController.currentInstrument != null)
			{
				systems =  GameManager.instance.fieldsController.currentInstrument.GetComponentsInChildren<ParticleSystem>();
			}
			else if(systems == null)
			{
				systems = GameObject.Find("UF1801_watering").GetComponentsInChildren<ParticleSystem>();
			}
			for(int i = 0; i < systems.Length; i++)
			{
				systems[i].Stop();
			}
		}
		else
		{
			sprinklerButton.image.overrideSprite = driveState;
			// EnableParticles checks the bool again when it runs, so a switch-off within those 10
			// s makes it stop the particles instead of playing them.
			Invoke("EnableParticles", 10);
		}
		// The button stays locked for 10 s, longer than the 8 s collider delay, so button presses
		// cannot stack toggles inside that window.
		sprinklerButton.interactable = false;
		Invoke("EnableButton", 10);
	}

	void EnableButton()
	{
		sprinklerButton.interactable = true;
	}

	private void EnableParticles()
	{
		if (!sprinklerAnimator.GetBool(SPRINKLE_ANIM_STATE))
		{
			sprinklerButton.image.overrideSprite = workState;
			ParticleSystem[] systems = sprinklerInstrument.GetComponentsInChildren<ParticleSystem>();
			for(int i = 0; i < systems.Length; i++)
			{
				systems[i].Stop();
			}
		}
		else
		{
			ParticleSystem[] systems = sprinklerInstrument.GetComponentsInChildren<ParticleSystem>();
			for(int i = 0; i < systems.Length; i++)
			{
				// Looping keeps the particles running until a later switch-off stops them.
				systems[i].loop = true;
				systems[i].Play();
			}
		}
	}

	private IEnumerator SetTrigger()
	{
		yield return new WaitForSeconds(8f);
		bool state = sprinklerAnimator.GetBool(SPRINKLE_ANIM_STATE);
		triggerSprinkler.enabled = state;
		colliders.ForEach(i => i.enabled = state);
	}
}
