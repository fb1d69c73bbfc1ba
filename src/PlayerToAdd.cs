/*
 * Carries a pending player's participant id, truck id, name and selected vehicle part ids as plain
 * auto-properties, with no behaviour of its own.
 */
using UnityEngine;

public class PlayerToAdd : MonoBehaviour {
	public string participant_id { get; set; }
	public int truck_id { get; set; }
	public string username { get; set; }

	public int antenna_id  { get; set; }
	public int beacon_id  { get; set; }
	public int bullbar_id  { get; set; }
	public int exhaust_id  { get; set; }
	public int grillleds_id  { get; set; }
	public int toprollbar_id  { get; set; }
	public int framecover_id  { get; set; }
	public int wheelsf_id  { get; set; }
	public int wheelsr_id  { get; set; }
	public int paint_id  { get; set; }
	/// <summary>
	/// Unlike the other part ids, this one is a string.
	/// </summary>
	public string nameplate_id  { get; set; }
}
