using UnityEngine.UI;
using UnityEngine;

//делает якобы закругленный край слайдера
public class SliderKostil : MonoBehaviour
{
	void Start ()
	{
		var fillArea = transform.FindChild("Fill Area");
		var slider = GetComponent<Slider>();

		slider.onValueChanged.AddListener((val) =>
		{
			if (val < 0.02)
			{
				fillArea.gameObject.SetActive(false);
			}
			else
			{
				fillArea.gameObject.SetActive(true);
			}
		});
	}

	void OnDisable()
	{
		var slider = GetComponent<Slider>();
		slider.onValueChanged.RemoveAllListeners();
	}
}
