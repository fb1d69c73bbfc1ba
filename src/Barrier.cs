/*
 * Plays the barrier's open and close animations, using gate clips when is_gate is set and fast
 * clips otherwise. Only gates play the sound, and only if it is not already playing.
 */
using UnityEngine;

public class Barrier : MonoBehaviour {

	public Animation anim;
	private bool trailer_inside;
	public bool is_gate = true;
	public AudioSource sound;

	public void Open(){
		if(is_gate){
			anim.Play("sliding_gate");
		}else{
			anim.Play("open fast");
		}
		if(is_gate && !sound.isPlaying){
			sound.Play();
		}
	}

	public void HoldTrailer(){
		trailer_inside = true;
	}

	public void Close(){
		// HoldTrailer makes Close skip its animation until CloseTrailer clears the flag.
		if(!trailer_inside){
			if(is_gate){
				anim.Play("sliding_gate_close");
			}else{
				anim.Play("close fast");
			}
		}
		if(is_gate && !sound.isPlaying){
			sound.Play();
		}
	}

	public void CloseTrailer(){
		trailer_inside = false;
		if(is_gate){
			anim.Play("closing");
		}else{
			anim.Play("close fast");
		}
		if(is_gate && !sound.isPlaying){
			sound.Play();
		}
	}
}
