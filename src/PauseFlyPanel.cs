/*
 * Shows and hides a UI panel by activating its animator's object and cross-fading to the slide-in
 * or slide-out state, and tracks visibility in is_active. After showing, focus moves to a
 * key-navigation object when a controller is connected.
 */
using UnityEngine;
using System.Collections;

public class PauseFlyPanel : MonoBehaviour {

	[HideInInspector]
	public bool is_active = false;
 	public bool start_active;
	public Animator anim;
	public string anim_show = "panel_slide_from_right";
	public string anim_hide = "panel_slide_to_left";

	public void Show(bool animated){
		if(animated){
			anim.gameObject.SetActive(true);
			anim.CrossFade(anim_show, 0.1f);
			is_active = true;
		}else{
			anim.gameObject.SetActive(true);
			is_active = true;
		}
		FindKeyNavigation();
	}

	public void Hide(bool animated){
		if(animated){
			anim.CrossFade(anim_hide, 0.1f);
			StartCoroutine(SlideOutAnimation());
		}else{
			anim.gameObject.SetActive(false);
			is_active = false;
		}
	}

	/// <summary>
	/// Waits until layer 0's current state is no longer the hide state, then deactivates the
	/// object; is_active stays true until then.
	/// </summary>
	IEnumerator SlideOutAnimation(){
		do{
			yield return null;
		}while(anim.GetCurrentAnimatorStateInfo(0).IsName(anim_hide));
		anim.gameObject.SetActive(false);
		is_active = false;
	}

	public void FindKeyNavigation(){
		if(MainGameplay.controller_connected){
			UICamera.hoveredObject = FindObjectOfType<UIKeyNavigation>().gameObject;
		}
	}
}
