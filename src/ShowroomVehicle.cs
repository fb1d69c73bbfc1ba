/*
 * Holds a showroom vehicle's id and displayed stats, and writes text to its number plate.
 */
using UnityEngine;

public class ShowroomVehicle : MonoBehaviour {
	public MainGameplay main;
	public int veh_id;
	public int hp = 500;
    public int torque = 2500;
    public int weight = 5000;
    public int seats = 50;
	public TextMesh numberplate_text;

	public void ChangeNumberPlateText(string txt){
		numberplate_text.text = txt;
	}
}
