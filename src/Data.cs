/*
 * Holds per-object customer fields (state text, activity flags, slot index, timers, cash) and
 * picks a small speed offset at start.
 */
using UnityEngine;

public class Data : MonoBehaviour {

	public string state = "Walk";
	public bool isBench;
	public bool isNewspaper;
	public bool isMusic;
	public bool isAdds;
	public bool isY;
	public float y;
	public int pos = -1;
	public float timer;
	public float deltaTimer;
	public int curMoney = MainConstants.startCashAtCustomer;
	public int startMoney = MainConstants.startCashAtCustomer;
	public int placeInAdd;
	public float deltaVelocity;
	// Use this for initialization
	void Start () {
		// The integer overload of Random.Range excludes its max, so this yields -1/7000 or 0.
		deltaVelocity = Random.Range (-1, 1) / 7000f;

	}
	
}
