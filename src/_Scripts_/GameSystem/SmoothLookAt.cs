/*
 * Turns this object toward target in LateUpdate. Smooth mode slerps toward the look rotation;
 * otherwise it snaps so that its back faces the target. Snap mode also eases alpha toward 0 inside
 * minDistance and toward 1 beyond it.
 */
using UnityEngine;

[AddComponentMenu("Camera-Control/Smooth Look At CS")]
public class SmoothLookAt : MonoBehaviour
{

	public Transform target;
	Color color;
	Transform _myTransform;
	public float damping = 6.0f;
	public bool smooth = true;
	public float minDistance = 10.0f;
	public string property = string.Empty;

	float alpha = 1.0f;

	void Awake()
	{
		_myTransform = transform;
	}

	void LateUpdate()
	{
		if (target)
		{
			if (smooth)
			{
				// Look at and dampen the rotation
				Quaternion rotation = Quaternion.LookRotation(target.position - _myTransform.position);
				// The slerp factor is deltaTime times damping. For example, 6 at 60 fps covers a
				// tenth of the remaining angle each frame.
				_myTransform.rotation = Quaternion.Slerp(_myTransform.rotation, rotation, Time.deltaTime * damping);
			}
			else
			{
				// Just lookat
				_myTransform.rotation = Quaternion.FromToRotation(-Vector3.forward, (target.position - _myTransform.position).normalized);

				float distance = Vector3.Distance(target.position, _myTransform.position);
				if (distance < minDistance)
				{
					// Each frame moves alpha a deltaTime*2 fraction of the way to its goal.
					alpha = Mathf.Lerp(alpha, 0.0f, Time.deltaTime * 2.0f);
				}
				else
				{
					alpha = Mathf.Lerp(alpha, 1.0f, Time.deltaTime * 2.0f);
				}
			}
		}
	}
}
