/*
 * Runs a level-select screen: the saved "level" value decides which buttons respond, a tap stores
 * that button's index in the static _currLevel and loads scene 1, and the camera size is adjusted
 * on screens wider than 854 pixels.
 */
using UnityEngine;

public class GameLevel : MonoBehaviour {


	public static int _currLevel;
	public PackedSprite black;
	public SpriteText _loading;
	public UIButton _butStartGame;

	public PackedSprite _startDialog;
	public UIButton[] _butLevel;
	public SpriteText _level;
	public SpriteText _days;
	public SpriteText _goal;

	private bool progress = true;
	private bool scaleCamera = false;
	
	void Start()
	{
		black.Hide(true);
		_loading.Hide(true);
		
		// Defaults to 0 when nothing is saved, which keeps the start dialog up until it is tapped.
		int _pref = PlayerPrefs.GetInt("level",0);
		
		if ( _pref == 0)
			_butStartGame.AddInputDelegate( StartGame );
		else
		{
			_butStartGame.Hide(true);
			_startDialog.Hide(true);
		}
		
		for(int i = 0;i < 16; i++)
		{
			// With a saved value of 2, buttons 0 to 2 get the handler and the rest are disabled.
			if (i > _pref )
			{
				_butLevel[i].controlIsEnabled = false;
			}
			else
			{
				_butLevel[i].AddInputDelegate( LoadGame );
			}
		}
		
		_level.Text = (_pref + 1).ToString ();
		_days.Text = MainConstants.days[_pref].ToString();
		_goal.Text = MainConstants.goals[_pref].ToString()  + "$";
		
	}
	
	void Awake() {
		if (Screen.width > 854) {
			float scale = Mathf.Max (Screen.width/800.0f,Screen.height/480.0f);
			GetComponent<Camera>().orthographicSize = scale*100;
		}
	}
	
	void Update()
	{
		if (!scaleCamera) {
			scaleCamera = true;
			if (Screen.width > 854) {
				// At 1280x720 the factor is max(1.6, 1.5) = 1.6, so Awake sets 160 and this first
				// frame replaces it with 100.
				GetComponent<Camera>().orthographicSize = 800.0f*Mathf.Max (Screen.width/800.0f,Screen.height/480.0f)/Screen.width*100;
			}
		}
	}
	void LoadGame( ref POINTER_INFO ptr )
	{
		if ( ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			progress = true;
			black.Hide(false);
			_loading.Hide(false);
			
			
			// IndexOf gives -1 if the tapped object is not in _butLevel.
			_currLevel = System.Array.IndexOf(_butLevel, ptr.targetObj);
			
			Application.LoadLevel(1);
			
			
		}
	}
	
	void StartGame( ref POINTER_INFO ptr )
	{
		if ( ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			_butStartGame.Hide(true);
			_startDialog.Hide(true);
		}
	}
}
