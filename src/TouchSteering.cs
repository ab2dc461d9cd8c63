using UnityEngine;
using UnityEngine.EventSystems;
using System;
[Serializable]
public class TouchSteering : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
	 /// <summary>
	 /// The horizontal drag, in pixels, that turns the wheel to full lock.
	 /// </summary>
	 public float fullLockDrag;
	 public float normalizedTurn;
	 float downX;

	 public void OnPointerDown(PointerEventData data)
	 {
		downX = data.position.x;
	 }
	 public void OnDrag(PointerEventData data)
	 {
		normalizedTurn = Mathf.Clamp((data.position.x - downX) / fullLockDrag, -1, 1);
	 }
	 public void OnPointerUp(PointerEventData data)
	 {
		normalizedTurn = 0;
	 }
}
