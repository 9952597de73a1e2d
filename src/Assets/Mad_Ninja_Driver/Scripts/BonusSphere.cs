/*
 * Acts as a checkpoint. The first time the player's root object enters, it hides itself and tells
 * GameController to record a save point.
 */
using UnityEngine;

public class BonusSphere : MonoBehaviour {
	bool triggered;
	
	void OnTriggerEnter(Collider other) {
    	if(other.transform.root.tag == "Player" && !triggered){
			triggered = true;
			gameObject.SetActive(false);
			GameObject.FindGameObjectWithTag("MAIN").GetComponent<GameController>().TakeCheckpoint();
		}
    }
}
