/*
 * Options panel that shows and edits settings kept by the static Level class. Start reads each
 * stored value once and shows the matching label or on/off object. Each Change method then reads
 * the current value from Level again, shows the next state and writes it back through the matching
 * setter. Apart from the current tab index, the panel keeps no copy of any setting, so Level
 * always holds the value that was last shown. Cycling options wrap around through explicit
 * branches, and tabs wrap through modulo arithmetic.
 */
using UnityEngine;

// code to control options panel
public class Options : MonoBehaviour {
	/// <summary>
	/// Of these four objects, only the one for the stored driving mode is active: 0 tilt, 1
	/// buttons, 2 wheel, 3 real. Start and ChangeSteering both keep to this.
	/// </summary>
	public GameObject steering_tilt;				// if this options button (left) is active, you can steer by tilting the mobile device
	public GameObject steering_buttons;				// steer using buttons
	public GameObject steering_wheel;				// steer using wheel steering
	public GameObject steering_real;				// steer using real steerig wheel device


	// localisation texts
	public UILabel metrics;							// km/h, mph
	public UILabel transmission;					// manual, auto
	public UILabel graphics;						// low, med, high, ultra
	public UILabel resolution;						// low, med, high

	// textures for choosing pedals, mirrors, shadows, antialiasing
	public GameObject btn_pedals_on;
	public GameObject btn_pedals_off;
	public GameObject btn_mirrors_on;
	public GameObject btn_mirrors_off;
	public GameObject btn_shadows_on;
	public GameObject btn_shadows_off;
	public GameObject btn_antialiasing_on;
	public GameObject btn_antialiasing_off;

	// sliders: sensitivity, volume
	public UISlider sensitivity_slider;
	public UISlider volume_slider;		// 0 - 1


	/// <summary>
	/// ChangeTab hides tabs[curr_tab] before it shows the next tab. So curr_tab must match the tab
	/// that is visible, and it starts at 0.
	/// </summary>
	public GameObject[] tabs;		// tabs (there are 3 tabs, all are children of the parent tab_wrapper
	private int curr_tab = 0;		// current selected tab


	// initiate options panel
	private void Start() 
	{
		// A stored mode outside 0 to 3 matches no branch here, so the four objects keep whatever
		// active state they have in the scene.
		if (Level.GetDrivingMode() == 0) {
			steering_tilt.SetActive(true);
			steering_buttons.SetActive(false);
			steering_wheel.SetActive(false);
			steering_real.SetActive(false);
		} else if (Level.GetDrivingMode() == 1) {
			steering_tilt.SetActive(false);
			steering_buttons.SetActive(true);
			steering_wheel.SetActive(false);
			steering_real.SetActive(false);
		} else if (Level.GetDrivingMode() == 2) {
			steering_tilt.SetActive(false);
			steering_buttons.SetActive(false);
			steering_wheel.SetActive(true);
			steering_real.SetActive(false);
		} else if (Level.GetDrivingMode() == 3) {
			steering_tilt.SetActive(false);
			steering_buttons.SetActive(false);
			steering_wheel.SetActive(false);
			steering_real.SetActive(true);
		}
		
		// speed metrics
		if (Level.GetSpeed() == 0) {
			metrics.text = "KMH";
		} else {
			metrics.text = "MPH";
		}
		
		// transmission
		if (Level.GetGear() == 0) {
			transmission.text = "AUTO";
		} else {
			transmission.text = "MANUAL";
		}

		// graphics quality
		if (Level.GetDeviceRange() == -1) {
			graphics.text = "VERY LOW";
		} else if (Level.GetDeviceRange() == 0) {
			graphics.text = "LOW";
		} else if (Level.GetDeviceRange() == 1) {
			graphics.text = "MEDIUM";
		} else if (Level.GetDeviceRange() == 2) {
			graphics.text = "HIGH";
		} else if (Level.GetDeviceRange() == 3) {
			graphics.text = "ULTRA";
		}

		// resolution
		if (Level.GetResolution() == 0) {
			resolution.text = "LOW";
		} else if (Level.GetResolution() == 1) {
			resolution.text = "MEDIUM";
		} else if (Level.GetResolution() == 2) {
			resolution.text = "HIGH";
		}

		// choose pedals
		if (Level.GetSliderPedals() == 0) {
			btn_pedals_on.SetActive(true);
			btn_pedals_off.SetActive(false);
		} else if (Level.GetSliderPedals() == 1) {
			btn_pedals_on.SetActive(false);
			btn_pedals_off.SetActive(true);
		}

		// choose mirrors
		if (Level.GetRenderMirrors() == 0) {
			btn_mirrors_on.SetActive(true);
			btn_mirrors_off.SetActive(false);
		} else if (Level.GetRenderMirrors() == 1) {
			btn_mirrors_on.SetActive(false);
			btn_mirrors_off.SetActive(true);
		}

		// choose shadows
		if (Level.GetShadowsHigh() == 0) {
			btn_shadows_on.SetActive(true);
			btn_shadows_off.SetActive(false);
		} else if (Level.GetShadowsHigh() == 1) {
			btn_shadows_on.SetActive(false);
			btn_shadows_off.SetActive(true);
		}
		
		// choose antialiasing
		if (Level.GetAntialiasing() == 0) {
			btn_antialiasing_on.SetActive(true);
			btn_antialiasing_off.SetActive(false);
		} else if (Level.GetAntialiasing() == 1) {
			btn_antialiasing_on.SetActive(false);
			btn_antialiasing_off.SetActive(true);
		}


		// The slider shows sensitivity shifted down by 0.5. For example, a stored 1.2 appears as
		// 0.7, and a stored 0.5 appears as 0.
		sensitivity_slider.value = Level.GetSensitivity() - 0.5f;	// initiate sliders - min vaue is 0.5 sensitivity
		volume_slider.value = Level.GetVolume();	// display current volume
	}

	// change the steering mode. (Right) = next option
	public void ChangeSteering(bool right) {
		// Going right steps through 0→1→2→3→0, and going left steps through 0→3→2→1→0. Each branch
		// first sets the visible object and then stores the new mode.
		if (right) { 
			if (Level.GetDrivingMode() == 0) {
				steering_tilt.SetActive(false);
				steering_buttons.SetActive(true);
				steering_wheel.SetActive(false);
				steering_real.SetActive(false);
				Level.SetDrivingMode(1);
			} else if (Level.GetDrivingMode() == 1) {
				steering_tilt.SetActive(false);
				steering_buttons.SetActive(false);
				steering_wheel.SetActive(true);
				steering_real.SetActive(false);
				Level.SetDrivingMode(2);
			} else if (Level.GetDrivingMode() == 2) {
				steering_tilt.SetActive(false);
				steering_buttons.SetActive(false);
				steering_wheel.SetActive(false);
				steering_real.SetActive(true);
				Level.SetDrivingMode(3);
			} else if (Level.GetDrivingMode() == 3) {
				steering_tilt.SetActive(true);
				steering_buttons.SetActive(false);
				steering_wheel.SetActive(false);
				steering_real.SetActive(false);
				Level.SetDrivingMode(0);
			}
		} else { 
			if (Level.GetDrivingMode() == 0) {
				steering_tilt.SetActive(false);
				steering_buttons.SetActive(false);
				steering_wheel.SetActive(false);
				steering_real.SetActive(true);
				Level.SetDrivingMode(3);
			} else if (Level.GetDrivingMode() == 1) {
				steering_tilt.SetActive(true);
				steering_buttons.SetActive(false);
				steering_wheel.SetActive(false);
				steering_real.SetActive(false);
				Level.SetDrivingMode(0);
			} else if (Level.GetDrivingMode() == 2) {
				steering_tilt.SetActive(false);
				steering_buttons.SetActive(true);
				steering_wheel.SetActive(false);
				steering_real.SetActive(false);
				Level.SetDrivingMode(1);
			} else if (Level.GetDrivingMode() == 3) {
				steering_tilt.SetActive(false);
				steering_buttons.SetActive(false);
				steering_wheel.SetActive(true);
				steering_real.SetActive(false);
				Level.SetDrivingMode(2);
			}
		}
	}

	// change manual and default speed metrics. notice: manual setting overrides the default setting
	public void ChangeMetrics(bool right) {
		// The right argument is not used. Either direction switches between 0 (KMH) and 1 (MPH).
		if (Level.GetSpeed() == 0) {
			metrics.text = "MPH";
			Level.SetSpeed(1);
		} else {
			metrics.text = "KMH";
			Level.SetSpeed(0);
		}
		
		Level.SetMetricsManual(1);		// ! so this will give permanent metric setting and ignore device type setting ! 
		
	}

	// change from manual to automatic transmission
	public void ChangeGear(bool right) {
		// The right argument is not used. This switches between 0 (AUTO) and 1 (MANUAL).
		if (Level.GetGear() == 0) {
			transmission.text = "MANUAL";
			Level.SetGear(1);
		} else {
			transmission.text = "AUTO";
			Level.SetGear(0);
		}
	}

	// change graphics quality. notice: manual setting overrides the default setting
	public void ChangeGraphics(bool right) {
		// Going right steps through -1→0→1→2→3→-1, and going left steps the other way. The labels
		// come from Localization.Get, except ULTRA, which is set as literal text.
		if (right) {
			if (Level.GetDeviceRange() == -1) {
				graphics.text = Localization.Get("Low");
				Level.SetDeviceRange(0);
			} else if (Level.GetDeviceRange() == 0) {
				graphics.text = Localization.Get("Medium");
				Level.SetDeviceRange(1);
			} else if (Level.GetDeviceRange() == 1) {
				graphics.text = Localization.Get("High");
				Level.SetDeviceRange(2);
			} else if (Level.GetDeviceRange() == 2) {
				graphics.text = "ULTRA";
				Level.SetDeviceRange(3);
			} else if (Level.GetDeviceRange() == 3) {
				graphics.text = Localization.Get("VeryLow");
				Level.SetDeviceRange(-1);
			}
		} else {
			if (Level.GetDeviceRange() == -1) {
				graphics.text = "ULTRA";
				Level.SetDeviceRange(3);
			} else if (Level.GetDeviceRange() == 0) {
				graphics.text = Localization.Get("VeryLow");
				Level.SetDeviceRange(-1);
			} else if (Level.GetDeviceRange() == 1) {
				graphics.text = Localization.Get("Low");
				Level.SetDeviceRange(0);
			} else if (Level.GetDeviceRange() == 2) {
				graphics.text = Localization.Get("Medium");
				Level.SetDeviceRange(1);
			} else if (Level.GetDeviceRange() == 3) {
				graphics.text = Localization.Get("High");
				Level.SetDeviceRange(2);
			}
		}

		Level.SetDeviceRangeManual(1);			// give air final decission for graphics quality
	}

	// change resolution
	public void ChangeResolution(bool right) {
		// Going right steps through 0→1→2→0, and going left steps through 0→2→1→0. A stored value
		// outside 0 to 2 matches no branch and is left unchanged.
		if (right) {
			if (Level.GetResolution() == 0 ) {
				resolution.text = Localization.Get("Medium");
				Level.SetResolution(1);
			} else if (Level.GetResolution() == 1) {
				resolution.text = Localization.Get("High");
				Level.SetResolution(2);
			} else if (Level.GetResolution() == 2) {
				resolution.text = Localization.Get("Low");
				Level.SetResolution(0);
			}
		} else {
			if (Level.GetResolution() == 0 ) {
				resolution.text = Localization.Get("High");
				Level.SetResolution(2);
			} else if (Level.GetResolution() == 1) {
				resolution.text = Localization.Get("Low");
				Level.SetResolution(0);
			} else if (Level.GetResolution() == 2) {
				resolution.text = Localization.Get("Medium");
				Level.SetResolution(1);
			}
		}
	}

	// change pedals
	public void ChangePedals() {
		// This switches between 0 and 1, and the other three toggles below work the same way. The
		// if/else-if form means that a stored value other than 0 or 1 makes the method do nothing.
		if (Level.GetSliderPedals() == 0) {
			btn_pedals_on.SetActive(false);
			btn_pedals_off.SetActive(true);
			Level.SetSliderPedals(1);
		} else if (Level.GetSliderPedals() == 1) {
			btn_pedals_on.SetActive(true);
			btn_pedals_off.SetActive(false);
			Level.SetSliderPedals(0);
		}
	}

	// change mirrors
	public void ChangeMirrors() {
		if (Level.GetRenderMirrors() == 0) {
			btn_mirrors_on.SetActive(false);
			btn_mirrors_off.SetActive(true);
			Level.SetRenderMirrors(1);
		} else if (Level.GetRenderMirrors() == 1) {
			btn_mirrors_on.SetActive(true);
			btn_mirrors_off.SetActive(false);
			Level.SetRenderMirrors(0);
		}
	}

	// change shadows
	public void ChangeShadows() {
		if (Level.GetShadowsHigh() == 0) {
			btn_shadows_on.SetActive(false);
			btn_shadows_off.SetActive(true);
			Level.SetShadowsHigh(1);
		} else if (Level.GetShadowsHigh() == 1) {
			btn_shadows_on.SetActive(true);
			btn_shadows_off.SetActive(false);
			Level.SetShadowsHigh(0);
		}
	}

	// change antialiasing
	public void ChangeAntialiasing() {
		if (Level.GetAntialiasing() == 0) {
			btn_antialiasing_on.SetActive(false);
			btn_antialiasing_off.SetActive(true);
			Level.SetAntialiasing(1);
		} else if (Level.GetAntialiasing() == 1) {
			btn_antialiasing_on.SetActive(true);
			btn_antialiasing_off.SetActive(false);
			Level.SetAntialiasing(0);
		}
	}

	// change device volume. value between 0 and 1. 0 = mute
	public void ChangeVolume() {
		// The slider value is stored and also applied at once to AudioListener.volume, which is
		// Unity's global output volume. A value of 0 mutes all audio.
		Level.SetVolume(volume_slider.value);
		AudioListener.volume = volume_slider.value;
	}

	// cycle tabs in the options panel
	public void ChangeTab(bool right) {
		// Going right uses plain % because curr_tab + 1 is never negative. For example, with 3
		// tabs, 2 becomes (2+1)%3 = 0.
		if (right) {
			tabs[curr_tab].SetActive(false);
			curr_tab = (curr_tab + 1) % tabs.Length;
			tabs[curr_tab].SetActive(true);
		} else {
			tabs[curr_tab].SetActive(false);
			// Going left needs mod because in C# the sign of % follows the dividend. So (0-1)%3
			// would give -1, an invalid index, while mod(-1, 3) gives 2.
			curr_tab =  mod(curr_tab - 1, tabs.Length);
			tabs[curr_tab].SetActive(true);
		}
	}

	// extensive modulo operator for negative numbers
	private int mod(int x, int m) {
		// Adding m turns a negative remainder into a positive one. For x=-1 and m=3: -1%3 = -1,
		// then -1+3 = 2, then 2%3 = 2. For x=4: 4%3 = 1, then 1+3 = 4, then 4%3 = 1. The method
		// needs m > 0. An empty tabs array already throws at tabs[curr_tab] before this method is
		// reached.
		return (x%m + m) % m;
	}
}
