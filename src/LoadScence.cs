/*
 * Component whose Start and Update do nothing.
 */
using UnityEngine;

public class LoadScence : MonoBehaviour {

	void Start () {
		
	}
	
	void Update () {
		
	}
}
