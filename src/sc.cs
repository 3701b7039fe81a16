/*
 * Declares a component whose Start and Update are both empty.
 */
using UnityEngine;

public class sc : MonoBehaviour {

	void Start () {
	}

	void Update () {
	}
}
