/*
 * Shows the saved control type, 0 to 2, on the toggles. When the player picks one, it saves it and
 * half a second later sends it to the MAIN object.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleControls : MonoBehaviour {

	public GameObject toggleGSensor;
	public GameObject toggleArrows;
	public GameObject toggleWheel;
	int controlType;
	bool isInit;
	
	void Awake () {
		controlType = PlayerPrefs.GetInt("ControlType", 0);
		
		// Stored values outside 0–2 fall back to 0.
		if(controlType > 2 || controlType < 0){
			controlType = 0;
		}
		
		switch(controlType){
			case 0:
				toggleGSensor.GetComponent<Toggle>().isOn = true;
				break;
			case 1:
				toggleArrows.GetComponent<Toggle>().isOn = true;
				break;	
			case 2:
				toggleWheel.GetComponent<Toggle>().isOn = true;
				break;
		}
		
		// Setting isOn above can fire the toggle's change event. isInit is set only now, so
		// OnSelectControls ignores calls made during setup and nothing is saved or sent.
		isInit = true;
	}
	
	public void OnSelectControls(int type){
		if(isInit){
			if(type > 2 || type < 0){
				type = 0;
			}
						
			PlayerPrefs.SetInt("ControlType", type);
			controlType = type;
			
			// The broadcast follows after half a second, reaching GameController and GuiController
			// on MAIN.
			Invoke("OnBtnOkSelectedControls", 0.5f);
		}
	}
	
	public void OnBtnOkSelectedControls(){
		GameObject main = GameObject.FindGameObjectWithTag("MAIN");
		main.SendMessage("SetControlType", controlType, SendMessageOptions.DontRequireReceiver);
	}
}
