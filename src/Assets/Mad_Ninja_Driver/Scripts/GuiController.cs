/*
 * Holds the scene's UI panels and switches them for GameController: pause, win, lose, messages and
 * the control-type selector. SetControlType is not called directly; it runs through SendMessage
 * sent to this object.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GuiController : MonoBehaviour {

	public GameObject pauseBtn;
	public GameObject pauseGui;
	public GameObject selectControl;
	public GameObject controlGUI1;
	public GameObject controlGUI2;
	public GameObject controlGUI3;
	public GameObject winGui;
	public GameObject loseGui;
	public GameObject loseTxt;
	public GameObject gameWinGui;
	public GameObject msgTxt;
	public Text cpCounter;
	public Text muteBtnTxt;

	GameObject controlGUICurrent;
	
	public void Pause(bool pause){
		pauseBtn.SetActive(!pause);
		pauseGui.SetActive(pause);
	}
	
	public void Mute(bool mute){
		// The label names what the button will do, so while muted it offers to turn music on.
		muteBtnTxt.text = mute ? "Music On" : "Music Off";
	}
		
	void SetControlType(int type){
		// 0–2 show the matching control panel and hide the selector, -1 reopens the selector, and
		// any other value changes nothing.
		switch(type){
			case 0:
				controlGUICurrent = controlGUI1;
				controlGUICurrent.SetActive(true);
				selectControl.SetActive(false);				
				break;
			case 1:
				controlGUICurrent = controlGUI2;
				controlGUICurrent.SetActive(true);
				selectControl.SetActive(false);
				break;
			case 2:
				controlGUICurrent = controlGUI3;
				controlGUICurrent.SetActive(true);
				selectControl.SetActive(false);
				break;
			case -1:
				selectControl.SetActive(true);
				break;
		}
	}
	
	public bool ShowSomething(){
		if(selectControl.activeSelf || winGui.activeSelf){
			return true;
		}
		return false;
	}

	public void LoseMessage(string msg){
		loseGui.SetActive(true);
		loseTxt.GetComponent<Text>().text = msg;
	}
	
	public void ShowMessage(string msg){
		// A second message is dropped while one is showing. The five-second wait runs on scaled
		// time, so a message shown while paused stays until play resumes.
		if(!msgTxt.activeSelf){
			msgTxt.GetComponent<Text>().text = msg;
			StartCoroutine("ShowMessageCoroutine");
		}
	}
	
	IEnumerator ShowMessageCoroutine(){
		msgTxt.SetActive(true);
		yield return new WaitForSeconds(5);
		msgTxt.SetActive(false);
	}		
}
