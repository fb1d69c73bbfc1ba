using UnityEngine;

/// <summary>
/// A menu panel that MainMenu.SetPanel shows by its name.
/// </summary>
public class CustomPanel : MonoBehaviour {
	public enum PanelName { Panel_CustomRoute, Panel_Multiplayer_Rooms }

	public PanelName panel_name;
}
