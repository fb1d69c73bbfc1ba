/// <summary>
/// When the pedal is released, its slider value is set back to 1.
/// </summary>
public class SliderPedal : UnityEngine.MonoBehaviour {
	public bool gas;
	public bool brake;
	public bool clutch;
	
	public UISlider slider;
	
	void OnPress(bool isDown){
		if(!isDown){
			slider.value = 1;
		}
	}
}
