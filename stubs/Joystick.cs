// Stand-in for the Standard Assets' cross-platform Joystick: the knob follows the pointer within its range
// around where it started, and goes back there on release.
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityStandardAssets.CrossPlatformInput
{
    public class Joystick : MonoBehaviour
    {
        public int MovementRange = 100;
        Vector3 startPos;

        public void Start() => startPos = transform.position;

        public void OnDrag(PointerEventData data)
        {
            Vector2 delta = Vector2.ClampMagnitude((Vector3)data.position - startPos, MovementRange);
            transform.position = startPos + (Vector3)delta;
        }

        public void OnPointerUp(PointerEventData data) => transform.position = startPos;
    }
}
