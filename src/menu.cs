/*
 * Loads the scene at build index 1 when the start button reports a press.
 */
using UnityEngine;

public class menu : MonoBehaviour {
	public UIButton startButton;

	// Use this for initialization
	void Start () {
		startButton.AddInputDelegate(MyPress);
	}
	void MyPress (ref POINTER_INFO ptr)
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS)
		Application.LoadLevel(1);
	}
}
