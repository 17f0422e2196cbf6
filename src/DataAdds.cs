/*
 * Builds two slot tables at start around this object's position; each row holds a first value of
 * -1, then an x and a y coordinate.
 */
using UnityEngine;

public class DataAdds : MonoBehaviour {

	public float[,] placesOnBench;
	public float[,] placesNearPressMusic;

	// Use this for initialization
	void Start () {
		float delta = 0.06f;
		float deltaY = 0.025f;
		float deltaYPres = 0.1f;
		// Row counts come from MainConstants.adds, and the writes below need at least 3 and 5 rows
		// or indexing throws.
		placesOnBench = new float[MainConstants.adds[0,1],3];
		placesNearPressMusic = new float[MainConstants.adds[1,1],3];
		placesOnBench[0,0] = -1;
		// Bench slots sit 0.06 apart in x, so for an object at x=2 they fall at 1.94, 2 and 2.06,
		// all 0.025 higher.
		placesOnBench[0,1] = transform.position.x - delta;
		placesOnBench[0,2] = transform.position.y + deltaY;

		placesOnBench[1,0] = -1;
		placesOnBench[1,1] = transform.position.x;
		placesOnBench[1,2] = transform.position.y + deltaY;

		placesOnBench[2,0] = -1;
		placesOnBench[2,1] = transform.position.x + delta;
		placesOnBench[2,2] = transform.position.y + deltaY;
		//---------
		placesNearPressMusic[0,0] = -1;
		// These five slots span -0.12 to +0.12 in x around the object, about 0.1 higher, with
		// small per-slot y tweaks.
		placesNearPressMusic[0,1] = transform.position.x - delta * 2.0f;
		placesNearPressMusic[0,2] = transform.position.y + deltaYPres - 0.01f;
		
		placesNearPressMusic[1,0] = -1;
		placesNearPressMusic[1,1] = transform.position.x - delta;
		placesNearPressMusic[1,2] = transform.position.y + deltaYPres;

		placesNearPressMusic[2,0] = -1;
		placesNearPressMusic[2,1] = transform.position.x;
		placesNearPressMusic[2,2] = transform.position.y + deltaYPres - 0.011f;

		placesNearPressMusic[3,0] = -1;
		placesNearPressMusic[3,1] = transform.position.x + delta;
		placesNearPressMusic[3,2] = transform.position.y + deltaYPres;
		
		placesNearPressMusic[4,0] = -1;
		placesNearPressMusic[4,1] = transform.position.x + delta * 2.0f;
		placesNearPressMusic[4,2] = transform.position.y + deltaYPres - 0.009f;

	}
}
