/*
 * Pairs a popup text with an integer colour code.
 */
using UnityEngine;

public class PopupText : MonoBehaviour {
	public string text;
	public int color;
	
	public PopupText(string t, int c){
		text = t;
		color = c;
	}
}
