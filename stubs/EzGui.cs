// EZ GUI replacement (not EZ GUI): sprites, texts, controls, panels and the sprite manager, with
// only the members that src/ and the host call, written from their callers.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public interface IUIObject {
	GameObject gameObject { get; }
}

public struct POINTER_INFO {
	public enum INPUT_EVENT { NO_CHANGE, PRESS, RELEASE, TAP }

	public INPUT_EVENT evt;
	/// <summary>The control the pointer acts on.</summary>
	public IUIObject targetObj;
}

public delegate void InputDelegate(ref POINTER_INFO ptr);

/// <summary>What sprites, texts and controls share: shown or hidden, width, draw layer and drawing order.</summary>
public class EzSprite : MonoBehaviour {
	bool hidden;
	public float width;
	public int drawLayer;
	public SpriteManager manager;

	public void Hide(bool hide) {
		hidden = hide;
	}

	/// <summary>Not hidden, and under no panel that is dismissed.</summary>
	public bool IsShown() {
		for (Transform t = transform.parent; t != null; t = t.parent) {
			EzPanel panel = t.GetComponent<EzPanel>();
			if (panel != null && !panel.isIn) {
				return false;
			}
		}
		return !hidden;
	}

	public void SetDrawLayer(int layer) {
		SetDrawLayer(layer, true);
	}

	/// <summary>Sets the layer; the sprite manager re-sorts now only when updateOrder is true.</summary>
	public void SetDrawLayer(int layer, bool updateOrder) {
		drawLayer = layer;
		if (updateOrder) {
			UpdateDrawingOrder();
		}
	}

	/// <summary>Re-sorts every sprite of this sprite's manager by draw layer.</summary>
	public void UpdateDrawingOrder() {
		if (manager != null) {
			manager.sprites = manager.sprites.OrderBy(s => s.drawLayer).ToList();
		}
	}
}

public class PackedSprite : EzSprite {
	/// <summary>The animation playing or paused, null when static.</summary>
	public string animation { get; private set; }
	public int frame { get; private set; }
	public bool paused { get; private set; }

	public void PlayAnim(string name) {
		PlayAnim(name, 0);
	}

	public void PlayAnim(string name, int frame) {
		animation = name;
		this.frame = frame;
		paused = false;
	}

	public void PauseAnim() {
		paused = true;
	}

	public void RevertToStatic() {
		animation = null;
		frame = 0;
		paused = false;
	}
}

public class SpriteText : EzSprite {
	public string Text;
}

/// <summary>A control: a tap reaches its input delegates in turn while it is shown and enabled.</summary>
public class EzControl : EzSprite, IUIObject {
	public bool controlIsEnabled = true;
	List<InputDelegate> inputDelegates = new List<InputDelegate>();

	public void AddInputDelegate(InputDelegate del) {
		inputDelegates.Add(del);
	}

	/// <summary>Once a delegate sets evt to NO_CHANGE the event is passed on no further.</summary>
	public void OnInput(ref POINTER_INFO ptr) {
		if (!IsShown() || !controlIsEnabled) {
			return;
		}
		foreach (InputDelegate del in inputDelegates.ToArray()) {
			del(ref ptr);
			if (ptr.evt == POINTER_INFO.INPUT_EVENT.NO_CHANGE) {
				return;
			}
		}
	}
}

public class UIButton : EzControl {
}

public class UIProgressBar : EzControl {
	public float Value;
}

public class UIStateToggleBtn : EzControl {
	/// <summary>The state names, as the scene gives them.</summary>
	public string[] states = new string[0];
	public int StateNum { get; private set; }

	public void SetToggleState(int s) {
		StateNum = s;
	}

	public void SetToggleState(string stateName) {
		SetToggleState(GetStateIndex(stateName));
	}

	/// <summary>-1 for a name it lacks.</summary>
	public int GetStateIndex(string stateName) {
		return Array.IndexOf(states, stateName);
	}
}

/// <summary>A panel, brought in (shown with what lies under it) or dismissed.</summary>
public class EzPanel : MonoBehaviour {
	public bool isIn;
}

public class UIPanel : EzPanel {
}

public class UIBistateInteractivePanel : EzPanel {
}

public class UIPanelManager : MonoBehaviour {
	public enum MENU_DIRECTION { Forwards }

	/// <summary>Its panels, as the scene gives them.</summary>
	public EzPanel[] panels = new EzPanel[0];
	public EzPanel CurrentPanel { get; private set; }

	public void BringIn(EzPanel panel) {
		if (CurrentPanel != null) {
			CurrentPanel.isIn = false;
		}
		panel.isIn = true;
		CurrentPanel = panel;
	}

	public void Dismiss(MENU_DIRECTION direction) {
		if (CurrentPanel != null) {
			CurrentPanel.isIn = false;
			CurrentPanel = null;
		}
	}

	/// <summary>Brings in the panel after the current one, the first after the last.</summary>
	public void MoveForward() {
		BringIn(panels[(Array.IndexOf(panels, CurrentPanel) + 1) % panels.Length]);
	}
}

public class SpriteManager : MonoBehaviour {
	/// <summary>Its sprites, in drawing order.</summary>
	public List<EzSprite> sprites = new List<EzSprite>();

	/// <summary>Clones the prefab as Instantiate does and registers the clone's sprite with this manager.</summary>
	public EzSprite CreateSprite(GameObject prefab, Vector3 position, Quaternion rotation) {
		GameObject clone = (GameObject) UnityEngine.Object.Instantiate(prefab, position, rotation);
		EzSprite sprite = clone.GetComponent<EzSprite>();
		sprite.manager = this;
		sprites.Add(sprite);
		return sprite;
	}
}
