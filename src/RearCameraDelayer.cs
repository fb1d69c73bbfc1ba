using UnityEngine;
using System.Collections;

public class RearCameraDelayer : MonoBehaviour {
	Camera camera;
	[HideInInspector]
	public bool render_camera = false;
	
	public void DelayRendering(float delay){
		if(render_camera == false){
			camera = GetComponent<Camera>();
			render_camera = true;
			StartCoroutine(FlashCamera(delay));
		}
	}
	
	public void RenderOnce(){
		camera = GetComponent<Camera>();
		StartCoroutine(FlashOnce());
	}
	
	/// <summary>
	/// Renders one frame, then stays off for delay seconds; clearing render_camera ends the loop
	/// after the current wait.
	/// </summary>
	IEnumerator FlashCamera(float delay){
		while(render_camera){
			camera.enabled = true;
			yield return null;
			camera.enabled = false;
			yield return new WaitForSeconds(delay);
		}
	}
	
	/// <summary>
	/// Same single-frame render, done only once.
	/// </summary>
	IEnumerator FlashOnce(){
		camera.enabled = true;
		yield return null;
		camera.enabled = false;
	}
}
