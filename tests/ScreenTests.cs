// The level select, the title menu, the screen size and the Android keys, played through the host.
using UnityEngine;
using Xunit;

public class ScreenTests {
	[Fact]
	public void FreshSaveShowsTheIntroAndOpensOnlyTheFirstLevel() {
		// A fresh save shows the intro dialog, no fade or loading text, and level 1's 5 days and
		// 7600$ goal.
		Play p = new Play(0);
		p.Do("frames 1");
		Assert.True(Play.Shown("_startDialog") && Play.Shown("_butStartGame"));
		Assert.False(Play.Shown("black") || Play.Shown("_loading"));
		Assert.Equal(new[] { "1", "5", "7600$" }, new[] { Play.Text("_level"), Play.Text("_days"), Play.Text("_goal") });
		p.Do("tap _butStartGame");
		Assert.False(Play.Shown("_startDialog") || Play.Shown("_butStartGame"));

		// Tapping the second level button leaves scene 0 open.
		p.Do("tap _butLevel[1]");
		Assert.Equal(0, Engine.scene);
		// Kept by reference so they can be checked after scene 1 loads; _currLevel is set to -1 so
		// the tap must write 0.
		PackedSprite black = Play.Get<PackedSprite>("black");
		SpriteText loading = Play.Get<SpriteText>("_loading");
		GameLevel._currLevel = -1;
		p.Do("tap _butLevel[0]");
		Assert.True(black.IsShown() && loading.IsShown());
		Assert.Equal(0, GameLevel._currLevel);
		Assert.Equal(1, Engine.scene);
	}

	[Fact]
	public void SavedLevelUnlocksTheLevelsUpToIt() {
		// Saved level 2 skips the intro, enables buttons 0 to 2 of the 16, and shows the third
		// level's 10 days and 42000$ goal.
		Play p = new Play(0, savedLevel: 2);
		p.Do("frames 1");
		Assert.False(Play.Shown("_startDialog") || Play.Shown("_butStartGame"));
		for (int i = 0; i < 16; i++) {
			Assert.Equal(i <= 2, Play.Get<UIButton>("_butLevel[" + i + "]").controlIsEnabled);
		}
		Assert.Equal(new[] { "3", "10", "42000$" }, new[] { Play.Text("_level"), Play.Text("_days"), Play.Text("_goal") });
		p.Do("tap _butLevel[3]");
		Assert.Equal(0, Engine.scene);
		p.Do("tap _butLevel[2]");
		Assert.Equal(2, GameLevel._currLevel);
		Assert.Equal(1, Engine.scene);
	}

	[Fact]
	public void TitleMenuStartLoadsTheGame() {
		Play p = new Play(2);
		p.Do("frames 1", "tap startButton");
		Assert.Equal(1, Engine.scene);
	}

	[Fact]
	public void WideScreenScalesTheCameraOnAwakeThenOnTheFirstFrame() {
		// At 1600 by 960 the camera size is halved by the first frame, within three decimals: 200
		// to 100 in scene 0, 2 to 1 in scene 1, and 100 again after exiting to scene 0.
		new Play(0, width: 1600, height: 960);
		Assert.Equal(200, Play.Get<Camera>("Main Camera").orthographicSize);
		Engine.Frame();
		Assert.Equal(100, Play.Get<Camera>("Main Camera").orthographicSize, 3);

		Play p = new Play(1, width: 1600, height: 960);
		Assert.Equal(2, Play.Get<Camera>("Main Camera").orthographicSize);
		Engine.Frame();
		Assert.Equal(1, Play.Get<Camera>("Main Camera").orthographicSize, 3);

		p.Do("tap butMenuExit", "frames 1");
		Assert.Equal(0, Engine.scene);
		Assert.Equal(100, Play.Get<Camera>("Main Camera").orthographicSize, 3);
	}

	[Fact]
	public void AndroidKeysQuit() {
		// Home, Escape and Menu each quit scene 1 on Android, which every Play sets; switched to
		// LinuxPlayer afterwards, Escape does not quit.
		foreach (string key in new[] { "Home", "Escape", "Menu" }) {
			Play p = new Play(1);
			p.Do("frames 1", "key " + key);
			Assert.True(Engine.quit, key);
		}
		Play desktop = new Play(0);
		Application.platform = RuntimePlatform.LinuxPlayer;
		desktop.Do("key Escape");
		Assert.False(Engine.quit);
	}
}
