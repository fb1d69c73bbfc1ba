// Stand-in for Unity's animation, audio and rendering components. Nothing is drawn or heard: each
// keeps what was asked of it, and a clip plays for `length` seconds so that isPlaying ends.
using System.Collections.Generic;

namespace UnityEngine {

	public class Animation : Behaviour {
		public float length = 1f;
		public List<string> played = new List<string>();
		float until = float.MinValue;
		public bool isPlaying { get { return Time.time < until; } }
		public bool Play(string name) {
			played.Add(name);
			until = Time.time + length;
			return true;
		}
		public void CrossFade(string name, float fadeLength = 0.3f) { Play(name); }
	}

	/// <summary>`state` is the last state asked for; it is the current one for `length` seconds.</summary>
	public class Animator : Behaviour {
		public float speed = 1f;
		public float length = 1f;
		public string state = "";
		float until = float.MinValue;
		public void Play(string name) {
			state = name;
			until = Time.time + length;
		}
		public void CrossFade(string name, float transitionDuration) { Play(name); }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return new AnimatorStateInfo(Time.time < until ? state : ""); }
	}

	public struct AnimatorStateInfo {
		readonly string name;
		public AnimatorStateInfo(string name) { this.name = name; }
		public bool IsName(string n) { return name == n; }
	}

	public class AudioSource : Behaviour {
		public float volume = 1f;
		public float spatialBlend;
		public float minDistance = 1f;
		public float length = 1f;
		public int plays;
		float until = float.MinValue;
		public bool isPlaying { get { return Time.time < until; } }
		public void Play() {
			plays++;
			until = Time.time + length;
		}
		public void Stop() { until = float.MinValue; }
	}

	public class AudioListener : Behaviour {
		public static float volume = 1f;
	}

	public class Texture : Object { }

	public class Texture2D : Texture {
		public byte[] data;
	}

	public class Material : Object {
		public Color color = Color.white;
		public Texture mainTexture;
		public Material() { }
		public Material(Material source) {
			name = source.name;
			color = source.color;
			mainTexture = source.mainTexture;
		}
	}

	public class Renderer : Component {
		public bool enabled = true;
		public Material[] materials = { new Material() };
		public Material material {
			get { return materials[0]; }
			set { materials[0] = value; }
		}
		public Material sharedMaterial { get { return materials[0]; } }
	}

	public class MeshRenderer : Renderer { }

	public class TextMesh : Component {
		public string text;
	}

	public class Projector : Behaviour {
		public float farClipPlane = 100f;
	}

	public class ParticleSystem : Component { }

	/// <summary>A world unit is a screen pixel, both ways.</summary>
	public class Camera : Behaviour {
		public static Camera current;
		public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
		public Vector3 WorldToScreenPoint(Vector3 position) { return position; }
	}
}
