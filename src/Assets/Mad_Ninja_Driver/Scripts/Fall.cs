/*
 * Ends the run with a fall message when any part of the player's hierarchy enters this trigger.
 */
using UnityEngine;

public class Fall : MonoBehaviour {
	GameObject main;
	
	void Start () {
		main = GameObject.FindGameObjectWithTag("MAIN");
	}
	
	void OnTriggerEnter(Collider other) {
    	if(other.transform.root.tag == "Player"){
			main.SendMessage("PlayerLose", "You Falled Down");
		}
    }
}
