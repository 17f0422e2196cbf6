/*
 * Runs one level of a shop-and-attraction game. Each day, customers walk left to right past eight
 * slots and spend their money on the shops and attractions the player has bought there. Start
 * loads the level's day count and goal from MainConstants, wires the button delegates, caches slot
 * positions in Places and creates every customer sprite once in GenerateCustomers;
 * startPositionCustomers reuses those sprites for each later day. While a day runs, Update moves
 * each customer through the string-keyed state machine in customerWay. FixedUpdate refreshes the
 * build buttons against cash. Reaching the goal shows a win screen and running out of days shows a
 * lose screen, and each reloads scene 0 about 100 frames later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameManager : MonoBehaviour {
	
	private int nextTut;
	/// <summary>
	/// Number of draw layers that the walkway's vertical range is split into by SetDrawLayer.
	/// </summary>
	private const int numYPosParts = 20;

	public int cash;
	private int goal, maxGoal;
	/// <summary>
	/// One entry per attraction slot, -1 while empty. Slot 0 is the bus stop's spot and slots 1 to
	/// 7 take the other kinds (see hideShowAdds).
	/// </summary>
	private int[] addsBuilds = { -1, -1, -1, -1, -1, -1, -1, -1 };
	/// <summary>
	/// Per slot: [slot,0] is the shop type (its build-button index) or -1, and [slot,1] is the
	/// built level from 0 to 3. ShopsClick raises the level one step per purchase.
	/// </summary>
	private int[,] shopsBuilds = { {-1, 0}, {-1, 0}, {-1, 0}, {-1, 0}, {-1, 0}, {-1, 0}, {-1, 0}, {-1, 0} };
	/// <summary>
	/// whatAddsBuild and whatShopsBuild are the kinds last selected on the build buttons and are
	/// used when a spot is tapped; myIndexAdds and myIndexShops are the buttons last tapped.
	/// </summary>
	private int whatAddsBuild, whatShopsBuild, myIndexAdds, myIndexShops;
	/// <summary>
	/// Set while an owned shop's button is selected for an upgrade the player can afford;
	/// shopsProgressBarsPlacement then hides the progress bar of slot whereShopBuild.
	/// </summary>
	private bool shopsBtnStateStop = false;
	private int whereShopBuild = -1;
	/// <summary>
	/// Y position of a slot's occupancy bar for shop levels 1, 2 and 3.
	/// </summary>
	private float[] placePB = new float[3] {1.42f, 1.6f, 1.75f};
	/// <summary>
	/// Current occupants per slot, raised on entry and lowered on leaving; compared against the
	/// capacities in MainConstants.
	/// </summary>
	private int[] filledShops = new int[8];
	private int[] filledAdds = new int[8];
	/// <summary>
	/// Entrance points (x, y) of each shop and attraction slot, filled by Places.
	/// </summary>
	private float[,] placeShops = new float[8,2];
	private float[,] placeAdds = new float[8,2];
	/// <summary>
	/// Ten walk points: 0 to 7 lie just left of each slot, 8 lies past the last slot and 9 is the
	/// exit.
	/// </summary>
	private float[,] placeWalk = new float[10,2];
	/// <summary>
	/// Tooltip x positions, indexed by the tapped button's index.
	/// </summary>
	private float[] placeTooltip = new float[8] {-2.36f, -2.13f, -1.79f, -1.46f, -1.13f, -0.79f, -0.48f, -0.2f};
	private float[] placeAddsTooltip = new float[4] {-0.74f, -0.4f, -0.07f, 0.25f};
	/// <summary>
	/// Lowest y and height of the band that SetDrawLayer maps onto layers.
	/// </summary>
	private float minYPos = 0.57f, distYPos = 0.63f;

	private bool isPause = false;
	/// <summary>
	/// Time scale (1 or 2) that is restored when the game is unpaused.
	/// </summary>
	private int speed = 1;

	/// <summary>
	/// isGoing means a day is running. isOnlyBus stops the regular walkers once the day has ended.
	/// isAllEmpty stays true while no customer has reached the exit with money left, and that earns
	/// the end-of-day bonus.
	/// </summary>
	private bool isGoing = false, isBus = false, isOnlyBus = false, isAllEmpty = true;
	public PackedSprite backGames;
	public PackedSprite levelComplete;
	public PackedSprite loseLevel;
	public PackedSprite gameOver;
	public PackedSprite black;
	public UIButton skipTutorialBtn;
	public UIButton nextTutorialBtn;
	public PackedSprite[] tutorSprite;
	public GameObject[] manPrefab;
	public GameObject smile;
	public GameObject coin;
	public UIPanel bonusPanel;
	public UIPanelManager bonusPanelManager;
	public UIProgressBar manPBPrefab;
	public SpriteManager spriteManager;
	public UIStateToggleBtn butNextDay;
	public UIProgressBar progressBar;
	public UIStateToggleBtn[] addsBtn;
	public UIStateToggleBtn[] shopsBtn;
	public UIStateToggleBtn[] adds;
	public UIStateToggleBtn[] shops;
	public UIProgressBar[] smallProgressBar;
	public SpriteText[] textProgressBar;
	public SpriteText daysText;
	public SpriteText goalPercentText;
	public SpriteText cashText;
	public UIPanelManager tooltipPanelManager;
	public UIBistateInteractivePanel tooltipPanel;
	public SpriteText[] tooltipText;
	public GameObject tooltipParent;
	
	public UIPanelManager tooltipAddsPanelManager;
	public UIBistateInteractivePanel tooltipAddsPanel;
	public UIPanelManager busPanelManager;
	public UIPanel busPanel;
	public SpriteText[] tooltipAddsText;
	public GameObject tooltipAddsParent;
	public UIButton butMenu;
	public UIButton butMenuFast;
	public UIButton butMenuMute;
	public UIButton butMenuPause;
	public UIButton butMenuExit;
	public SpriteText textButFast;
	public SpriteText textButMute;
	public SpriteText textButPause;
	
	/// <summary>
	/// curDay is 0 before the first day and is raised when a day starts, so day n has
	/// startCountCustomers + (n-1)*dCustomers regular walkers.
	/// </summary>
	private int days, curDay;
	
	private float shopsY, addsY;
	private PackedSprite[] customers;
	private UIProgressBar[] customersPB;
	private PackedSprite[] customersSmile;
	
	/// <summary>
	/// Counts walk points passed this day. A customer goes from pos -1 to 9 and so passes ten,
	/// which means endDay/10 reaches the day's customer count once all of them are through.
	/// </summary>
	private int endDay = 0;
	
	/// <summary>
	/// Vertical gap between a customer sprite's position and the lane point it is steered and
	/// tested against.
	/// </summary>
	private float offsetMenY = 0.09f;
	
	/// <summary>
	/// Bus customers added to the day's end target; it is set only once the bus stop is built.
	/// </summary>
	int busCustomers;
	/// <summary>
	/// Seconds of scaled time the bus panel stays up before DissmisBus dismisses it.
	/// </summary>
	float timeWaitBus = 30;
	bool endLev = false, loseLev = false;
	int winFrame = 0, loseFrame = 0;
	
	
	/// <summary>
	/// On screens wider than 854 pixels, the orthographic size is set to the larger of the width
	/// and height ratios against 800x480. Update overwrites this once on its first frame.
	/// </summary>
	void Awake() {
		
	 	if (Screen.width > 854) {
			float size = Mathf.Max(Screen.width/800f, Screen.height/480f);
		
			GetComponent<Camera>().orthographicSize = size;
		}
	}

	void Start () {
		
		
		nextTut = 0;
		
		cash = MainConstants.startCash;
		
		whatAddsBuild = 0;
		whatShopsBuild = 0;
		myIndexAdds = 0;
		myIndexShops = 0;		
		
		progressBar.Value = 0;
		
		busCustomers = 0;
		
		isPause = false;
		speed = 1;
		isGoing = false;
		isBus = false;
		isOnlyBus = false;
		isAllEmpty = true;
		
		endLev = false;
		loseLev = false;
		winFrame = 0;
		loseFrame = 0;
		
		endDay = 0;
		
		scaleCamera = false;
		
		// Day count and goal come from per-level tables indexed by the current level.
		days = MainConstants.days[GameLevel._currLevel];
		maxGoal = MainConstants.goals[GameLevel._currLevel];
		
		curDay = 0;
		
		// Customers are created once for the longest day, so the arrays hold the last day's
		// walkers plus the bus group. For example, 5 starting customers, 2 more per day, 4 days
		// and 3 bus customers give 5+3*2+3 = 14 entries.
		customers = new PackedSprite[MainConstants.startCountCustomers + (days - 1)*MainConstants.dCustomers + MainConstants.busStopCustomers];
		customersPB = new UIProgressBar[MainConstants.startCountCustomers + (days - 1)*MainConstants.dCustomers + MainConstants.busStopCustomers];
		customersSmile = new PackedSprite[MainConstants.startCountCustomers + (days - 1)*MainConstants.dCustomers + MainConstants.busStopCustomers];
		
		daysText.Text = (curDay+1) + "/" + days;
		cashText.Text = cash + "$";
		goalPercentText.Text = "0%";
		
		levelComplete.Hide(true);
		loseLevel.Hide(true);
		gameOver.Hide(true);
		black.Hide(true);
		
		AudioSource audio = (AudioSource) levelComplete.gameObject.GetComponent("AudioSource");
		audio.Play();
		audio.Stop();
		
		audio = (AudioSource) loseLevel.gameObject.GetComponent("AudioSource");
		audio.Play();
		audio.Stop();
		
		audio = (AudioSource) gameOver.gameObject.GetComponent("AudioSource");
		audio.Play();
		audio.Stop();
		foreach (UIStateToggleBtn adds_ in addsBtn) {
			adds_.AddInputDelegate(AddsClickBtn);
		}
		for (int i = 0; i < 8; i++) {
			// Every shop build button starts out offering level 1.
			shopsBtn[i].SetToggleState(shopsBtn[i].GetStateIndex("Lev1"));
			shopsBtn[i].AddInputDelegate(ShopsClickBtn);
		}
		foreach (UIStateToggleBtn adds_ in adds) {
			adds_.AddInputDelegate(AddsClick);
			adds_.Hide(true);
		}
		foreach (UIStateToggleBtn shops_ in shops) {
			shops_.AddInputDelegate(ShopsClick);
			shops_.Hide(true);
		}
		// Places has to run before GenerateCustomers, because the customers are positioned from
		// placeWalk and placeAdds.
		Places();
		
		GenerateCustomers();
		butNextDay.AddInputDelegate(NextDayClick);
		butMenu.AddInputDelegate(MenuClick);
		butMenuFast.AddInputDelegate(FastClick);
		butMenuMute.AddInputDelegate(MuteClick);
		butMenuPause.AddInputDelegate(PauseClick);
		butMenuExit.AddInputDelegate(ExitClick);
		
		// The tutorial is shown only on level 0; on every other level its sprites and buttons are
		// hidden.
		if (GameLevel._currLevel == 0) {
			tutorSprite[1].Hide(true);
			tutorSprite[0].PlayAnim("tutor", nextTut);
			tutorSprite[0].PauseAnim();
			
			skipTutorialBtn.AddInputDelegate(SkipTutorial);
			nextTutorialBtn.AddInputDelegate(NextTutorial);
		}
		else {
			skipTutorialBtn.Hide(true);
			nextTutorialBtn.Hide(true);
			foreach (PackedSprite sprite in tutorSprite) {
				sprite.Hide(true);
			}
		}
	}
	
	/// <summary>
	/// Pages through the tutorial one tap at a time. nextTut%11 gives pages 0 to 10. Pages 0 to 5
	/// are frames of the first sprite and pages 6 to 10 are frames 0 to 4 of the second, so the 7th
	/// tap shows frame 1 of the second sprite and the 11th wraps back to the first page.
	/// </summary>
	void NextTutorial(ref POINTER_INFO ptr) {
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) {
			nextTut++;
			int nT = nextTut%11;
			if (nT < 6) {
				
				tutorSprite[1].Hide(true);
				tutorSprite[0].Hide(false);
				tutorSprite[0].PlayAnim("tutor", nT);
				tutorSprite[0].PauseAnim();
			}
			else {
				tutorSprite[0].Hide(true);
				tutorSprite[1].Hide(false);
				tutorSprite[1].PlayAnim("tutor", nT-6);
				tutorSprite[1].PauseAnim();
			}
		}
	}
	
	void SkipTutorial(ref POINTER_INFO ptr) {
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) {
			skipTutorialBtn.Hide(true);
			nextTutorialBtn.Hide(true);
			foreach (PackedSprite sprite in tutorSprite) {
				sprite.Hide(true);
			}
		}
	}
	
	/// <summary>
	/// The build buttons and slot progress bars are recomputed every physics step, so they follow
	/// cash changes without explicit calls.
	/// </summary>
	void FixedUpdate() {
		ButtonsStates();
	}
	
	private bool scaleCamera = false;
	
	void Update () {
		// For a 1280x720 screen, Awake sets the size to max(1.6, 1.5) = 1.6, and this line
		// replaces it with 800*1.6/1280 = 1.0.
		if (!scaleCamera && Screen.width > 854) {
			scaleCamera = true;
			GetComponent<Camera>().orthographicSize = 800f * Mathf.Max(Screen.width/800f, Screen.height/480f) / Screen.width;
		}
		
		// While paused, the whole block is skipped, including the reload countdowns.
		// Time.frameCount keeps advancing, so a countdown that has passed 100 frames fires as soon
		// as play resumes.
		if (!isPause) {
			
		
			// Winning is checked before the day logic, and endLev makes the sound, the saved
			// progress and winFrame happen once. The scene reloads 100 frames later.
			if (goal >= maxGoal) {

				if (!endLev) {
					AudioSource backAudio = (AudioSource) backGames.gameObject.GetComponent("AudioSource");
					backAudio.Stop();
					
					// Levels below 15 show the level-complete screen; level 15 and above show the
					// game-over screen instead.
					if (GameLevel._currLevel < 15) {
						levelComplete.Hide(false);
						AudioSource audio = (AudioSource) levelComplete.gameObject.GetComponent("AudioSource");
						audio.Play();
					}
					else {
						gameOver.Hide(false);
						AudioSource audio = (AudioSource) gameOver.gameObject.GetComponent("AudioSource");
						audio.Play();
					}
					
					black.Hide(false);
					// Progress unlocks the next level only when the current level is the furthest
					// one reached, so replaying an older level does not skip ahead, and only when
					// there is a next level.
					if (GameLevel._currLevel == PlayerPrefs.GetInt("level", 0) && GameLevel._currLevel < 15) {
						PlayerPrefs.SetInt("level", PlayerPrefs.GetInt("level", 0)+1);
					}
					
					endLev = true;
					winFrame = Time.frameCount;
				}
			
				if (endLev && Time.frameCount - winFrame >= 100) {
					Application.LoadLevel(0);
				}
			}
			
			// The lose screen reloads scene 0 about 100 frames after loseFrame was recorded.
			if (loseLev && Time.frameCount - loseFrame >= 100) {
				Application.LoadLevel(0);
			}
		
		// Regular walkers are moved only while the day's target has not been reached and isOnlyBus
		// is false. Their index range depends on curDay, so entries beyond today's count stay idle
		// at the start.
		if (isGoing) {
			if (endDay/10 < MainConstants.startCountCustomers + (curDay-1)*MainConstants.dCustomers + busCustomers && !isOnlyBus) {
				for (int i = 0; i < MainConstants.startCountCustomers + (curDay-1)*MainConstants.dCustomers; i++) {
					SetDrawLayer(i);
					customerWay(i);
				}
			}
			
			// The day ends when endDay/10 equals the regular walkers plus busCustomers. If nobody
			// left with money, the goal and cash each gain 1000, and isAllEmpty is cleared so this
			// happens only once.
			if (endDay/10 == MainConstants.startCountCustomers + (curDay-1)*MainConstants.dCustomers + busCustomers) {
				if (isAllEmpty) {
					bonusPanelManager.BringIn(bonusPanel);
					goal += 1000;
					progressBar.Value = (float)goal/maxGoal;
					goalPercentText.Text = (int)(progressBar.Value*100) + "%";
					
					cash += 1000;
					cashText.Text = cash + "$";
					
					isAllEmpty = false;
				}
				isGoing = false;
				
				butNextDay.controlIsEnabled = true;
				butNextDay.SetToggleState("Next");
				
				// Customers are reset here at the end of a day, while curDay still counts the
				// finished day, so their money for the next day uses that count.
				startPositionCustomers();
				
				isBus = false;
				// Keeps the regular walkers frozen until NextDayClick clears the flag.
				isOnlyBus = true;
				
				// When the last day ends, the lose screen and its sound start once, guarded by
				// loseLev.
				if (curDay == days) {
					if (!loseLev) {
						AudioSource backAudio = (AudioSource) backGames.gameObject.GetComponent("AudioSource");
						backAudio.Stop();
						loseLevel.Hide(false);
						AudioSource audio = (AudioSource) loseLevel.gameObject.GetComponent("AudioSource");
						audio.Play();
						black.Hide(false);
						
						loseLev = true;
						loseFrame = Time.frameCount;
					}
				}
			}
			
			// Bus customers occupy the tail of the arrays after every regular walker. They move
			// only after the bus panel has slid to x <= -1.27 and while isBus is set.
			if (busPanel.transform.position.x <= -1.27 && isBus) {
				for (int i = MainConstants.startCountCustomers + (days-1)*MainConstants.dCustomers; i < MainConstants.startCountCustomers + (days-1)*MainConstants.dCustomers + MainConstants.busStopCustomers; i++) {
					SetDrawLayer(i);
					customerWay(i);
				}
			}
		}
		
		// Draw order is re-sorted at most every 10th frame, and only if SetDrawLayer changed a
		// layer since the last sort.
		if (Time.frameCount % 10 == 0) {
			updateDrawLayers();
		}
		
		} //!isPause
	}

	private bool needToUpdateDrawLayers = false; 
	/// <summary>
	/// Re-sorts the sprites through the first customer's UpdateDrawingOrder once SetDrawLayer has
	/// flagged a change.
	/// </summary>
	private void updateDrawLayers() {
		if (needToUpdateDrawLayers) {
			customers[0].UpdateDrawingOrder();
			needToUpdateDrawLayers = false;
		}
	}
	
	/// <summary>
	/// Gives a customer, its smile and its bar a draw layer from their height, so that lower
	/// customers get a higher layer number. The customer, smile and bar share that layer.
	/// </summary>
	private void SetDrawLayer(int i) {
		// For example, with y = 0.885: (0.885 - 0.57) / 0.63 = 0.5, result is 0.5 and the layer is
		// (int)(20 * 0.5) = 10. A y above 1.2 gives a negative result.
		float result = 1 - (customers[i].transform.position.y - minYPos)/distYPos;
		int layer = (int)(numYPosParts * result);
		customers[i].SetDrawLayer(layer, false);
		customersSmile[i].SetDrawLayer(layer, false);
		customersPB[i].SetDrawLayer(layer, false);
		needToUpdateDrawLayers = true;
	}

	/// <summary>
	/// Derives every slot and walk point from the shop sprites' positions. The gap between shops 1
	/// and 2 is used as the slot spacing, which assumes all eight slots are evenly spaced.
	/// </summary>
	private void Places() {
		// The shop row sits 0.35 below shop 1's sprite, and the attraction row at attraction 1's
		// sprite.
		shopsY = shops[1].gameObject.transform.position.y - 0.35f;
		addsY = adds[1].gameObject.transform.position.y;
		
		for (int i = 0; i < 8; i++) {
			placeShops[i,0] = shops[i].transform.position.x;
			placeShops[i,1] = shopsY;
			placeAdds[i,0] = adds[i].transform.position.x;
			placeAdds[i,1] = addsY;
			
			// Walk point i lies half a slot spacing left of shop i, on a lane halfway between the
			// two rows minus 0.05.
			placeWalk[i,0] = shops[i].transform.position.x - (shops[2].transform.position.x - shops[1].transform.position.x)/2;
			placeWalk[i,1] = addsY + (shopsY-addsY)/2 - 0.05f;
		}
		
			// Point 8 lies half a spacing past the last shop, and point 9 (the exit) lies a full
			// spacing plus 0.1 past it.
			placeWalk[8,0] = shops[7].transform.position.x + (shops[2].transform.position.x - shops[1].transform.position.x)/2;
			placeWalk[8,1] = placeWalk[7,1];
			
			placeWalk[9,0] = shops[7].transform.position.x + (shops[2].transform.position.x - shops[1].transform.position.x) + 0.1f;
			placeWalk[9,1] = placeWalk[7,1];
	}
	
	/// <summary>
	/// Advances customer i by one frame. pos is the slot the customer is at, -1 before the first. A
	/// visit runs Walk, WalkInShop, InShop, WalkOutShop and back to Walk. An attraction detour runs
	/// WalkInAdd, InAdd, InPlaceAdd and WalkOutAdd, then goes on to the slot's shop or back to
	/// Walk.
	/// </summary>
	private void customerWay(int i) {
		Data cD = customers[i].GetComponent<Data>();
		switch (cD.state) {
			case "Walk":
				if ((cD.pos == 9) && (cD.curMoney > 0)) {
					isAllEmpty = false;
				}
				
				if (cD.pos < 9) {
					// Bus customers, whose index lies beyond today's walkers, start hidden with
					// isY set. Once one passes the bus stop's x, it gets a random lane in the
					// middle half of the gap between the rows, is shown, and starts looking for a
					// shop at its current slot.
					if (i >= MainConstants.startCountCustomers + (curDay-1)*MainConstants.dCustomers) {
						if (customers[i].transform.position.x > placeAdds[0,0] && cD.isY) {
							float place = addsY + (shopsY-addsY)/2 + UnityEngine.Random.Range(-(shopsY-addsY)/4, (shopsY-addsY)/4);
							cD.y = place + offsetMenY;
							cD.isY = false;
							customers[i].Hide(false);
							customersPB[i].Hide(false);
							customers[i].PlayAnim("Move");
							cD.state = "WalkInShop";
							break;
						}
					}

					// Movement always targets the next walk point's x while keeping the customer's
					// own lane y, so pos -1 reads placeWalk[0] through pos+1. pos must stay
					// below 9 here or pos+1 runs past the ten walk points.
					Vector3 vector = new Vector3(placeWalk[cD.pos+1,0]-customers[i].transform.position.x, cD.y-customers[i].transform.position.y - offsetMenY, 0);
					vector.Normalize();
					// Speed is 0.15 units per second along the direction, plus the customer's
					// deltaVelocity added on x once per frame without Time.deltaTime.
					Vector3 velocity = new Vector3(cD.deltaVelocity, 0, 0);
					customers[i].transform.Translate(0.15f*Time.deltaTime*vector+velocity);
					customersPB[i].transform.Translate(0.15f*Time.deltaTime*vector+velocity);
					customersSmile[i].transform.Translate(0.15f*Time.deltaTime*vector+velocity);
					
					// Reaching a walk point only tests x against the next point (see
					// findWayControlPoint). Each pass moves the customer to the next slot and adds
					// one to endDay. It also clears isAdds, so the new slot's attraction can be
					// used, and a customer with money left then tries that slot's shop.
					if(findWayControlPoint(customers[i].transform.position.x, customers[i].transform.position.y - offsetMenY, cD.pos)) {
						cD.pos++;
						endDay++;
						cD.isAdds = false;
						if (cD.curMoney > 0) {
							cD.state = "WalkInShop";
						}
					}
				}
			break;
			
			case "WalkInShop":
				// Past slot 7 there are no shops, so the customer just walks on to the exit.
				if (cD.pos > 7) {
					cD.state = "Walk";
					break;
				}
				// Entering a shop needs a built shop at this slot. isY is still set for a bus
				// customer that has not yet been given a lane.
				if (shopsBuilds[cD.pos, 0] > -1 && !cD.isY) {
					Vector3 vector = new Vector3(placeShops[cD.pos,0]-customers[i].transform.position.x, placeShops[cD.pos,1]-customers[i].transform.position.y+offsetMenY, 0);
					vector.Normalize();
					Vector3 velocity = new Vector3(cD.deltaVelocity, 0, 0);
					customers[i].transform.Translate(0.15f*Time.deltaTime*vector+velocity);
					customersPB[i].transform.Translate(0.15f*Time.deltaTime*vector+velocity);
					customersSmile[i].transform.Translate(0.15f*Time.deltaTime*vector+velocity);
					
					if(findShopControlPoint(customers[i].transform.position.x, customers[i].transform.position.y - offsetMenY, cD.pos)) {
						// The shop admits a customer while its occupancy is below the capacity for
						// its type and level. When the shop is full, the customer goes to the
						// slot's attraction only if one is built, it is not full, it was not
						// visited at this slot, and its kind was not already used this day.
						// Otherwise the customer walks on with the "Bad" smile.
						if (filledShops[cD.pos] < MainConstants.shops[shopsBuilds[cD.pos, 0], 1, shopsBuilds[cD.pos, 1]-1]) {
							cD.state = "InShop";
							break;
						}
						else {
							//if customers max on a shop
							if (addsBuilds[cD.pos] > -1 && cD.pos > 0  && filledAdds[cD.pos] != MainConstants.adds[addsBuilds[cD.pos]-1, 1] && cD.isAdds == false
									&& !(cD.isBench && addsBuilds[cD.pos] == 1) && !(cD.isNewspaper && addsBuilds[cD.pos] == 2) && !(cD.isMusic && addsBuilds[cD.pos] == 3)) {
									cD.state = "WalkInAdd";
									break;
							}
							else {
								cD.state = "Walk";
								customersSmile[i].PlayAnim("Bad");
								break;
							}
						}
					}
				}
				else {
					// A customer coming back from this slot's attraction with no shop to enter
					// leaves with the "Bad" smile. A first-time customer tries the attraction
					// unless its kind was already used this day.
					if (cD.isAdds) {
						cD.state = "Walk";
						customersSmile[i].PlayAnim("Bad");
						break;
					}
					if (addsBuilds[cD.pos] > -1 && cD.pos > 0) {
						if ((cD.isBench && addsBuilds[cD.pos] == 1) || (cD.isNewspaper && addsBuilds[cD.pos] == 2) || (cD.isMusic && addsBuilds[cD.pos] == 3)) {
							cD.state = "Walk";
							break;
						}
						cD.state = "WalkInAdd";
						break;
					}
					cD.state = "Walk";
					break;
				}
				break;
			
			// Lasts one frame: the customer takes a place, disappears inside and starts the
			// shopping timer.
			case "InShop":
				filledShops[cD.pos]++;
				cD.timer = Time.time;
				customers[i].Hide(true);
				customersPB[i].Hide(true);
				customersSmile[i].RevertToStatic();
				cD.state = "WalkOutShop";
				break;
			
			case "WalkOutShop":
				// The wait uses Time.time, so it scales with fast mode and stops while paused.
				if (Time.time - cD.timer > MainConstants.shoppingTime[shopsBuilds[cD.pos, 0]]) {
					// The goal gains the shop's price capped at the customer's money, while cash
					// always gains the full price. For example, a price of 30 and 20 money left
					// give goal +20, cash +30 and money 0.
					if (cD.curMoney - MainConstants.shops[shopsBuilds[cD.pos, 0], 2, shopsBuilds[cD.pos, 1]-1] < 0) {
						goal += cD.curMoney;
					}
					else {
						goal += MainConstants.shops[shopsBuilds[cD.pos, 0], 2, shopsBuilds[cD.pos, 1]-1];
					}
					
					cash += MainConstants.shops[shopsBuilds[cD.pos, 0], 2, shopsBuilds[cD.pos, 1]-1];
					cashText.Text = cash + "$";
					
					progressBar.Value = (float)goal/maxGoal;
					
					goalPercentText.Text = (int)(progressBar.Value*100) + "%";
					
					cD.curMoney = Mathf.Max(0, cD.curMoney - MainConstants.shops[shopsBuilds[cD.pos, 0], 2, shopsBuilds[cD.pos, 1]-1]);
					
					customersPB[i].Value = (float)cD.curMoney/cD.startMoney;
					
					customers[i].Hide(false);
					
					filledShops[cD.pos]--;
					
					if (cD.curMoney == 0) {
						customersSmile[i].PlayAnim("Good");
					}
					else {
						customersPB[i].Hide(false);
						customersSmile[i].RevertToStatic();
					}
					
					customers[i].PlayAnim("Move");
					
					cD.state = "Walk";
					
					// The coin pops up at a random x across the slot's progress bar, above every
					// customer layer.
					PackedSprite coin_ = (PackedSprite) spriteManager.CreateSprite(coin, new Vector3(UnityEngine.Random.Range(smallProgressBar[cD.pos].transform.position.x - smallProgressBar[cD.pos].width/2,
							smallProgressBar[cD.pos].transform.position.x + smallProgressBar[cD.pos].width/2), smallProgressBar[cD.pos].transform.position.y + 0.1f , -7.6f), Quaternion.identity);
					
					coin_.SetDrawLayer(100);
					coin_.PlayAnim("Coin");
					AudioSource audio = (AudioSource) coin_.gameObject.GetComponent("AudioSource");
					audio.Play();
				}
				break;
				
			// Slot 0 holds the bus stop, so it never takes walkers in as an attraction.
			case "WalkInAdd":
				if (addsBuilds[cD.pos] > -1 && cD.pos > 0) {
					Vector3 vector = new Vector3(placeAdds[cD.pos,0]-customers[i].transform.position.x, placeAdds[cD.pos,1]-customers[i].transform.position.y+offsetMenY+0.1f, 0);
					vector.Normalize();
					Vector3 velocity = new Vector3(cD.deltaVelocity, 0, 0);
					customers[i].transform.Translate(0.15f*Time.deltaTime*vector+velocity);
					customersPB[i].transform.Translate(0.15f*Time.deltaTime*vector+velocity);
					customersSmile[i].transform.Translate(0.15f*Time.deltaTime*vector+velocity);
					
					// Arrival sets isAdds whether or not there is room, so a customer sent back to
					// WalkInShop or Walk will not try this attraction again at this slot.
					if(findAddControlPoint(customers[i].transform.position.x, customers[i].transform.position.y - offsetMenY, cD.pos)) {
						cD.isAdds = true;
						// addsBuilds holds the attraction type plus one, or -1 for empty, so the
						// tables are read with -1. Bench is 1, newspapers 2, music 3.
						if (filledAdds[cD.pos] < MainConstants.adds[addsBuilds[cD.pos]-1, 1]) {
							cD.state = "InAdd";
							break;
						}
						else {
							//if max customers in add
							if (shopsBuilds[cD.pos, 0] > -1) {
								cD.state = "WalkInShop";
								break;
							}
							else {
								cD.state = "Walk";
								break;
							}
						}
					}
				}
				else {
					cD.state = "Walk";
					break;
				}
				break;
			
			// The kind flags stay set for the rest of the day (startPositionCustomers clears
			// them), so the customer skips attractions of that kind at later slots.
			case "InAdd":
				if (addsBuilds[cD.pos] == 1) {
					cD.isBench = true;
				}
				if (addsBuilds[cD.pos] == 2) {
					cD.isNewspaper = true;
				}
				if (addsBuilds[cD.pos] == 3) {
					cD.isMusic = true;
				}
				
				// The first free seat is claimed by setting its flag to 1, and only then does the
				// customer count in filledAdds. If every seat is taken the state stays "InAdd".
				DataAdds dAd = adds[cD.pos].GetComponent<DataAdds>();
				if (addsBuilds[cD.pos] == 1) {
					for (int j = 0; j < MainConstants.adds[0, 1]; j++) {
						if (dAd.placesOnBench[j, 0] == -1) {
							dAd.placesOnBench[j, 0] = 1;
							filledAdds[cD.pos]++;
							cD.placeInAdd = j;
							cD.state = "InPlaceAdd";
							break;
						}
					}
				}
				else {
					// Newspapers and music share the placesNearPressMusic seats, and the count for
					// both comes from the newspaper row of MainConstants.adds.
					for (int j = 0; j < MainConstants.adds[1, 1]; j++) {
						if (dAd.placesNearPressMusic[j, 0] == -1) {
							dAd.placesNearPressMusic[j, 0] = 1;
							filledAdds[cD.pos]++;
							cD.placeInAdd = j;
							cD.state = "InPlaceAdd";
							break;
						}
					}
				}
				break;
			
			// Walks to the claimed seat. When within 0.02, the timer starts, the matching
			// animation plays and the state moves to WalkOutAdd.
			case "InPlaceAdd":
				DataAdds dAd_ = adds[cD.pos].GetComponent<DataAdds>();
				if (addsBuilds[cD.pos] == 1) {
					Vector3 vector = new Vector3(dAd_.placesOnBench[cD.placeInAdd, 1]-customers[i].transform.position.x, dAd_.placesOnBench[cD.placeInAdd, 2]-customers[i].transform.position.y+offsetMenY, 0);
					vector.Normalize();
					Vector3 velocity = new Vector3(cD.deltaVelocity, 0, 0);
					customers[i].transform.Translate(0.15f*Time.deltaTime*vector+velocity);
					customersPB[i].transform.Translate(0.15f*Time.deltaTime*vector+velocity);
					customersSmile[i].transform.Translate(0.15f*Time.deltaTime*vector+velocity);
					
					if(findAddPlacePoint(customers[i].transform.position.x, customers[i].transform.position.y - offsetMenY, dAd_.placesOnBench[cD.placeInAdd, 1], dAd_.placesOnBench[cD.placeInAdd, 2])) {
						cD.timer = Time.time;
						customers[i].PlayAnim("Bench");
						cD.state = "WalkOutAdd";
						break;
					}
				}
				else {
					Vector3 vector = new Vector3(dAd_.placesNearPressMusic[cD.placeInAdd, 1]-customers[i].transform.position.x, dAd_.placesNearPressMusic[cD.placeInAdd, 2]-customers[i].transform.position.y+offsetMenY, 0);
					vector.Normalize();
					Vector3 velocity = new Vector3(cD.deltaVelocity, 0, 0);
					customers[i].transform.Translate(0.15f*Time.deltaTime*vector+velocity);
					customersPB[i].transform.Translate(0.15f*Time.deltaTime*vector+velocity);
					customersSmile[i].transform.Translate(0.15f*Time.deltaTime*vector+velocity);
					
					if(findAddPlacePoint(customers[i].transform.position.x, customers[i].transform.position.y - offsetMenY, dAd_.placesNearPressMusic[cD.placeInAdd, 1], dAd_.placesNearPressMusic[cD.placeInAdd, 2])) {
						cD.timer = Time.time;
						if (addsBuilds[cD.pos] == 2) {
							customers[i].PlayAnim("Press");
						}
						else {
							customers[i].PlayAnim("Music");
						}
						cD.state = "WalkOutAdd";
						break;
					}
				}
				break;
			
			case "WalkOutAdd":
				// The same money rule as shops applies: the goal gains the price capped at the
				// customer's money, while cash gains the full price.
				if (Time.time - cD.timer > MainConstants.addsTime[addsBuilds[cD.pos]-1]) {
					if (cD.curMoney - MainConstants.adds[addsBuilds[cD.pos]-1, 2] < 0) {
						goal += cD.curMoney;
					}
					else {
						goal += MainConstants.adds[addsBuilds[cD.pos]-1, 2];
					}
					
					cash += MainConstants.adds[addsBuilds[cD.pos]-1, 2];
					cashText.Text = cash + "$";
					
					progressBar.Value = (float)goal/maxGoal;
					
					goalPercentText.Text = (int)(progressBar.Value*100) + "%";
					
					cD.curMoney = Mathf.Max(0, cD.curMoney - MainConstants.adds[addsBuilds[cD.pos]-1, 2]);
					
					customersPB[i].Value = (float)cD.curMoney/cD.startMoney;
					
					customers[i].PlayAnim("Move");
					
					filledAdds[cD.pos]--;
					
					if (cD.curMoney == 0) {
						customersSmile[i].PlayAnim("Good");
						customersPB[i].Hide(true);
					}
					
					// A coin appears only for an attraction with a positive price.
					if (MainConstants.adds[addsBuilds[cD.pos]-1, 2] > 0) {
						PackedSprite coin_ = (PackedSprite) spriteManager.CreateSprite(coin, new Vector3(UnityEngine.Random.Range(placeAdds[cD.pos,0] - 0.1f, placeAdds[cD.pos,0] + 0.1f),
								placeAdds[cD.pos,1] + 0.35f, -7.6f), Quaternion.identity);
						coin_.SetDrawLayer(100);
						coin_.PlayAnim("Coin");
						AudioSource audio = (AudioSource) coin_.gameObject.GetComponent("AudioSource");
						audio.Play();
					}
					
					// The seat is released by setting its flag back to -1, so it can be claimed
					// again in InAdd.
					DataAdds dAdOut = adds[cD.pos].GetComponent<DataAdds>();
					
					if (addsBuilds[cD.pos] == 1) {
						dAdOut.placesOnBench[cD.placeInAdd, 0] = -1;
					}
					else {
						dAdOut.placesNearPressMusic[cD.placeInAdd, 0] = -1;
					}
					
					// After an attraction, the customer still tries the slot's shop; isAdds keeps
					// it from being sent back to the attraction.
					if (shopsBuilds[cD.pos, 0] > -1) {
						cD.state = "WalkInShop";
					}
					else {
						cD.state = "Walk";
					}
				}
				break;
		}
	}
	
	/// <summary>
	/// Only x is tested, 0.1 short of the next walk point, so the lane height never blocks
	/// progress. pos must be at most 8.
	/// </summary>
	private bool findWayControlPoint(float x, float y, int pos) {
		if (x > placeWalk[pos+1,0]-0.1) {
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// True inside a box around the shop entrance, 0.1 to either side in x and from 0.1 below to
	/// 0.05 above in y.
	/// </summary>
	private bool findShopControlPoint(float x, float y, int pos) {
		if (x > (placeShops[pos,0]-0.1) && x < (placeShops[pos,0]+0.1) && y > (placeShops[pos,1]-0.1) && y < (placeShops[pos,1]+0.05)) {
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// True inside a box around the attraction, 0.1 to either side in x and from 0.05 below to 0.15
	/// above in y.
	/// </summary>
	private bool findAddControlPoint(float x, float y, int pos) {
		if (x > (placeAdds[pos,0]-0.1) && x < (placeAdds[pos,0]+0.1) && y > (placeAdds[pos,1]-0.05) && y < (placeAdds[pos,1]+0.15)) {
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// True within 0.02 of a seat in both x and y, a tighter test than the slot boxes.
	/// </summary>
	private bool findAddPlacePoint(float x, float y, float placeX, float placeY) {
		if (x > (placeX-0.02f) && x < (placeX+0.02f) && y > (placeY-0.02f) && y < (placeY+0.02f)) {
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Creates every customer, smile and money bar once. Smiles sit 0.17 and bars 0.13 above the
	/// customer, and bars start full.
	/// </summary>
	private void GenerateCustomers() {
		
		float spacing = 0.2f;
		// Regular walkers queue left of walk point 0, 0.2 apart, and the first starts 0.2 short of
		// the point.
		for (int j = 0; j < MainConstants.startCountCustomers + (days-1)*MainConstants.dCustomers; j++) {
			// The lane is random within a quarter of the row gap around the midline. For example,
			// rows at 0.7 and 1.1 give lanes from 0.8 to 1.0.
			float place = addsY + (shopsY-addsY)/2 + UnityEngine.Random.Range(-(shopsY-addsY)/4, (shopsY-addsY)/4);
			
			customers[j] = (PackedSprite) spriteManager.CreateSprite(
			manPrefab[UnityEngine.Random.Range(0, manPrefab.Length)], new Vector3(placeWalk[0,0] - j*spacing - 0.2f, place + offsetMenY, -7.6f), Quaternion.identity);
			
			customersSmile[j] = (PackedSprite) spriteManager.CreateSprite(smile, new Vector3(customers[j].transform.position.x, customers[j].transform.position.y+0.17f, -7.6f), Quaternion.identity);
			
			Data cD = customers[j].GetComponent<Data>();
			cD.y = customers[j].transform.position.y + offsetMenY;
			cD.startMoney = MainConstants.startCashAtCustomer;
			cD.curMoney = MainConstants.startCashAtCustomer;
			customersPB[j] = (UIProgressBar) UnityEngine.Object.Instantiate(manPBPrefab, new Vector3(customers[j].transform.position.x, customers[j].transform.position.y+0.13f, -7.6f), Quaternion.identity);
			customersPB[j].Value = 1;
		}
		
		// Bus customers queue leftward from the bus stop's spot and stay hidden until they walk.
		for (int j = MainConstants.startCountCustomers + (days-1)*MainConstants.dCustomers; j < MainConstants.startCountCustomers + (days-1)*MainConstants.dCustomers + MainConstants.busStopCustomers; j++) {
			customers[j] = (PackedSprite) spriteManager.CreateSprite(manPrefab[UnityEngine.Random.Range(0, manPrefab.Length)], 
				new Vector3(placeAdds[0,0] - (j - MainConstants.startCountCustomers - (days-1)*MainConstants.dCustomers)*spacing, placeAdds[0,1] + offsetMenY, -7.6f), Quaternion.identity);
			
			customersSmile[j] = (PackedSprite) spriteManager.CreateSprite(smile, new Vector3(customers[j].transform.position.x, customers[j].transform.position.y+0.17f, -7.6f), Quaternion.identity);
			Data cD = customers[j].GetComponent<Data>();
			cD.isY = true;
			cD.y = placeAdds[0,1] + offsetMenY;
			cD.startMoney = MainConstants.startCashAtCustomer;
			cD.curMoney = MainConstants.startCashAtCustomer;
			customersPB[j] = (UIProgressBar) UnityEngine.Object.Instantiate(manPBPrefab, new Vector3(customers[j].transform.position.x, customers[j].transform.position.y+0.13f, -7.6f), Quaternion.identity);
			customersPB[j].Value = 1;
			
			customers[j].Hide(true);
			customersPB[j].Hide(true);
		}
	}
	
	/// <summary>
	/// Resets every customer for the next day: money, state, pos, kind flags, timer and sprite
	/// positions. The idle entries beyond today's walkers are reset as well.
	/// </summary>
	private void startPositionCustomers() {
		float spacing = 0.2f;
		
		for (int j = 0; j < MainConstants.startCountCustomers + (days-1)*MainConstants.dCustomers + MainConstants.busStopCustomers; j++) {
			Data cD = customers[j].GetComponent<Data>();
			// Money grows by dCashAtCustomer per finished day. At the end of day 1, curDay is 1,
			// so day 2's customers start with startCashAtCustomer + dCashAtCustomer.
			cD.startMoney = MainConstants.startCashAtCustomer + MainConstants.dCashAtCustomer*curDay;
			cD.curMoney = cD.startMoney;
			cD.state = "Walk";
			// Bus customers go back to the bus-stop queue hidden, with isY set so they get a fresh
			// lane once they walk past the bus stop.
			if (j >= MainConstants.startCountCustomers + (days-1)*MainConstants.dCustomers) {
				cD.isY = true;
				cD.y = placeAdds[0,1] + offsetMenY;
				customers[j].transform.position = new Vector3(placeAdds[0,0] - (j - MainConstants.startCountCustomers - (days-1)*MainConstants.dCustomers)*spacing, 
						placeAdds[0,1] + offsetMenY, -7.6f);
				
				customers[j].Hide(true);
				customersPB[j].Hide(true);
			}
			else {
				float place = addsY + (shopsY-addsY)/2 + UnityEngine.Random.Range(-(shopsY-addsY)/4, (shopsY-addsY)/4);
				customers[j].transform.position = new Vector3(placeWalk[0,0] - j*spacing - 0.2f, place + offsetMenY, -7.6f);
				customersPB[j].Hide(false);
			}
			customersSmile[j].RevertToStatic();
			
			
			
			// pos -1 makes walk point 0 the first target.
			cD.pos = -1;
			cD.isAdds = false; cD.isBench = false; cD.isMusic = false; cD.isNewspaper = false;
			cD.timer = 0;
			customersSmile[j].transform.position = new Vector3(customers[j].transform.position.x, customers[j].transform.position.y+0.17f, -7.6f);
			customersPB[j].transform.position = new Vector3(customers[j].transform.position.x, customers[j].transform.position.y+0.13f, -7.6f);
			customersPB[j].Value = 1;
		}
	}
	
	/// <summary>
	/// Starts the next day. The button is disabled until Update ends the day and sets it back to
	/// "Next".
	/// </summary>
	private void NextDayClick(ref POINTER_INFO ptr) {
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) {
			AudioSource audio = (AudioSource) ptr.targetObj.gameObject.GetComponent("AudioSource");
			audio.Play();
			
			isGoing = true;
			isAllEmpty = true;
			endDay = 0;
			butNextDay.SetToggleState("Skip");
			butNextDay.controlIsEnabled = false;
			// curDay is raised before display, so the label shows the day now running; Start
			// showed curDay+1 before any day ran.
			curDay++;
			daysText.Text = curDay + "/" + days;
			
			// Only with a bus stop built does the bus panel slide in, and the bus customers wait
			// for it (see Update).
			if (addsBuilds[0] > -1) {
				isBus = true;
				busPanelManager.BringIn(busPanel);
				StartCoroutine(DissmisBus(timeWaitBus));
			}
				
			isOnlyBus = false;
		}
		ptr.evt = POINTER_INFO.INPUT_EVENT.NO_CHANGE;
	}
	
	/// <summary>
	/// WaitForSeconds counts scaled time, so the panel's stay follows Time.timeScale.
	/// </summary>
	IEnumerator DissmisBus(float waitTime) {
		yield return new WaitForSeconds(waitTime);
		busPanelManager.Dismiss(UIPanelManager.MENU_DIRECTION.Forwards);
	}
	
	/// <summary>
	/// Switches between normal and double speed. The label names the mode that the next tap would
	/// switch to.
	/// </summary>
	private void FastClick (ref POINTER_INFO ptr) {
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) {
			AudioSource audio = (AudioSource) ptr.targetObj.gameObject.GetComponent("AudioSource");
			audio.Play();
			if (speed == 2) {
				textButFast.Text = "Fast";
				speed = 1;
				// timeWaitBus is counted in scaled time; normal speed waits the starting 30 and fast
				// mode 20. The values set here change how long the bus panel stays up.
				Time.timeScale = 1;
				timeWaitBus = 30;
			}
			else {
				textButFast.Text = "Slow";
				speed = 2;
				Time.timeScale = 2;
				timeWaitBus = 20;
			}
		}
		
	}
	
	void MenuClick (ref POINTER_INFO ptr) {
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) {
			AudioSource audio = (AudioSource) ptr.targetObj.gameObject.GetComponent("AudioSource");
			audio.Play();
		}
	}
	
	private void MuteClick (ref POINTER_INFO ptr) {
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) {
			AudioSource audio = (AudioSource) ptr.targetObj.gameObject.GetComponent("AudioSource");
			audio.Play();
			// Flips the listener volume between 0 and 1. The label reads "Mute" only at exactly 1.
			AudioListener.volume = 1-AudioListener.volume;
			if (AudioListener.volume == 1) {
				textButMute.Text = "Mute";
			}
			else {
				textButMute.Text = "Sound";
			}
		}
	}
	
	/// <summary>
	/// A time scale of 0 halts the scaled timers and the coroutine wait, and Update skips the game
	/// logic. Resuming restores the scale that was chosen with FastClick.
	/// </summary>
	private void PauseClick (ref POINTER_INFO ptr) {
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) {
			AudioSource audio = (AudioSource) ptr.targetObj.gameObject.GetComponent("AudioSource");
			audio.Play();
			if (isPause) {
				textButPause.Text = "Pause";
				Time.timeScale = speed;
			}
			else {
				textButPause.Text = "Play";
				Time.timeScale = 0;
			}
			isPause = !isPause;
		}
	}
	
	private void ExitClick (ref POINTER_INFO ptr) {
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) {
			AudioSource audio = (AudioSource) ptr.targetObj.gameObject.GetComponent("AudioSource");
			audio.Play();
			Application.LoadLevel(0);
			// The time scale is reset so that the menu scene is not left paused or fast.
			Time.timeScale = 1;
		}
	}
	
	/// <summary>
	/// Runs from FixedUpdate. It matches every build button to the current cash and refreshes each
	/// slot's occupancy bar.
	/// </summary>
	private void ButtonsStates() {
		for (int i = 0; i < addsBtn.Length; i++) {
			setStateAddsBtn(addsBtn[i], i);
		}
		
		for (int i = 0; i < shopsBtn.Length; i++) {
			setStateShopsBtn(shopsBtn[i], i);
			shopsProgressBarsPlacement(i);
		}
	}
	
	private void setStateAddsBtn(UIStateToggleBtn butAdds, int i) {
		// An unselected attraction button is enabled only when cash is strictly above the cost, so
		// cash equal to the cost still shows it disabled.
		if (butAdds.StateNum != butAdds.GetStateIndex("stop")) {
			if (cash > MainConstants.adds[i, 0]) {
				butAdds.SetToggleState("normal");
			}
			else {
				butAdds.SetToggleState("disabled");
			}
		}
		else {
			if (i == myIndexAdds) {
				if (cash > MainConstants.adds[i, 0]) {
					hideShowAdds(false, i);
				}
				else {
					hideShowAdds(true, i);
				}
			}
		}
	}
	
	/// <summary>
	/// Shop button states 1 to 3 offer levels 1 to 3, and states 4 to 6 show the same levels as
	/// unaffordable. Buttons at "End" or later are left alone.
	/// </summary>
	private void setStateShopsBtn(UIStateToggleBtn butShops, int i) {
		if (butShops.StateNum < butShops.GetStateIndex("End")) {
			int whereBuildIndex = findIndexInArrayShopsBuild(i);
		
			if (butShops.StateNum != butShops.GetStateIndex("Stop")) {
				if (whereBuildIndex > -1) {
					// The current level doubles as the index of the next level's cost. For
					// example, a level-1 shop of type i checks shops[i,0,1] and shows state 2 or
					// 5.
					if (cash > MainConstants.shops[i, 0, shopsBuilds[whereBuildIndex, 1]]) {
						butShops.SetToggleState(shopsBuilds[whereBuildIndex, 1] + 1);
					}
					else {
						butShops.SetToggleState(shopsBuilds[whereBuildIndex, 1] + 4);
					}
				}
				else {
					if (cash > MainConstants.shops[i, 0, 0]) {
						butShops.SetToggleState(1);
					}
					else {
						butShops.SetToggleState(4);
					}
				}
			}
			else {
				// For the selected button, the placement or upgrade previews are shown only while
				// cash covers the next cost.
				if (whereBuildIndex > -1) {
					if (cash > MainConstants.shops[i, 0, shopsBuilds[whereBuildIndex, 1]]) {
						hideShowShops(false, whereBuildIndex);
					}
					else {
						hideShowShops(true, whereBuildIndex);
					}
				}
				else {
					if (cash > MainConstants.shops[i, 0, 0]) {
						hideShowShops(false, whereBuildIndex);
					}
					else {
						hideShowShops(true, whereBuildIndex);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Slot i's bar is hidden while the slot is empty. Otherwise it shows occupancy against
	/// capacity (for example "2/4") at the height for the shop's level.
	/// </summary>
	private void shopsProgressBarsPlacement(int i) {
		
		if (shopsBuilds[i, 0] < 0) {
			smallProgressBar[i].Hide(true);
			textProgressBar[i].Hide(true);
		}
		else {
			// While an upgrade is selected, only the bar of that shop's slot is hidden, and the
			// other bars keep their last values.
			if (shopsBtnStateStop) {
				if (i == whereShopBuild) {
					smallProgressBar[i].Hide(true);
					textProgressBar[i].Hide(true);
				}
			}
			else {
				smallProgressBar[i].transform.position = new Vector3(smallProgressBar[i].transform.position.x, placePB[shopsBuilds[i, 1]-1], smallProgressBar[i].transform.position.z);
				smallProgressBar[i].Value = (float)filledShops[i]/MainConstants.shops[shopsBuilds[i, 0], 1, shopsBuilds[i, 1]-1];
				textProgressBar[i].Text = filledShops[i] + "/" + MainConstants.shops[shopsBuilds[i, 0], 1, shopsBuilds[i, 1]-1];
				textProgressBar[i].transform.position = new Vector3(textProgressBar[i].transform.position.x, placePB[shopsBuilds[i, 1]-1] + 0.01f, textProgressBar[i].transform.position.z);
				
				smallProgressBar[i].Hide(false);
				textProgressBar[i].Hide(false);
			}
		}
	}
	
	/// <summary>
	/// Handles taps on the four attraction build buttons: it places the tooltip, fills in the cost
	/// and note for the tapped kind, and selects or deselects that kind.
	/// </summary>
	private void AddsClickBtn(ref POINTER_INFO ptr) {
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) {
			UIStateToggleBtn adds_ = (UIStateToggleBtn)ptr.targetObj.gameObject.GetComponent(typeof(UIStateToggleBtn));
			myIndexAdds = Array.IndexOf(addsBtn, ptr.targetObj);
			tooltipAddsParent.transform.position = new Vector3(placeAddsTooltip[myIndexAdds], tooltipAddsParent.transform.position.y, tooltipAddsParent.transform.position.z);
			tooltipAddsText[0].Text = MainConstants.adds[myIndexAdds, 0] + "$";
			switch(myIndexAdds) {
				case 0: tooltipAddsText[1].Text = "Note:Bench slows down"; tooltipAddsText[2].Text = "customers"; break;
				
				case 1: tooltipAddsText[1].Text = "Note: Place where customers"; tooltipAddsText[2].Text = "can buy newspapers"; break;
				
				case 2: tooltipAddsText[1].Text = "Note: Music box attracts"; tooltipAddsText[2].Text = "customers with ads"; break;
				case 3: tooltipAddsText[1].Text = "Note: Bus stop delivers"; tooltipAddsText[2].Text = "new customers every day"; break;
			}
			// A tap on the already selected button closes the tooltip, deselects the button and
			// hides its spots.
			if (adds_.StateNum == adds_.GetStateIndex("stop")) {
				tooltipAddsPanelManager.Dismiss(UIPanelManager.MENU_DIRECTION.Forwards);
				if (cash > MainConstants.adds[myIndexAdds, 0]) {
					adds_.SetToggleState("normal");
					hideShowAdds(true, myIndexAdds);
				}
				else {
					adds_.SetToggleState("disabled");
				}
			}
			else {
				// Selecting restores the previously selected button and hides the spots.
				// setStateAddsBtn shows them again on the next physics step if the kind is
				// affordable.
				tooltipAddsPanelManager.BringIn(tooltipAddsPanel);
				updateStateAddsBtn(whatAddsBuild);
				whatAddsBuild = myIndexAdds;
				hideShowAdds(true, myIndexAdds);
				adds_.SetToggleState("stop");
			}
		}
		ptr.evt = POINTER_INFO.INPUT_EVENT.NO_CHANGE;
	}
	
	/// <summary>
	/// Handles taps on the shop build buttons in the same way as AddsClickBtn. The tooltip shows
	/// cost, capacity and price for the next level, or for level 1 if the type is not built.
	/// </summary>
	private void ShopsClickBtn(ref POINTER_INFO ptr) {
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) {
			UIStateToggleBtn shops_ = (UIStateToggleBtn)ptr.targetObj.gameObject.GetComponent(typeof(UIStateToggleBtn));
			if (shops_.StateNum < shops_.GetStateIndex("End")) {
			
				myIndexShops = Array.IndexOf(shopsBtn, ptr.targetObj);
				
				int whereBuildIndex = findIndexInArrayShopsBuild(myIndexShops);
				
				tooltipParent.transform.position = new Vector3(placeTooltip[myIndexShops], tooltipParent.transform.position.y, tooltipParent.transform.position.z);
				if (whereBuildIndex > -1) {
					tooltipText[0].Text = MainConstants.shops[myIndexShops, 0, shopsBuilds[whereBuildIndex, 1]] + "$";
					tooltipText[1].Text = MainConstants.shops[myIndexShops, 1, shopsBuilds[whereBuildIndex, 1]] + "";
					tooltipText[2].Text = MainConstants.shops[myIndexShops, 2, shopsBuilds[whereBuildIndex, 1]] + "$";
				}
				else {
					tooltipText[0].Text = MainConstants.shops[myIndexShops, 0, 0] + "$";
					tooltipText[1].Text = MainConstants.shops[myIndexShops, 1, 0] + "";
					tooltipText[2].Text = MainConstants.shops[myIndexShops, 2, 0] + "$";
				}
				
				// Records the slot of this type's shop for shopsProgressBarsPlacement, or -1 when
				// it is not built.
				whereShopBuild = whereBuildIndex;
				
				// A tap on the selected button deselects it, restores its state for the shop's
				// current level, and hides the previews.
				if (shops_.StateNum == shops_.GetStateIndex("Stop")) {
					tooltipPanelManager.Dismiss(UIPanelManager.MENU_DIRECTION.Forwards);
					shopsBtnStateStop = false;
					if (whereBuildIndex > -1) {
						stateShopBtn(myIndexShops, shopsBuilds[whereBuildIndex, 1]);
					}
					else {
						stateShopBtn(myIndexShops, 1);
					}
					whatShopsBuild = myIndexShops;
					
					hideShowShops(true, whereBuildIndex);
				}
				else {
					tooltipPanelManager.BringIn(tooltipPanel);
					if (whereBuildIndex > -1) {
						// The bar-hiding flag is set here only for an owned shop, using cash >=
						// cost, while the button states use cash > cost.
						if (cash >= MainConstants.shops[myIndexShops, 0, shopsBuilds[whereBuildIndex, 1]]) {
							shopsBtnStateStop = true;
						}
					}
					updateStateShopsBtn(whatShopsBuild);
					whatShopsBuild = myIndexShops;
					shops_.SetToggleState("Stop");
					hideShowShops(true, whereBuildIndex);
				}
			}
		}
		ptr.evt = POINTER_INFO.INPUT_EVENT.NO_CHANGE;
	}
	
	/// <summary>
	/// Shows or hides the empty attraction spots for kind myIndex. Kind 3 (the bus stop) uses only
	/// slot 0, and the other kinds use slots 1 to 7. Built spots are not touched.
	/// </summary>
	private void hideShowAdds(bool flag, int myIndex) {
		if (myIndex == 3) {
			if (addsBuilds[0] == -1) {
				adds[0].Hide(flag);
				if (!flag) {
					adds[0].SetToggleState(0);
				}
			}
			for (int i = 1; i < 8; i++) {
				if (addsBuilds[i] == -1) {
					adds[i].Hide(true);
				}
			}
		}
		else {
			if (addsBuilds[0] == -1) {
				adds[0].Hide(true);
			}
			for (int i = 1; i < 8; i++) {
				if (addsBuilds[i] == -1) {
					if (!flag) {
						// An empty spot's preview frame is kind*2, and AddsClick sets the built
						// frame kind*2+1.
						adds[i].SetToggleState(myIndex*2);
					}
					adds[i].Hide(flag);
				}
			}
		}
	}
	
	/// <summary>
	/// Each shop sprite has six states per type: type*6 + (level-1) is the built frame, and type*6
	/// + 3 + (level-1) is the preview for that level. For example, type 2 at level 1 is state 12,
	/// and its level-2 preview is 16.
	/// </summary>
	private void hideShowShops(bool flag, int whereBuildIndex) {
		if (whereBuildIndex > -1) {
			if (flag) {
				// With a built slot, flag true shows its built frame and flag false shows the next
				// level's preview. All other empty slots are hidden and built slots show their
				// built frames.
				shops[whereBuildIndex].SetToggleState(shopsBuilds[whereBuildIndex, 0]*6 + shopsBuilds[whereBuildIndex, 1] - 1);
			}
			else {
				shops[whereBuildIndex].SetToggleState(shopsBuilds[whereBuildIndex, 0]*6 + shopsBuilds[whereBuildIndex, 1] + 3);
			}
			for (int i = 0; i < 8; i++) {
				if (i != whereBuildIndex) {
					if (shopsBuilds[i, 0] == -1) {
						shops[i].Hide(true);
					}
					else {
						shops[i].SetToggleState(shopsBuilds[i, 0]*6 + shopsBuilds[i, 1] - 1);
					}
				}
			}
		}
		else {
			// With no slot built for the type, empty slots are shown or hidden as level-1 previews
			// of the selected type. Built slots are reset to their built frames only when the
			// previews are shown.
			for (int i = 0; i < 8; i++) {
				if (shopsBuilds[i, 0] == -1) {
					shops[i].Hide(flag);
					shops[i].SetToggleState(whatShopsBuild*6 + 3);
				}
				else {
					if (!flag) {
						shops[i].SetToggleState(shopsBuilds[i, 0]*6 + shopsBuilds[i, 1] - 1);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Returns the attraction button at addsIndex from the selected state to normal or disabled by
	/// cash. Any other state is left as it is.
	/// </summary>
	private void updateStateAddsBtn(int addsIndex) {
		if (addsBtn[addsIndex].StateNum == addsBtn[addsIndex].GetStateIndex("stop")) {
			if (cash > MainConstants.adds[addsIndex, 0]) {
				addsBtn[addsIndex].SetToggleState("normal");
			}
			else {
				addsBtn[addsIndex].SetToggleState("disabled");
			}
		}
	}
	
	/// <summary>
	/// Returns the last slot whose shop type equals index, or -1 if that type is built nowhere.
	/// </summary>
	private int findIndexInArrayShopsBuild(int index) {
		int whereBuildIndex = -1;
		for (int i = 0; i < 8; i++) {
			if (shopsBuilds[i, 0] == index) {
				whereBuildIndex = i;
			}
		}
		return whereBuildIndex;
	}
	
	/// <summary>
	/// shop is a level from 1 to 3. The button shows that level, or level+3 if cash is not strictly
	/// above its cost.
	/// </summary>
	private void stateShopBtn(int shopIndex, int shop) {
		if (cash > MainConstants.shops[shopIndex, 0, shop-1]) {
			shopsBtn[shopIndex].SetToggleState(shop);
		}
		else {
			shopsBtn[shopIndex].SetToggleState(shop + 3);
		}
	}
	
	/// <summary>
	/// Deselects the shop button at shopsIndex, if it is selected, to offer the next level. After
	/// level 3 the button goes to "End", which setStateShopsBtn and ShopsClickBtn then ignore.
	/// </summary>
	private void updateStateShopsBtn (int shopsIndex) {
		int whereBuildIndex = findIndexInArrayShopsBuild(shopsIndex);
		if (shopsBtn[shopsIndex].StateNum == shopsBtn[shopsIndex].GetStateIndex("Stop")) {
			if (whereBuildIndex > -1) {
				if (shopsBuilds[whereBuildIndex, 1] == 3){
					shopsBtn[shopsIndex].SetToggleState(shopsBtn[shopsIndex].GetStateIndex("End"));
				}
				else {
					stateShopBtn(shopsIndex, shopsBuilds[whereBuildIndex, 1]+1);
				}
			}
			else {
				stateShopBtn(shopsIndex, 1);
			}
		}
	}
	

	/// <summary>
	/// Places the selected attraction kind on a tapped empty spot. Spots are only shown while
	/// setStateAddsBtn finds the kind affordable.
	/// </summary>
	private void AddsClick(ref POINTER_INFO ptr) {
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) {
			tooltipAddsPanelManager.Dismiss(UIPanelManager.MENU_DIRECTION.Forwards);
			int index = Array.IndexOf(adds, ptr.targetObj);
			if (addsBuilds[index] < 0) {
				AudioSource audio = (AudioSource) ptr.targetObj.gameObject.GetComponent("AudioSource");
				audio.Play();
				
					// The kind is stored plus one, so -1 still means empty.
					addsBuilds[index] = whatAddsBuild + 1;
					cash -= MainConstants.adds[whatAddsBuild, 0];
					cashText.Text = cash + "$";
				
				// Slot 0 is the bus stop spot. It adds busCustomers to every later day's end
				// target.
				if (index == 0) {
					adds[0].SetToggleState(1);
					// Built after a day has started, the bus stop resumes the day logic, disables
					// the day button and calls in the bus.
					if (endDay > 0) {
						isGoing = true;
						butNextDay.controlIsEnabled = false;
						butNextDay.SetToggleState("Skip");
						busPanelManager.BringIn(busPanel);
						StartCoroutine(DissmisBus(timeWaitBus));
					}
					busCustomers = MainConstants.busStopCustomers;
					isBus = true;
				}
				else {
					// Other kinds show their built frame, and the remaining empty spots are
					// hidden.
					adds[index].SetToggleState(whatAddsBuild*2 + 1);
					hideShowAdds(true, -1);
				}
				updateStateAddsBtn(whatAddsBuild);
			}
		}
		ptr.evt = POINTER_INFO.INPUT_EVENT.NO_CHANGE;
	}
	
	/// <summary>
	/// Builds or upgrades the shop at a tapped slot. Only slots showing a preview respond (state%6
	/// &gt;= 3).
	/// </summary>
	private void ShopsClick(ref POINTER_INFO ptr) {
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) {
			int index = Array.IndexOf(shops, ptr.targetObj);
			if (shops[index].StateNum % 6 >= 3) {
				AudioSource audio = (AudioSource) ptr.targetObj.gameObject.GetComponent("AudioSource");
				audio.Play();
				tooltipPanelManager.Dismiss(UIPanelManager.MENU_DIRECTION.Forwards);
				shopsBtnStateStop = false;
				// Level 3 is the highest. An empty slot takes the selected type at level 1, and a
				// built slot goes up one level.
				if (shopsBuilds[index, 1] < 3) {
					if (shopsBuilds[index, 0] < 0) {
						shopsBuilds[index, 0] = whatShopsBuild;
						shopsBuilds[index, 1]++;
						shops[index].SetToggleState(whatShopsBuild*6);
					}
					else {
						shopsBuilds[index, 1]++;
						shops[index].SetToggleState(shopsBuilds[index, 0]*6 + shopsBuilds[index, 1] - 1);
					}
					// The price of the level just reached is charged. For example, going from
					// level 1 to 2 charges shops[type,0,1], the same cost the tooltip showed.
					cash -= MainConstants.shops[shopsBuilds[index, 0], 0, shopsBuilds[index, 1]-1];
					cashText.Text = cash + "$";
					updateStateShopsBtn(whatShopsBuild);
					hideShowShops(true, -1);
				}
			}
		}
		ptr.evt = POINTER_INFO.INPUT_EVENT.NO_CHANGE;
	}
}
