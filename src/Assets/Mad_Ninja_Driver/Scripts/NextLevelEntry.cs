/*
 * Exit trigger: when the player's root enters, GameController decides whether the level is won.
 */
using UnityEngine;

public class NextLevelEntry : MonoBehaviour {
	GameObject main;
	
	void Start () {
		main = GameObject.FindGameObjectWithTag("MAIN");
	}
	
	void OnTriggerEnter(Collider other) {
    	if(other.transform.root.tag == "Player"){
			main.GetComponent<GameController>().AllCheckpointsTaked();
		}
    }
}
