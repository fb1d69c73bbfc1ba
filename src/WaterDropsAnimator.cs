/*
 * Animates the windshield drops: WipeWater starts a sequence that switches to texture 1 after one
 * second and texture 2 after two. Init resets to texture 0 at 75% alpha.
 */
using UnityEngine;

public class WaterDropsAnimator : MonoBehaviour {
	public Texture2D[] water_textures;
	private float last_update_wiped = 0f;
	public MeshRenderer mesh_renderer;
	private int state = 0;

	void Awake() {
		// Gives this renderer its own material copy for the texture and colour changes.
		mesh_renderer.material = new Material(mesh_renderer.sharedMaterial);
	}

	public void Init () {
		
		mesh_renderer.material.mainTexture = water_textures[0];
		mesh_renderer.material.color = new Color(1f, 1f, 1f, 0.75f);
		state = 0;
	}

	public void WipeWater () {
		// Starts only from state 0. Once at state 2, further wipes are ignored until Init resets
		// it.
		if (state != 4 && state != 3 && state != 2) {
			last_update_wiped = Time.time;
			state = 4;
		}
	}

	void LateUpdate() {
		if (Time.time - last_update_wiped > 1f && state == 4) {
			mesh_renderer.material.mainTexture = water_textures[1];
			state = 3;
		}
		if (Time.time - last_update_wiped > 2f && state == 3) {
			mesh_renderer.material.mainTexture = water_textures[2];
			state = 2;
		}
	}
}
