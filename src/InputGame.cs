using UnityEngine;

public class InputGame : MonoBehaviour
{

	// Update is called once per frame
	void Update()
	{
		// Only Android quits on these keys, and it checks held state, so any frame with the key
		// down exits.
		if (Application.platform == RuntimePlatform.Android)
		{
			if (Input.GetKey(KeyCode.Home) || Input.GetKey(KeyCode.Escape) || Input.GetKey(KeyCode.Menu))
			{
				Application.Quit();
				return;
			}
		}
	}
}
