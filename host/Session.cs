// The host's session: opens a scene as the engine does, takes a player's typed commands and
// prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

public class Session {
	readonly TextWriter output;
	int loadFrame;

	public Session(TextWriter output) {
		this.output = output;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Engine.build = Scenes.Build;
		Engine.sceneLoading = index => PrintScreen();
		Engine.sceneLoaded = index => {
			loadFrame = Time.frameCount;
			output.WriteLine("scene " + index + " loaded");
		};
	}

	/// <summary>Opens the scene as a program just started does.</summary>
	public void Start(int scene) {
		Engine.Reset();
		Engine.LoadScene(scene);
	}

	/// <summary>Runs one command: tap NAME, frames N, key NAME or show NAME; the screen is printed after it unless the program quit.</summary>
	public void Execute(string line) {
		string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) {
			return;
		}
		string arg = words.Length > 1 ? words[1].Trim() : "";
		int count;
		KeyCode key;
		if (words[0] == "tap") {
			Tap(arg);
		}
		else if (words[0] == "frames" && int.TryParse(arg, out count)) {
			for (int i = 0; i < count && !Engine.quit; i++) {
				Engine.Frame();
			}
		}
		else if (words[0] == "key" && Enum.TryParse(arg, out key)) {
			Engine.keys.Add(key);
			Engine.Frame();
			Engine.keys.Remove(key);
		}
		else if (words[0] == "show") {
			output.WriteLine(Describe(arg));
		}
		else {
			output.WriteLine("not understood: " + line.Trim() + " (tap NAME, frames N, key Home|Escape|Menu, show NAME)");
			return;
		}
		if (!Engine.quit) {
			PrintScreen();
		}
	}

	public static GameObject Find(string name) {
		return Engine.objects.Find(o => o.name == name && !o.isPrefab);
	}

	/// <summary>PRESS then TAP to the control, then one frame, as a real tap takes at least a frame.</summary>
	void Tap(string name) {
		GameObject go = Find(name);
		EzControl control = go == null ? null : go.GetComponent<EzControl>();
		if (control == null) {
			output.WriteLine("no control " + name);
			return;
		}
		foreach (POINTER_INFO.INPUT_EVENT evt in new[] { POINTER_INFO.INPUT_EVENT.PRESS, POINTER_INFO.INPUT_EVENT.TAP }) {
			POINTER_INFO ptr = new POINTER_INFO { evt = evt, targetObj = control };
			control.OnInput(ref ptr);
		}
		Engine.Frame();
	}

	/// <summary>The shown texts, once the scene has run a frame: nothing is drawn before that.</summary>
	void PrintScreen() {
		if (Time.frameCount == loadFrame) {
			return;
		}
		foreach (GameObject go in Engine.objects) {
			SpriteText text = go.GetComponent<SpriteText>();
			if (!go.isPrefab && text != null && text.IsShown() && !string.IsNullOrEmpty(text.Text)) {
				output.WriteLine(go.name + ": " + text.Text);
			}
		}
	}

	/// <summary>What a player can see of the object; "Time" gives the time scale, the frame and the volume.</summary>
	public static string Describe(string name) {
		if (name == "Time") {
			return "Time: timeScale " + Time.timeScale + ", time " + Time.time.ToString("0.##") + ", frame " + Time.frameCount + ", volume " + AudioListener.volume;
		}
		GameObject go = Find(name);
		if (go == null) {
			return "no object " + name;
		}
		List<string> parts = new List<string>();
		EzSprite sprite = go.GetComponent<EzSprite>();
		if (sprite != null) {
			parts.Add(sprite.IsShown() ? "shown" : "hidden");
		}
		EzControl control = go.GetComponent<EzControl>();
		if (control != null) {
			parts.Add(control.controlIsEnabled ? "enabled" : "disabled");
		}
		UIStateToggleBtn toggle = go.GetComponent<UIStateToggleBtn>();
		if (toggle != null) {
			parts.Add("state " + (toggle.StateNum >= 0 && toggle.StateNum < toggle.states.Length ? toggle.states[toggle.StateNum] : "") + " (" + toggle.StateNum + ")");
		}
		PackedSprite packed = go.GetComponent<PackedSprite>();
		if (packed != null && packed.animation != null) {
			parts.Add("anim " + packed.animation + " frame " + packed.frame + (packed.paused ? " paused" : ""));
		}
		SpriteText text = go.GetComponent<SpriteText>();
		if (text != null) {
			parts.Add("text \"" + text.Text + "\"");
		}
		UIProgressBar bar = go.GetComponent<UIProgressBar>();
		if (bar != null) {
			parts.Add("value " + bar.Value.ToString("0.###"));
		}
		EzPanel panel = go.GetComponent<EzPanel>();
		if (panel != null) {
			parts.Add(panel.isIn ? "in" : "dismissed");
		}
		UIPanelManager manager = go.GetComponent<UIPanelManager>();
		if (manager != null) {
			parts.Add("current panel " + (manager.CurrentPanel == null ? "none" : manager.CurrentPanel.name));
		}
		Camera camera = go.GetComponent<Camera>();
		if (camera != null) {
			parts.Add("orthographic size " + camera.orthographicSize);
		}
		AudioSource audio = go.GetComponent<AudioSource>();
		if (audio != null) {
			parts.Add("sound " + (audio.isPlaying ? "playing" : "stopped") + ", played " + audio.playCount);
		}
		parts.Add("position " + go.transform.position);
		return name + ": " + string.Join(", ", parts);
	}
}
