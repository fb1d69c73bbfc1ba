/*
 * Shows a given string on the assigned TextMesh.
 */
using UnityEngine;

public class NamePlatePart : MonoBehaviour {
	public TextMesh textmesh;

	public void SetText(string txt){
		textmesh.text = txt;
	}
}
