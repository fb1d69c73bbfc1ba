/*
 * Switches a vehicle light on or off. Interior lights only change the material colour. Other
 * lights use the on or off material, set in two slots when doubleMat is set, or as the single
 * material unless halo is set, and then show or hide any flare objects.
 */
using UnityEngine;

public class VehicleLight : MonoBehaviour {
	public Material matOn;
	public Material matOff;
	public bool doubleMat;
	
	public bool has_flares;
	public bool halo;
	public GameObject[] flares;
	public bool interior_light;
	public Color interior_color_normal = new Color(0.1f, 0.1f, 0.1f);
	public Color interior_color_on = new Color(0.1f, 0.1f, 0.1f);

	public void TurnLight(bool on){
		if(interior_light){
			if(on){
				GetComponent<Renderer>().material.color = interior_color_on;
			}else{
				GetComponent<Renderer>().material.color = interior_color_normal;
			}
		}else{
			if(doubleMat){
				MeshRenderer mesh_renderer = GetComponent<MeshRenderer>();
							
				// Exactly two slots, both filled with the same material, replacing the renderer's
				// whole material array.
				Material[] mats = new Material[2];
				if(on){
					for(int i = 0; i < mats.Length; i++){
						mats[i] = matOn;
					}
				}
				else{
					for(int i = 0; i < mats.Length; i++){
						mats[i] = matOff;
					}
				}
				mesh_renderer.materials = mats;
				
			}else{
				if(!halo){
					if(on){
						GetComponent<MeshRenderer>().material = matOn;
					}else{
						GetComponent<MeshRenderer>().material = matOff;
					}
			}
			}

			if(has_flares){
				for(int i = 0; i < flares.Length; i++){
					if(on){
						flares[i].SetActive(true);
					}else{
						flares[i].SetActive(false);
					}
				}
			}
		}
	}
}
