using UnityEngine;
using System.Xml.Serialization;
using System.Collections;
using System;
using System.Collections.Generic;

public class FutureAd : MonoBehaviour {

	public Texture2D textura;

	[HideInInspector]
	public string variabila;

	public string link_app;

	public void Awake(){
		WWW www = new WWW("http://www.promo.example/adandroid.txt");
		StartCoroutine(WaitForLink(www));
	}
	
	private IEnumerator WaitForLink(WWW www)
	{
		// Wait for download to complete
		yield return www;
		
		// The downloaded text is split on commas: the first field goes to variabila, the second, where
		// there is one, to link_app, and any further fields are ignored.
		if(www.error == null && www.text != string.Empty)
		{
			string[] adString = www.text.Split(',');
			variabila = adString[0];
			link_app = adString.Length > 1 ? adString[1] : link_app;

			// The image is requested only after the text arrives, so a failed text download leaves
			// textura unchanged.
			WWW www2 = new WWW("http://www.promo.example/adandroid.png");
			StartCoroutine(WaitForTexture(www2));
		}

	}

	private IEnumerator WaitForTexture(WWW www){
		yield return www;

		if(www.error == null){
			textura = www.texture;
		}
	}
}
