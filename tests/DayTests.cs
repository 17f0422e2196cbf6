// Days played through the host: customers walk, shop and pay; the bonus, the bus, winning and
// losing a level, and the attractions' places.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts a game on scene 1 through Play and checks what the host shows or what the
/// scripts hold.
/// </summary>
public class DayTests {
	static GameManager Game() {
		// Scenes.Build puts GameManager on the camera object.
		return Play.Get<GameManager>("Main Camera");
	}

	/// <summary>A game on level 1 with this much cash after its first frame, and these taps.</summary>
	static Play Built(int cash, params string[] taps) {
		Play p = new Play(1);
		p.Do("frames 1");
		// Cash is set after the first frame, by which time Engine.Frame has run every behaviour's
		// Start.
		Game().cash = cash;
		p.Do(taps);
		return p;
	}

	[Fact]
	public void DayRunsCustomersThroughTheShopsAndEnds() {
		Play p = Built(5050, "tap shopsBtn[0]", "tap shops[0]");
		p.Do("tap butNextDay");
		Assert.Equal("Skip", Play.State("butNextDay"));
		Assert.False(Play.Get<UIStateToggleBtn>("butNextDay").controlIsEnabled);
		Assert.Equal("1/5", Play.Text("daysText"));
		// Waits until the button shows "Next" again, that is, until the day is over.
		Play.Until(() => Play.State("butNextDay") == "Next");

		Assert.True(Game().cash > 2550);
		Assert.NotEqual("0%", Play.Text("goalPercentText"));
		Assert.Equal(Game().cash + "$", Play.Text("cashText"));
		Assert.Contains(Engine.objects, o => o.name == "coin(Clone)");
		Assert.True(Play.Get<UIStateToggleBtn>("butNextDay").controlIsEnabled);
		Assert.All(Play.Customers(), c => Assert.Equal(60, c.curMoney));
		Assert.False(Play.Get<UIPanel>("bonusPanel").isIn);
		p.Do("tap butNextDay");
		Assert.Equal("2/5", Play.Text("daysText"));
	}

	[Fact]
	public void CoinRisesFromWhereItWasMadeThenStops() {
		Play p = Built(5050, "tap shopsBtn[0]", "tap shops[0]", "tap butNextDay");
		Play.Until(() => Session.Find("coin(Clone)") != null);
		Transform coin = Session.Find("coin(Clone)").transform;
		float made = coin.position.y;
		p.Do("frames 30");
		// At time scale 1, 30 frames are 0.6 s of game time.
		Assert.InRange(coin.position.y - made, 0.0499f, 0.056f);
		float top = coin.position.y;
		p.Do("frames 30");
		Assert.Equal(top, coin.position.y);
	}

	[Fact]
	public void EveryoneSpentPaysTheBonusIntoCashAndGoal() {
		// A button index and a slot index need not match here: shopsBtn[5] goes with shops[3].
		Play p = Built(1000000, "tap shopsBtn[0]", "tap shops[0]", "tap shopsBtn[1]", "tap shops[1]", "tap shopsBtn[2]", "tap shops[2]",
			"tap shopsBtn[5]", "tap shops[3]", "tap shopsBtn[6]", "tap shops[4]");
		int cash = Game().cash;
		p.Day();
		Assert.True(Play.Get<UIPanel>("bonusPanel").isIn);
		Assert.Equal("21%", Play.Text("goalPercentText"));
		// 1600/7600 is about 0.2105, which the text shows as "21%". The check compares to 4
		// decimals.
		Assert.Equal(1600f/7600f, Play.Get<UIProgressBar>("progressBar").Value, 4);
		Assert.True(Game().cash >= cash + 1000 + 20*30);
	}

	[Fact]
	public void BusPassengersComeEachDayAndJoinTheDayTheStopIsBuiltIn() {
		Play p = Built(20000, "tap addsBtn[3]", "tap adds[0]", "tap shopsBtn[0]", "tap shops[1]");
		List<Data> bus = Play.Customers().Skip(28).ToList();
		bool shown = false, shopped = false;
		// The flags accumulate with |=, so one frame in which a passenger is shown, or walks out
		// of a shop, is enough.
		p.Day(() => {
			shown |= bus.Any(c => c.GetComponent<PackedSprite>().IsShown());
			shopped |= bus.Any(c => c.state == "WalkOutShop");
		});
		Assert.True(shown && shopped);
		Assert.False(Play.Get<UIPanel>("busPanel").isIn);
		p.Do("tap butMenuFast", "tap butMenuFast");
		float start = Time.time;
		p.Do("tap butNextDay");
		Assert.True(Play.Get<UIPanel>("busPanel").isIn);
		Play.Until(() => !Play.Get<UIPanel>("busPanel").isIn);
		// This is game time, 30 s give or take a frame's worth; Time.time grows 0.02 s times
		// timeScale each frame.
		Assert.InRange(Time.time - start, 29.99f, 30.03f);

		// Here the stop is built 100 frames into a day, and its passengers must all reach pos >= 0
		// at once in some frame before the day ends.
		p = Built(5050, "tap butNextDay", "frames 100", "tap addsBtn[3]", "tap adds[0]");
		Assert.True(Play.Get<UIPanel>("busPanel").isIn);
		bus = Play.Customers().Skip(28).ToList();
		bool walked = false;
		Play.Until(() => Play.State("butNextDay") == "Next", () => walked |= bus.All(c => c.pos >= 0));
		Assert.True(walked);
	}

	[Fact]
	public void ReachingTheGoalCompletesTheLevelAndUnlocksTheNext() {
		Play p = new Play(1);
		p.Do("frames 1", "tap shopsBtn[0]", "tap shops[0]");
		PackedSprite complete = Play.Get<PackedSprite>("levelComplete"), black = Play.Get<PackedSprite>("black");
		AudioSource music = Play.Get<AudioSource>("backGames");
		Assert.True(music.isPlaying);
		int shown = 0;
		p.Day();
		p.Do("tap shopsBtn[1]", "tap shops[1]");
		p.Day();
		p.Day();
		p.Day();
		p.Do("tap shopsBtn[0]", "tap shops[0]");
		// This records the first frame in which levelComplete is shown; once shown is non-zero it
		// keeps that value.
		p.Day(() => shown = shown == 0 && complete.IsShown() ? Time.frameCount : shown);
		Play.Until(() => Engine.scene == 0);
		Assert.True(shown > 0 && black.IsShown() && !music.isPlaying);
		Assert.Equal(shown + 100, Time.frameCount);
		Assert.Equal(1, PlayerPrefs.GetInt("level", 0));
		// Level select's Start runs only in its first frame, so the button is checked after one.
		p.Do("frames 1");
		Assert.True(Play.Get<UIButton>("_butLevel[1]").controlIsEnabled);
	}

	[Fact]
	public void LastDayBelowTheGoalLosesAndReturnsToLevelSelect() {
		Play p = new Play(1);
		p.Do("frames 1");
		PackedSprite lose = Play.Get<PackedSprite>("loseLevel"), black = Play.Get<PackedSprite>("black");
		AudioSource music = Play.Get<AudioSource>("backGames");
		for (int day = 1; day <= 5; day++) {
			Assert.False(lose.IsShown());
			p.Day();
		}
		Assert.True(lose.IsShown() && black.IsShown() && !music.isPlaying);
		int lost = Time.frameCount;
		Play.Until(() => Engine.scene == 0);
		Assert.Equal(lost + 100, Time.frameCount);
		Assert.Equal(0, PlayerPrefs.GetInt("level", 0));
	}

	/// <summary>Plays a day; per attraction slot, how many customers took a place there.</summary>
	static int[] PlacesTaken(Play p) {
		// A customer not seen before reads a null state, so one first seen already in InPlaceAdd
		// counts as taking a place.
		int[] taken = new int[8];
		Dictionary<Data, string> before = new Dictionary<Data, string>();
		p.Day(() => {
			foreach (Data c in Play.Customers()) {
				string state;
				before.TryGetValue(c, out state);
				if (c.state == "InPlaceAdd" && state != "InPlaceAdd") {
					taken[c.pos]++;
				}
				before[c] = c.state;
			}
		});
		return taken;
	}

	[Fact]
	public void AttractionsKeepTakingCustomersDayAfterDay() {
		Play p = Built(100000, "tap addsBtn[0]", "tap adds[1]", "tap addsBtn[1]", "tap adds[2]", "tap addsBtn[2]", "tap adds[3]");
		for (int day = 1; day <= 3; day++) {
			int[] taken = PlacesTaken(p);
			Assert.True(taken[1] > 0 && taken[2] > 0 && taken[3] > 0, "day " + day + ": " + string.Join(",", taken));
		}
	}

	[Fact]
	public void CustomersLeaveAFullShopForItsBenchOnlyWhileASeatIsFree() {
		Play p = Built(1000000, "tap addsBtn[3]", "tap adds[0]", "tap addsBtn[0]", "tap adds[1]", "tap shopsBtn[3]", "tap shops[1]");
		float[,] seats = Play.Get<DataAdds>("adds[1]").placesOnBench;
		Dictionary<Data, string> before = new Dictionary<Data, string>();
		// taken counts the seats held before each frame: with all three held and nobody leaving the
		// bench in that frame, it was full all through the frame.
		int taken = 0, detours = 0;
		p.Day(() => {
			List<Data> atBench = Play.Customers().FindAll(c => c.pos == 1 && before.ContainsKey(c));
			// A seat freed in this frame makes a detour to a bench that was full legitimate.
			bool left = atBench.Exists(c => before[c] == "WalkOutAdd" && c.state != "WalkOutAdd");
			foreach (Data c in atBench) {
				if (before[c] == "WalkInShop" && c.state == "WalkInAdd") {
					detours++;
					Assert.False(taken == 3 && !left, "a customer left the full shop for the full bench");
				}
			}
			foreach (Data c in Play.Customers()) {
				before[c] = c.state;
			}
			taken = Enumerable.Range(0, 3).Count(j => seats[j, 0] == 1);
		});
		// At least one detour must occur, or the check above proves nothing.
		Assert.True(detours > 0);
	}
}
