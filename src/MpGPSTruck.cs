using UnityEngine;

/// <summary>
/// The minimap icon of another player's vehicle.
/// </summary>
public class MpGPSTruck : MonoBehaviour {
}
