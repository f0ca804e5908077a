/*
 * Calls ConfigManagerV2.OnChangedSEVolume when the pointer is released on a slider set to the SE
 * type.
 */
using UnityEngine;
using UnityEngine.EventSystems;



public class SliderEventHandler : MonoBehaviour, IPointerUpHandler {
	public enum SliderTypes
	{
		SE = 0,
		BGM
	};

	public SliderTypes slidertype;

	public void OnPointerUp(PointerEventData eventData) {
		switch( slidertype )
		{
		case SliderTypes.SE:
			ConfigManagerV2.OnChangedSEVolume();
			break;
		}
	}
}
