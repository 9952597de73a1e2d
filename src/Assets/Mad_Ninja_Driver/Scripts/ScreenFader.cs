/*
 * Splash fader. The Image fades in, then after showLogoDelay seconds it fades out and loads
 * nextLevelName once it is nearly transparent.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenFader : MonoBehaviour {
	public float fadeSpeed = 1.5f;
	public float showLogoDelay = 5f;
	public string nextLevelName;
	
	Image image;
	Color32 colorClear = new Color32(255, 255, 255, 0);
	Color32 colorOpaque = new Color32(255, 255, 255, 255);
	bool up = true;
	
	void Awake() {
		image = GetComponent<Image> ();
		image.color = colorClear;		
		Invoke("ShowLogo", showLogoDelay);
	}
	
	void ShowLogo(){
		up = false;
	}

	void Update () {
		if(up){
			// The Lerp weight fadeSpeed * Time.time grows with time since startup and is clamped
			// at 1. With fadeSpeed 1.5 the colour jumps straight to its target from about 0.67
			// seconds on.
			image.color = Color32.Lerp(image.color, colorOpaque, fadeSpeed * Time.time);
		}else{
			image.color = Color32.Lerp(image.color, colorClear, fadeSpeed * Time.time);
			// The load repeats every frame until the scene changes; with an empty name the image
			// only fades.
			if(image.color.a <= 0.01f && nextLevelName != null && !nextLevelName.Equals(string.Empty)){
				Application.LoadLevel(nextLevelName);
			}
		}
	}
}
