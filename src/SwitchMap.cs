/*
 * Holds a map_id and an hw_wp integer array; it has no behaviour.
 */
using UnityEngine;

public class SwitchMap : MonoBehaviour {
	public int map_id;
    public int[] hw_wp;
}
