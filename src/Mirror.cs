/*
 * Swaps the renderer's main texture to the interior texture when SwitchMirrors gets true, and to
 * the exterior texture otherwise.
 */
using UnityEngine;

public class Mirror : MonoBehaviour {
	public Texture exterior;
	public Texture interior;
	
	public void SwitchMirrors(bool on){
		if(on){
			GetComponent<Renderer>().material.mainTexture = interior;
		}else{
			GetComponent<Renderer>().material.mainTexture = exterior;
		}
	}
}
