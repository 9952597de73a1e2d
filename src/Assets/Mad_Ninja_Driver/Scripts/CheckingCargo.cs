/*
 * Ends the run with a lost-cargo message when the assigned cargo object leaves this trigger
 * volume.
 */
using UnityEngine;

public class CheckingCargo : MonoBehaviour {
	public GameObject cargo;
	GameObject main;
	
	void Start () {
		main = GameObject.FindGameObjectWithTag("MAIN");
	}
	
	void OnTriggerExit(Collider other) {
		if(other.gameObject == cargo){
			main.SendMessage("PlayerLose", "You Lost a Cargo");
    	}
	}	
}
