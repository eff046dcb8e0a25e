/*
 * Hides the slider's Fill Area child whenever the value drops below 0.02 and shows it otherwise.
 * The listener is added on enable and removed on disable through the stored delegate.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Events;

//делает якобы закругленный край слайдера
public class SliderKostil : MonoBehaviour
{
	UnityAction<float> hideEdge;

	void OnEnable ()
	{
		var fillArea = transform.FindChild("Fill Area");
		var slider = GetComponent<Slider>();

		hideEdge = (val) =>
		{
			if (val < 0.02)
			{
				fillArea.gameObject.SetActive(false);
			}
			else
			{
				fillArea.gameObject.SetActive(true);
			}
		};
		slider.onValueChanged.AddListener(hideEdge);
	}

	void OnDisable()
	{
		var slider = GetComponent<Slider>();
		slider.onValueChanged.RemoveListener(hideEdge);
	}
}
