/*
 * When a drag starts, clears the pressed object of the current UICamera touch.
 */
using UnityEngine;

public class ScrollResetTouch : MonoBehaviour {
	
	void OnDragStart(){
		UICamera.currentTouch.pressed = null;
	}
}
