/*
 * Turns touch drags on a wheel sprite into vehicle steering. OnPress sets or clears the held
 * state. While held, angle changes around the wheel centre add up in wheelAngle, limited to plus
 * or minus maximumAngle. When released, the wheel eases back to zero at wheelFreeSpeed degrees per
 * second. Each frame while main.go is set, it rotates the sprite and writes a steer value scaled
 * down by speed band.
 */
using UnityEngine;

public class UISteeringWheel : MonoBehaviour {
	public MainGameplay main;
	public UIWidget shweel_sprite;
	public float maximumAngle = 500f;
	public float wheelFreeSpeed = 200f;

	private int touchId = -1;
	private float wheelAngle;
	private bool wheelBeingHeld;
	private Vector2 wheelCenter;
	private float wheelTempAngle;

	void Start()
	{
		wheelBeingHeld = false;
		wheelCenter = UICamera.mainCamera.WorldToScreenPoint(shweel_sprite.transform.position);
		wheelAngle = 0f;
	}

	public float GetAngle() {
		return wheelAngle;
	}

	private void OnPress( bool isDown ) {
		if (isDown) {
			wheelBeingHeld = true;
			// Baseline angle, so the first held frame adds only the movement since the press.
			wheelTempAngle = Vector2.Angle (Vector2.up, UICamera.lastTouchPosition - wheelCenter);
		} else {
			wheelBeingHeld = false;
		}
	}

	void Update()
	{
		if (main.go) {
			if( wheelBeingHeld ) {
				Vector2 mousePosition = UICamera.lastTouchPosition;
				Debug.Log(mousePosition);
				// Vector2.Angle is unsigned (0 to 180), so the touch side decides the sign below.
				float angle = Vector2.Angle(Vector2.up, mousePosition - wheelCenter);
				// Within 20 pixels of the centre the angle jumps sharply, so it is not applied,
				// though the baseline still updates.
				if (Vector2.Distance(mousePosition, wheelCenter) > 20f) {
					if (mousePosition.x > wheelCenter.x ) {
						wheelAngle -= (angle - wheelTempAngle);
					}
					else {
						wheelAngle += (angle - wheelTempAngle);
					}
				}
				if(wheelAngle > maximumAngle) {
					wheelAngle = maximumAngle;
				}
				else if(wheelAngle < -maximumAngle) {
					wheelAngle = -maximumAngle;
				}
				wheelTempAngle = angle;
			}
			else {
				if(!Mathf.Approximately(0,wheelAngle))
				{
					float deltaAngle = wheelFreeSpeed*Time.deltaTime;
					// For example, at 200 degrees per second and a deltaTime of 0.02 the step is
					// 4, so an angle of 3 snaps to 0. That frame returns before updating the
					// sprite.
					if(Mathf.Abs(deltaAngle)>Mathf.Abs(wheelAngle))
					{
						wheelAngle = 0f;
						return;
					}
					else if(wheelAngle > 0)
					{
						wheelAngle -= deltaAngle;
					}
					else
					{
						wheelAngle += deltaAngle;
					}
				}
			}
			shweel_sprite.transform.localEulerAngles = new Vector3(0,0,wheelAngle);
			if (main.vehicle.vehicleController != null) {
				if (main.vehicle.vehicleController.vehicleSpeed >= 0f && main.vehicle.vehicleController.vehicleSpeed < 25f) { 
					// Steer is -wheelAngle/maximumAngle times a factor. For example, 250 of 500 at
					// speed 60 gives -0.5 × 0.8 = -0.4. A negative speed matches no branch.
					main.vehicle.vehicleController.steer = (-wheelAngle * 1 / (maximumAngle)) * 1f;
				} else if(main.vehicle.vehicleController.vehicleSpeed >= 25f && main.vehicle.vehicleController.vehicleSpeed < 50f) { 
					main.vehicle.vehicleController.steer = (-wheelAngle * 1 / (maximumAngle)) * 0.9f;
				} else if(main.vehicle.vehicleController.vehicleSpeed >= 50f && main.vehicle.vehicleController.vehicleSpeed < 80f) { 
					main.vehicle.vehicleController.steer = (-wheelAngle * 1 / (maximumAngle)) * 0.8f;
				} else if(main.vehicle.vehicleController.vehicleSpeed >= 80f) { 
					main.vehicle.vehicleController.steer = (-wheelAngle * 1 / (maximumAngle)) * 0.7f;
				}
			}
		}
	}
}
