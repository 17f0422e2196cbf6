/*
 * Start registers AddsClick on the adds toggle button, and the delegate calls MoveForward on PM.
 */
using UnityEngine;

public class MenuPanelManager : MonoBehaviour {

	public UIStateToggleBtn btnAdds;
	public UIPanelManager PM;
	public UIPanelManager tooltipPanelManager;
	public UIBistateInteractivePanel tooltipPanel;

	// Use this for initialization
	void Start () {
		btnAdds.AddInputDelegate(AddsClick);
	}
	
	void AddsClick (ref POINTER_INFO ptr)
	{
		// Only taps count; other pointer events are ignored.
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
			PM.MoveForward();
	}
}
