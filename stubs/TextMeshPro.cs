// Stand-in for TextMeshPro: a text component that keeps its text.
namespace TMPro {
	public class TextMeshPro : UnityEngine.MonoBehaviour {
		public string text = "";
	}
}
