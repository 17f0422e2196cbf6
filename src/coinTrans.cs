/*
 * Lifts the object each physics step until its height reaches 0.05 above the start.
 */
using UnityEngine;

public class coinTrans : MonoBehaviour {
	private float startY;

	// Use this for initialization
	void Start () {
		startY = transform.position.y;
	
	}
	
	void FixedUpdate () {
		if (transform.position.y < startY + 0.05f)
		{
			transform.Translate(0.25f * Time.deltaTime * Vector3.up);
		}
	}
}
