// The game scene before a day runs: its start, the tutorial, building shops and attractions, the
// menu bar and the attractions panel, played through the host.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class GameTests {
	/// <summary>
	/// Fetches the GameManager on the main camera so tests can set cash directly.
	/// </summary>
	static GameManager Game() {
		return Play.Get<GameManager>("Main Camera");
	}

	[Fact]
	public void GameStartsWithItsCashDaysAndCustomers() {
		Play p = new Play(1);
		p.Do("frames 1");
		Assert.Equal(new[] { "5050$", "1/5", "0%" }, new[] { Play.Text("cashText"), Play.Text("daysText"), Play.Text("goalPercentText") });
		List<Data> customers = Play.Customers();
		// 38 customers exist; the first 28 (20 + 4*2) start shown and the last 10 start hidden.
		Assert.Equal(20 + 4*2 + 10, customers.Count);
		for (int i = 0; i < customers.Count; i++) {
			Assert.Equal(i < 28, customers[i].GetComponent<PackedSprite>().IsShown());
		}
		foreach (string screen in new[] { "levelComplete", "loseLevel", "gameOver", "black" }) {
			Assert.False(Play.Shown(screen), screen);
		}
	}

	[Fact]
	public void TutorialPagesWrapAndSkipHidesIt() {
		Play p = new Play(1);
		p.Do("frames 1");
		for (int tap = 1; tap <= 12; tap++) {
			p.Do("tap nextTutorialBtn");
			// Eleven pages wrap: 0 to 5 are frames of tutorSprite[0], 6 to 10 are frames 0 to 4 of
			// tutorSprite[1]; tap 7 gives frame 1 of the second sprite, tap 11 returns to page 0.
			int page = tap % 11;
			string shown = page < 6 ? "tutorSprite[0]" : "tutorSprite[1]";
			Assert.True(Play.Shown(shown));
			Assert.False(Play.Shown(page < 6 ? "tutorSprite[1]" : "tutorSprite[0]"));
			Assert.Equal(page < 6 ? page : page - 6, Play.Get<PackedSprite>(shown).frame);
		}
		p.Do("tap skipTutorialBtn");
		foreach (string name in new[] { "tutorSprite[0]", "tutorSprite[1]", "skipTutorialBtn", "nextTutorialBtn" }) {
			Assert.False(Play.Shown(name), name);
		}

		// On level 1 no tutorial shows at all.
		new Play(1, level: 1).Do("frames 1");
		foreach (string name in new[] { "tutorSprite[0]", "tutorSprite[1]", "skipTutorialBtn", "nextTutorialBtn" }) {
			Assert.False(Play.Shown(name), name);
		}
	}

	[Fact]
	public void ShopIsBuiltThenUpgradedToItsEnd() {
		Play p = new Play(1);
		p.Do("frames 1", "tap shopsBtn[0]");
		// Tapping the first shop button shows its tooltip, turns the button to Stop and offers all
		// 8 slots.
		Assert.Equal(new[] { "2500$", "4", "50$" }, new[] { Play.Text("tooltipText[0]"), Play.Text("tooltipText[1]"), Play.Text("tooltipText[2]") });
		Assert.True(Play.Shown("tooltipText[0]"));
		Assert.Equal("Stop", Play.State("shopsBtn[0]"));
		for (int i = 0; i < 8; i++) {
			Assert.True(Play.Shown("shops[" + i + "]"));
			Assert.Equal("BigTv1Here", Play.State("shops[" + i + "]"));
		}
		// Building on slot 2 spends 2500$ of 5050$, hides the other slots and the tooltip, and
		// leaves NoCash2 with 2550$ against the next 5000$ price.
		p.Do("tap shops[2]");
		Assert.Equal("2550$", Play.Text("cashText"));
		Assert.Equal("BigTv1", Play.State("shops[2]"));
		Assert.False(Play.Shown("shops[0]") || Play.Shown("tooltipText[0]"));
		Assert.Equal("0/4", Play.Text("textProgressBar[2]"));
		Assert.Equal("NoCash2", Play.State("shopsBtn[0]"));

		// With 20000$, levels 2 and 3 cost 5000$ and 7500$, leaving 7500$; the target grows from
		// 0/4 to 0/12 and the button stays at End even when tapped again.
		Game().cash = 20000;
		p.Do("tap shopsBtn[0]");
		Assert.Equal("5000$", Play.Text("tooltipText[0]"));
		Assert.Equal("BigTv2Here", Play.State("shops[2]"));
		p.Do("tap shops[2]", "tap shopsBtn[0]", "tap shops[2]");
		Assert.Equal("7500$", Play.Text("cashText"));
		Assert.Equal("BigTv3", Play.State("shops[2]"));
		Assert.Equal("0/12", Play.Text("textProgressBar[2]"));
		Assert.Equal("End", Play.State("shopsBtn[0]"));
		p.Do("tap shopsBtn[0]");
		Assert.Equal("End", Play.State("shopsBtn[0]"));

		// A second tap cancels: the button returns to Buy1, no slot shows and no cash is spent.
		p.Do("tap shopsBtn[1]", "tap shopsBtn[1]");
		Assert.Equal("Buy1", Play.State("shopsBtn[1]"));
		Assert.False(Play.Shown("shops[0]") || Play.Shown("tooltipText[0]"));
		Assert.Equal("7500$", Play.Text("cashText"));
	}

	[Fact]
	public void AttractionsAreBuiltOnTheirSlots() {
		Play p = new Play(1);
		// The 150$ bench is offered on slots 1 to 7, not on slot 0.
		p.Do("frames 1", "tap addsBtn[0]");
		Assert.Equal(new[] { "150$", "Note:Bench slows down" }, new[] { Play.Text("tooltipAddsText[0]"), Play.Text("tooltipAddsText[1]") });
		Assert.False(Play.Shown("adds[0]"));
		for (int i = 1; i < 8; i++) {
			Assert.Equal("BenchHere", Play.State("adds[" + i + "]"));
			Assert.True(Play.Shown("adds[" + i + "]"));
		}
		// Placing it leaves 4900$, hides the other slots and resets the button to normal.
		p.Do("tap adds[3]");
		Assert.Equal("4900$", Play.Text("cashText"));
		Assert.Equal("Bench", Play.State("adds[3]"));
		Assert.False(Play.Shown("adds[1]"));
		Assert.Equal("normal", Play.State("addsBtn[0]"));

		// A press on slot 4 costs 1000$ (4900 to 3900); the third button tapped twice cancels,
		// hiding slot 5.
		p.Do("tap addsBtn[1]", "tap adds[4]", "tap addsBtn[2]", "tap addsBtn[2]");
		Assert.Equal("3900$", Play.Text("cashText"));
		Assert.Equal("Press", Play.State("adds[4]"));
		Assert.False(Play.Shown("adds[5]"));
		Assert.Equal("normal", Play.State("addsBtn[2]"));
		// Music costs 800$, leaving 3100$.
		p.Do("tap addsBtn[2]", "tap adds[5]");
		Assert.Equal("3100$", Play.Text("cashText"));
		Assert.Equal("Music", Play.State("adds[5]"));

		// The 5000$ bus stop goes only on slot 0; from 5050$ it leaves 50$ and its button ends
		// disabled.
		Game().cash = 5050;
		p.Do("tap addsBtn[3]");
		Assert.Equal("5000$", Play.Text("tooltipAddsText[0]"));
		Assert.Equal("BusStopHere", Play.State("adds[0]"));
		Assert.True(Play.Shown("adds[0]"));
		Assert.False(Play.Shown("adds[1]"));
		p.Do("tap adds[0]");
		Assert.Equal("50$", Play.Text("cashText"));
		Assert.Equal("BusStop", Play.State("adds[0]"));
		Assert.Equal("disabled", Play.State("addsBtn[3]"));
	}

	[Fact]
	public void MenuBarSetsSpeedSoundAndPauseAndExits() {
		Play p = new Play(1);
		// Labels name the next action: Fast sets Time.timeScale to 2 and shows Slow; Mute sets
		// AudioListener.volume to 0 and shows Sound.
		p.Do("frames 1", "tap butMenuFast");
		Assert.Equal("Slow", Play.Text("textButFast"));
		Assert.Equal(2, Time.timeScale);
		p.Do("tap butMenuFast");
		Assert.Equal("Fast", Play.Text("textButFast"));
		Assert.Equal(1, Time.timeScale);

		p.Do("tap butMenuMute");
		Assert.Equal("Sound", Play.Text("textButMute"));
		Assert.Equal(0, AudioListener.volume);
		p.Do("tap butMenuMute");
		Assert.Equal("Mute", Play.Text("textButMute"));
		Assert.Equal(1, AudioListener.volume);

		// Pausing in fast mode freezes Time.time over 10 frames; resuming restores a scale of 2,
		// not 1.
		p.Do("tap butMenuFast", "tap butMenuPause");
		Assert.Equal("Play", Play.Text("textButPause"));
		float time = Time.time;
		p.Do("frames 10");
		Assert.Equal(time, Time.time);
		p.Do("tap butMenuPause");
		Assert.Equal("Pause", Play.Text("textButPause"));
		Assert.Equal(2, Time.timeScale);

		// The menu button plays its sound once; exit loads scene 0 and resets the scale to 1.
		p.Do("tap butMenu");
		Assert.Equal(1, Play.Get<AudioSource>("butMenu").playCount);
		p.Do("tap butMenuExit");
		Assert.Equal(0, Engine.scene);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void AttractionsButtonMovesItsPanelManagerForward() {
		Play p = new Play(1);
		// Fetched before the first frame; each btnAdds tap toggles between addsPanel and
		// shopsPanel.
		UIPanelManager manager = Play.Get<MenuPanelManager>("MenuPanelManager").PM;
		p.Do("frames 1", "tap btnAdds");
		Assert.Equal("addsPanel", manager.CurrentPanel.name);
		p.Do("tap btnAdds");
		Assert.Equal("shopsPanel", manager.CurrentPanel.name);
	}
}
