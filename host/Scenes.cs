// The host's scenes: builds each scene's objects and fills the scripts' public fields, as the
// scenes do in the editor. Each object is named after its field, an array's items with their index.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class Scenes {
	static readonly string[] shopTypes = { "BigTv", "BigScreen", "LCD", "CompMouse", "WhiteBox", "SmallShop", "MediumShop", "BigShop" };

	/// <summary>
	/// Every scene gets an object named "Main Camera" with a Camera and InputGame, and the scene's
	/// own script goes on that same object, which is why the tests look the script up under that
	/// name. An index other than 0, 1 or 2 throws, and the exception reaches the catch in
	/// Program.Main, which ends with exit code 1.
	/// </summary>
	public static void Build(int index) {
		GameObject cam = new GameObject("Main Camera");
		Camera camera = cam.AddComponent<Camera>();
		cam.AddComponent<InputGame>();
		switch (index) {
			case 0:
				camera.orthographicSize = 100;
				// The 16 level buttons become objects "_butLevel[0]" to "_butLevel[15]"; the next
				// line then reuses "_loading" if Wire made it, or makes it.
				Wire(cam.AddComponent<GameLevel>(), new Dictionary<string, int> { { "_butLevel", 16 } });
				Get<SpriteText>("_loading").Text = "Loading...";
				break;
			case 1:
				camera.orthographicSize = 1;
				BuildGame(cam.AddComponent<GameManager>());
				break;
			case 2:
				Wire(cam.AddComponent<menu>(), null);
				break;
			default:
				throw new ArgumentOutOfRangeException("index", "no scene " + index);
		}
	}

	static void BuildGame(GameManager game) {
		// Every public array field of GameManager needs an entry here, or Wire throws on the
		// missing key. The 3 tooltip lines match the loop further down, and the 8 shop slots match
		// the loop over positions.
		Wire(game, new Dictionary<string, int> { { "tutorSprite", 2 }, { "manPrefab", 3 }, { "addsBtn", 4 }, { "shopsBtn", 8 }, { "adds", 8 }, { "shops", 8 },
			{ "smallProgressBar", 8 }, { "textProgressBar", 8 }, { "tooltipText", 3 }, { "tooltipAddsText", 3 } });
		MenuPanelManager menuPanels = new GameObject("MenuPanelManager").AddComponent<MenuPanelManager>();
		// With null sizes, this works only while MenuPanelManager has no public array field; one
		// would make Wire index a null dictionary.
		Wire(menuPanels, null);

		foreach (string name in new[] { "levelComplete", "loseLevel", "gameOver", "coin", "butNextDay", "butMenu", "butMenuFast", "butMenuMute", "butMenuPause", "butMenuExit" }) {
			// Called only for its side effect: it makes each named object, or finds it, and gives
			// it an AudioSource.
			Get<AudioSource>(name);
		}
		// AudioSource's Awake plays it when LoadScene awakens the scene's objects after Build
		// returns, so the music is already playing after load.
		Get<AudioSource>("backGames").playOnAwake = true;

		// The men are marked as prefabs so that frames, Awake, Session.Find and the printed screen
		// all skip them. PackedSprite is added before Data, and SpriteManager.CreateSprite takes a
		// clone's first EzSprite.
		foreach (GameObject man in game.manPrefab) {
			man.AddComponent<PackedSprite>();
			man.AddComponent<Data>();
			man.isPrefab = true;
		}
		game.smile.AddComponent<PackedSprite>();
		game.smile.isPrefab = true;
		game.coin.AddComponent<PackedSprite>();
		game.coin.AddComponent<coinTrans>();
		game.coin.isPrefab = true;
		game.manPBPrefab.gameObject.isPrefab = true;

		game.tooltipPanelManager.panels = new EzPanel[] { game.tooltipPanel };
		game.tooltipAddsPanelManager.panels = new EzPanel[] { game.tooltipAddsPanel };
		game.busPanelManager.panels = new EzPanel[] { game.busPanel };
		game.bonusPanelManager.panels = new EzPanel[] { game.bonusPanel };
		// BringIn marks only shopsPanel as in; addsPanel stays dismissed, so every sprite parented
		// under it reports IsShown false.
		menuPanels.PM.panels = new EzPanel[] { Get<UIPanel>("shopsPanel"), Get<UIPanel>("addsPanel") };
		menuPanels.PM.BringIn(menuPanels.PM.panels[0]);
		// Parents only decide what is shown: IsShown walks up the chain, and positions stay world
		// positions.
		game.tooltipPanel.transform.parent = game.tooltipParent.transform;
		game.tooltipAddsPanel.transform.parent = game.tooltipAddsParent.transform;
		for (int i = 0; i < 3; i++) {
			game.tooltipText[i].transform.parent = game.tooltipPanel.transform;
			game.tooltipAddsText[i].transform.parent = game.tooltipAddsPanel.transform;
		}
		game.busPanel.transform.position = new Vector3(-1.30f, 0, 0);

		// The order of these names is the StateNum that SetToggleState(string) picks and that
		// Describe prints.
		game.butNextDay.states = new[] { "Next", "Skip" };
		foreach (UIStateToggleBtn button in game.addsBtn) {
			button.states = new[] { "normal", "disabled", "stop" };
		}
		List<string> shopStates = new List<string>();
		// Each type adds six names in this order: 8 types give 48 states. "LCD2", for example, is
		// index 2*6+1 = 13.
		foreach (string type in shopTypes) {
			shopStates.AddRange(new[] { type + "1", type + "2", type + "3", type + "1Here", type + "2Here", type + "3Here" });
		}
		for (int i = 0; i < 8; i++) {
			// Slot 0 sits at x = -2.4 and slot 7 at x = -2.4 + 2.31 = -0.09. Shop, attraction and
			// bars of one slot share an x.
			float x = -2.4f + 0.33f*i;
			game.shopsBtn[i].states = new[] { "Lev1", "Buy1", "Buy2", "Buy3", "NoCash1", "NoCash2", "NoCash3", "Stop", "End" };
			game.shops[i].states = shopStates.ToArray();
			game.shops[i].transform.position = new Vector3(x, 1.35f, 0);
			game.shops[i].gameObject.AddComponent<AudioSource>();
			// Slot 0 repeats its two names three times so that its list has the same six indices
			// as the other slots.
			game.adds[i].states = i == 0 ? new[] { "BusStopHere", "BusStop", "BusStopHere", "BusStop", "BusStopHere", "BusStop" }
				: new[] { "BenchHere", "Bench", "PressHere", "Press", "MusicHere", "Music" };
			game.adds[i].transform.position = new Vector3(x, 0.60f, 0);
			game.adds[i].gameObject.AddComponent<DataAdds>();
			game.adds[i].gameObject.AddComponent<AudioSource>();
			game.smallProgressBar[i].transform.position = new Vector3(x, 1.42f, 0);
			game.smallProgressBar[i].width = 0.2f;
			game.textProgressBar[i].transform.position = new Vector3(x, 1.43f, 0);
		}
		game.textButFast.Text = "Fast";
		game.textButMute.Text = "Mute";
		game.textButPause.Text = "Pause";
	}

	/// <summary>Fills the script's public object fields, arrays at the sizes given, from the scene's objects of those names.</summary>
	static void Wire(MonoBehaviour script, Dictionary<string, int> sizes) {
		// Only public instance fields are filled; fields that are neither arrays nor objects or
		// components are left as they are.
		foreach (FieldInfo f in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
			if (f.FieldType.IsArray) {
				Type type = f.FieldType.GetElementType();
				Array items = Array.CreateInstance(type, sizes[f.Name]);
				for (int i = 0; i < items.Length; i++) {
					// Items are named after the field with their index. For the "shops" field of
					// size 8 these are "shops[0]" to "shops[7]", each with a component of the
					// element type.
					items.SetValue(Part(type, f.Name + "[" + i + "]"), i);
				}
				f.SetValue(script, items);
			}
			else if (f.FieldType == typeof(GameObject) || f.FieldType.IsSubclassOf(typeof(Component))) {
				f.SetValue(script, Part(f.FieldType, f.Name));
			}
		}
	}

	static T Get<T>(string name) where T : Component {
		return (T) Part(typeof(T), name);
	}

	/// <summary>The scene's object of that name, or its component of that type; either is made when missing.</summary>
	static object Part(Type type, string name) {
		// The first object with that name wins, prefabs included, so a name shared by two scripts'
		// fields gives both of them one object. GetComponent also matches subclasses; an object
		// that lacks the type gets another component added beside the ones it has.
		GameObject go = Engine.objects.Find(o => o.name == name) ?? new GameObject(name);
		if (type == typeof(GameObject)) {
			return go;
		}
		return go.GetComponent(type) ?? go.AddComponent(type);
	}
}
