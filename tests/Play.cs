// Drives the host's scenes as a player does, for the tests: typed commands, frames, and a look at
// the objects the screen shows.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public class Play {
	public readonly StringWriter output = new StringWriter();
	public readonly Session session;

	/// <summary>Opens the scene on a save of its own (savedLevel -1: fresh), on level, and runs its first frame.</summary>
	public Play(int scene, int level = 0, int savedLevel = -1, int width = 800, int height = 480) {
		PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "shopstreet-test-" + Guid.NewGuid() + ".txt");
		if (savedLevel >= 0) {
			PlayerPrefs.SetInt("level", savedLevel);
		}
		UnityEngine.Random.InitState(7);
		Screen.width = width;
		Screen.height = height;
		Application.platform = RuntimePlatform.Android;
		GameLevel._currLevel = level;
		session = new Session(output);
		session.Start(scene);
	}

	public void Do(params string[] commands) {
		foreach (string command in commands) {
			session.Execute(command);
		}
	}

	public static T Get<T>(string name) where T : Component {
		return Session.Find(name).GetComponent<T>();
	}

	public static bool Shown(string name) {
		return Get<EzSprite>(name).IsShown();
	}

	public static string State(string name) {
		UIStateToggleBtn button = Get<UIStateToggleBtn>(name);
		return button.states[button.StateNum];
	}

	public static string Text(string name) {
		return Get<SpriteText>(name).Text;
	}

	/// <summary>The customers made in the game scene, walkers first, then the bus passengers.</summary>
	public static List<Data> Customers() {
		List<Data> customers = new List<Data>();
		foreach (GameObject go in Engine.objects) {
			if (go.name.StartsWith("manPrefab[") && go.name.EndsWith("(Clone)")) {
				customers.Add(go.GetComponent<Data>());
			}
		}
		return customers;
	}

	/// <summary>Runs frames, calling each after every one, until done; fails past 20000 frames.</summary>
	public static void Until(Func<bool> done, Action each = null) {
		for (int i = 0; !done(); i++) {
			Xunit.Assert.True(i < 20000, "not reached in 20000 frames");
			Engine.Frame();
			if (each != null) {
				each();
			}
		}
	}

	/// <summary>Taps Next Day and runs frames until the day is over or another scene loads.</summary>
	public void Day(Action each = null) {
		int scene = Engine.scene;
		Do("tap butNextDay");
		Until(() => Engine.scene != scene || State("butNextDay") == "Next", () => {
			if (each != null && Engine.scene == scene) {
				each();
			}
		});
	}
}
