/*
 * Empty MonoBehaviour whose Start and Update hooks do nothing.
 */
using UnityEngine;

public class Popup : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}
