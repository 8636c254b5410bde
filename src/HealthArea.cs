/*
 * Raises playercontroller.isHealthArea while a Player-tagged collider is inside this trigger and
 * clears it when that collider leaves.
 */
using UnityEngine;

public class HealthArea : MonoBehaviour {

	void Start () {
	
	}
	
	void OnTriggerEnter (Collider other) {
		if(other.gameObject.tag == "Player"){
			playercontroller.isHealthArea = true;
		}
	}
	void OnTriggerExit (Collider other) {
		if(other.gameObject.tag == "Player"){
			playercontroller.isHealthArea = false;
		}
	}
}
