/*
 * Shows an on-screen joystick where a drag begins and hides it on release, passing drag and
 * release events to a child Joystick from the cross-platform input standard assets. Start caches
 * that Joystick, its Image and the Image of the child named Back, then hides both images. The drag
 * callbacks depend on these cached references.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityStandardAssets.CrossPlatformInput;

public class JoystickDraw : MonoBehaviour, IBeginDragHandler, IDragHandler, IPointerUpHandler
{
	private Joystick _joystick;
	private Transform _joystickTransform;
	private Image _joystickImage;
	private Image _backImage;

	public void OnBeginDrag(PointerEventData eventData)
	{
		// A drag shows and starts the stick only while the player's object is active. OnDrag and
		// OnPointerUp still forward their events in every case.
		if (GameManager.instance.playerPerson.gameObject.activeSelf)
		{
			_joystickTransform.position = eventData.position;
			// Runs the Joystick's Start again after the move, so it records the touch point as its
			// start position.
			_joystick.Start();
			_joystickImage.enabled = true;
			_backImage.enabled = true;
		}
	}

	public void OnDrag(PointerEventData eventData)
	{
		_joystick.OnDrag(eventData);
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		_joystick.OnPointerUp(eventData);
		_joystickImage.enabled = false;
		_backImage.enabled = false;
	}

	void Start()
	{
		_joystick = GetComponentInChildren<Joystick>();
		_joystickTransform = _joystick.transform;
		_joystickImage = _joystickTransform.GetComponent<Image>();
		_backImage = transform.Find("Back").GetComponent<Image>();
		_joystickImage.enabled = false;
		_backImage.enabled = false;
	}
}
