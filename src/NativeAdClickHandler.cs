/*
 * Registers with the EventSystem through IPointerDownHandler to receive pointer presses on this
 * object.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DTT.MobileNativeAds;

public class NativeAdClickHandler : MonoBehaviour, IPointerDownHandler {

	public void OnPointerDown(PointerEventData eventData)
	{
	}
}
