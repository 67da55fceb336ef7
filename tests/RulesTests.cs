/*
 * Play-mode tests that pin down the game's rules: which jumper types each level can spawn, how
 * meals score, how levels raise needs and shark counts, two power-ups, the local high-score list,
 * profile listing, store prices, ad removal, achievements, game-over rewards and the texts shown
 * when the server or network fails. Each test drives the game through helpers inherited from
 * PlayTest: Set writes a private field by name and Get reads one back. It then checks score,
 * teeth, prefs, labels or the fake server's answers. Tests that need an account call SignUp first,
 * and most gameplay tests call Quiet before hanging jumpers and leaping at them.
 */
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>The rules the jobs rest on, related cases grouped.</summary>
public class RulesTests : PlayTest
{
	/// <summary>
	/// Each row gives a level, every jumper type that level may produce, and one type that must
	/// turn up there; for example, level 7 must produce type 11 and nothing outside its list.
	/// </summary>
	[Theory]
	[InlineData(1, new[] { 0, 1, 2 }, 2)]
	[InlineData(4, new[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 15 }, 15)]
	[InlineData(6, new[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 15, 16 }, 16)]
	[InlineData(7, new[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 15, 16 }, 11)]
	[InlineData(9, new[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 14, 15, 16 }, 12)]
	[InlineData(11, new[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16 }, 13)]
	public void JumperTypesComeByLevel(int level, int[] allowed, int newcomer)
	{
		LoadGame();
		Set(game, "gameLevel", level);
		var j = game.JumperFabs[0].GetComponent<JumperScript>();
		var seen = new HashSet<int>();
		// 600 resets make it very likely that every allowed type, the newcomer included, appears
		// at least once, while the subset check fails on any type outside the list.
		for (int i = 0; i < 600; i++) { j.ResetJumper(false); seen.Add(j.jumperType); }
		Assert.Subset(allowed.ToHashSet(), seen);
		Assert.Contains(newcomer, seen);
	}

	[Fact]
	public void MealsScoreByTypeAndLevelTheDoublerDoublesAndCombosCount()
	{
		game = StartGame();
		Quiet();
		Set(game, "gameLevel", 2);
		Set(game, "jumpersNeeded", 100);
		// At level 2 each meal adds a base of 100 plus the type's bonus, so eating type 13 adds
		// 100 + 1000 = 1100; jumpersNeeded is set high because the level test below shows a
		// level-up happens when it reaches zero.
		foreach (var (type, bonus) in new[] { (8, 150), (10, 350), (12, 500), (13, 1000) })
		{
			int before = Score;
			LeapAt(Hang(type), 1f);
			Assert.Equal(100 + bonus, Score - before);
		}
		// With pUp1 set, a plain type-0 meal scores 200 instead of 100.
		Set(game, "pUp1", true);
		int start = Score;
		LeapAt(Hang(0), 1f);
		Assert.Equal(200, Score - start);
		// Two jumpers hung close together, so one leap at the first eats both and counts as a
		// single combo.
		var a = Hang(0, 1.3f, 0.7f);
		var b = Hang(1, 1.1f, 0.9f);
		LeapAt(a, 1f);
		Assert.True(a.ate && b.ate);
		Assert.Equal(1, game.sollavoAchievements.GetTotalCombos());
	}

	[Fact]
	public void LevelsRaiseTheNeedsTheSafeLimitTheSpeedAndTheSharks()
	{
		game = StartGame();
		Quiet();
		var needed = new Dictionary<int, int>();
		var sharks = new Dictionary<int, int>();
		// Each pass forces jumpersNeeded to 0 and clears playLevelUp, so the game levels up once
		// per short wait, and the new level's needs and maxPlayers are recorded, until level 26.
		while (game.GetGameLevel() < 26)
		{
			Set(game, "jumpersNeeded", 0);
			Set(game, "playLevelUp", false);
			Do("wait 0.05");
			needed[game.GetGameLevel()] = Get<int>(game, "jumpersNeeded");
			sharks[game.GetGameLevel()] = Get<int>(game, "maxPlayers");
		}
		// Needs start at 4 on level 2 and stay at 25 from level 24 on; sharks go to 2 at level 4
		// and to 3 at level 9.
		Assert.Equal(4, needed[2]);
		Assert.Equal(25, needed[24]);
		Assert.Equal(25, needed[26]);
		Assert.Equal(1, sharks[3]);
		Assert.Equal(2, sharks[4]);
		Assert.Equal(2, sharks[8]);
		Assert.Equal(3, sharks[9]);
		// At level 26, maxSafeJumpers is 10 and minTimer is 0.55, compared to three decimal
		// places.
		Assert.Equal(10, Get<int>(game, "maxSafeJumpers"));
		Assert.Equal(0.55f, Get<float>(game, "minTimer"), 3);
		Assert.True(game.maxShark3.activeSelf);
	}

	[Fact]
	public void TheRespawnerSkipsBadFoodFiveTimesAndChoicesCanBeUndone()
	{
		SignUp();
		GivePowerUps("0|2|1|0|0|0|0|0");
		// Selecting one power-up twice and then another checks that a choice can be undone; the
		// asserts read the stored counts after the start.
		Do("click playButton", "wait 2.5", "click powerUp3", "click powerUp3", "click powerUp2", "click powerUpStart", "wait 0.5");
		Assert.Equal(1, CryptoPlayerPrefs.GetInt("pu_respawner"));
		Assert.Equal(1, CryptoPlayerPrefs.GetInt("pu_nullifier"));
		game = UntilPlaying();
		Quiet();
		// Four instant respawns succeed and the first bad jumper (type 15) is still skipped,
		// making five; the second, after a one-second wait, leaves the shark indigested.
		for (int i = 0; i < 4; i++) Assert.True(game.InstantRespawn());
		var shark = game.playerSharks[0].GetComponent<PlayerSharkScript>();
		LeapAt(Hang(15), 0.3f);
		Assert.False(shark.IsIndigested());
		Do("wait 1");
		LeapAt(Hang(15), 0.3f);
		Assert.True(shark.IsIndigested());
	}

	[Fact]
	public void AHighScoreIsKeptOnlyWhenItBeatsOneAndTheListKeeps99()
	{
		// Each record holds five fields split by [-] and ends with [>>]; the 100 scores of 1000 to
		// 1099 are all above what a one-meal game earns.
		PlayerPrefs.SetString("localScores", string.Concat(Enumerable.Range(0, 100).Select(i => "P" + i + "[-]" + (1000 + i) + "[-]All[-]0[-]1[>>]")));
		game = StartGame();
		Quiet();
		LeapAt(Hang(0));
		SaveUntilGameOver();
		// No high-score banner appears and the list keeps all 100 entries, because the new score
		// beats none of them.
		Assert.Null(Find("goHigh"));
		Assert.Equal(100, PlayerPrefs.GetString("localScores").Split("[>>]", StringSplitOptions.RemoveEmptyEntries).Length);
		// Scores of 0 to 99 this time, so the new score of 50 beats some of them.
		PlayerPrefs.SetString("localScores", string.Concat(Enumerable.Range(0, 100).Select(i => "P" + i + "[-]" + i + "[-]All[-]0[-]1[>>]")));
		Do("click goContinueButton", "wait 0.2", "click playButton", "wait 2");
		game = UntilPlaying();
		Quiet();
		LeapAt(Hang(0));
		SaveUntilGameOver();
		Assert.NotNull(Find("goHigh"));
		var saved = PlayerPrefs.GetString("localScores").Split("[>>]", StringSplitOptions.RemoveEmptyEntries);
		// After the insert the list is sorted highest first and cut to 99, so of the 101 entries
		// the two lowest, P0 and P1, are dropped.
		Assert.Equal(99, saved.Length);
		Assert.StartsWith("P99[-]99[-]", saved[0]);
		Assert.Contains("Sharky[-]50[-][-]0[-]1", saved);
		Assert.DoesNotContain(saved, s => s.StartsWith("P0[-]") || s.StartsWith("P1[-]"));
	}

	[Fact]
	public void ProfilesAreNamedBeforeTheFirstUnderscoreAndOnlyDatFilesCount()
	{
		string dir = Path.Combine(Application.persistentDataPath, "profiles");
		Directory.CreateDirectory(dir);
		// Only the part before the first underscore is shown as the name, and the .txt file is not
		// counted.
		File.WriteAllText(Path.Combine(dir, "Mary_Jane_profile.dat"), "Mary|pw|100100");
		File.WriteAllText(Path.Combine(dir, "notes.txt"), "x");
		Do("click userLabel", "wait 0.2");
		Assert.Equal("Found 1 Profiles", Label("profilesFoundLabel"));
		Assert.Equal("Mary", Find("fileItemWidgets[0]").Texts()[0]);
		Do("click newPlayerButton", "wait 0.1", "type nameEntryLabel Ann", "click createNewButton", "wait 0.3");
		Assert.True(File.Exists(Path.Combine(dir, "Ann_profile.dat")));
		Do("click loginLaunchButton", "wait 0.2", "click userLabel", "wait 0.2", "click onlineLoginButton");
		Do("type userNameInputField 100100", "type passwordInputBox 12345", "click onlineLoginSubmitButton");
		// A five-character password gets the minimum-length message.
		Assert.Equal("Password must be a minimum of 6 characters.\n", Label("onlineLoginErrorField"));
	}

	/// <summary>
	/// Each row gives the store item index, its price in teeth, the pref key it fills and the units
	/// one purchase adds (3 for the chem item).
	/// </summary>
	[Theory]
	[InlineData(9, 75, "pu_doubler", 1)]
	[InlineData(10, 300, "pu_respawner", 1)]
	[InlineData(11, 150, "pu_nullifier", 1)]
	[InlineData(12, 200, "pu_needle", 1)]
	[InlineData(14, 350, "pu_chem", 3)]
	[InlineData(15, 400, "pu_nuke", 1)]
	public void StorePricesAndTheNotEnoughBranch(int item, int price, string key, int added)
	{
		SignUp();
		// One tooth short gets the not-enough message; after GiveTeeth(price) the purchase goes
		// through and leaves 0 teeth.
		GiveTeeth(price - 1);
		Do("click storeButton", "wait 0.2", "click StoreItemObjects[" + item + "]", "wait 0.2");
		Assert.Contains("need at least 1 more", Label("neMessage"));
		GiveTeeth(price);
		Do("click neBackButton", "wait 0.2", "click StoreItemObjects[" + item + "]", "wait 0.2", "click storeConfirmPurchaseButton", "wait 0.2");
		Assert.Equal(0, Teeth);
		Assert.Equal(added, CryptoPlayerPrefs.GetInt(key));
	}

	[Fact]
	public void AdsCanBeRemovedFor3500Teeth()
	{
		SignUp();
		GiveTeeth(3500);
		// Item 8 on the third tab turns ads off, hides that tab and is recorded in the server
		// tally.
		Do("click storeButton", "wait 0.2", "click store3Tab", "click StoreItemObjects[8]", "wait 0.2", "click storeConfirmPurchaseButton", "wait 0.2");
		Assert.Equal(0, Teeth);
		Assert.False(Script<GameSettings>().AdsAllowed());
		Assert.Null(Find("store3Tab"));
		Assert.Equal("0|0|0|0|0|0|0|1756", server.Answer("asnsTally2.php", new() { ["uid"] = PlayerPrefs.GetString("userID") }));
		Do("wait 3", "click storeBack", "wait 0.3");
		Assert.Null(Find("titleAd"));
		// The title tests show that numLaunches of 2 makes the next play show an ad, so an
		// unchanged Shown count shows ad removal holds.
		CryptoPlayerPrefs.SetInt("numLaunches", 2);
		int ads = Advertisement.Shown;
		Do("click playButton", "wait 2");
		Assert.Equal(ads, Advertisement.Shown);
	}

	[Fact]
	public void AnAchievementIsAwardedOnceWhenItsGoalIsReached()
	{
		SignUp();
		string uid = PlayerPrefs.GetString("userID");
		// Seeding the first tally at 24 makes the next meal reach the 25-jumper goal.
		server.Answer("asnsachud.php", new() { ["un"] = uid, ["tallies"] = "24|0|0|0|0|0|0|0|24|0|0|0|0" });
		Host.LoadScene("title_scene");
		Do("wait 0.3", "click playButton", "wait 2");
		game = UntilPlaying();
		Quiet();
		int teeth = Teeth;
		LeapAt(Hang(0), 1f);
		Assert.Equal("Ate 25 jumpers", Label("textLabel"));
		// Each of achievements 1 and 2 is present exactly once; that meal adds 25 to 27 teeth, and
		// a second meal adds at most 2 and no duplicate.
		Assert.Equal(1, helpers.Achievements.Count(a => a.AID == 2));
		Assert.Equal(1, helpers.Achievements.Count(a => a.AID == 1));
		int afterFirst = Teeth;
		Assert.InRange(afterFirst - teeth, 25, 27);
		LeapAt(Hang(0), 1f);
		Assert.InRange(Teeth - afterFirst, 0, 2);
		Assert.Equal(1, helpers.Achievements.Count(a => a.AID == 2));
	}

	[Fact]
	public void GameOverRewardsFromLevelFiveAndShowsAnAdEverySixthFinish()
	{
		game = StartGame();
		Quiet();
		Set(game, "gameLevel", 6);
		// With numFinishes at 5, this game over is the sixth finish and shows one ad; the seventh
		// shows none.
		CryptoPlayerPrefs.SetInt("numFinishes", 5);
		int teeth = Teeth, ads = Advertisement.Shown;
		SaveUntilGameOver();
		// The goBonus text has a two-character prefix before the number; at level 6 the bonus
		// falls in 20 to 35 and is added to teeth.
		int bonus = int.Parse(Label("goBonus").Substring(2));
		Assert.InRange(bonus, 20, 35);
		Assert.Equal(teeth + bonus, Teeth);
		Assert.Equal(ads + 1, Advertisement.Shown);
		Do("click goContinueButton", "wait 0.2", "click playButton", "wait 2");
		game = UntilPlaying();
		SaveUntilGameOver();
		Assert.Equal(ads + 1, Advertisement.Shown);
		Assert.Equal(7, CryptoPlayerPrefs.GetInt("numFinishes"));
	}

	[Fact]
	public void ServerErrorsAndNoInternetShowTheirTexts()
	{
		SignUp();
		GiveTeeth(40);
		server.Answer("asnsachud.php", new() { ["un"] = PlayerPrefs.GetString("userID"), ["tallies"] = "1|0|0|0|0|0|0|0|1|0|0|0|0" });
		Host.LoadScene("title_scene");
		Do("wait 0.3");
		// Once the fake server is disposed, the reloaded title shows the sync error but keeps the
		// local 40 teeth and the achievement loaded before.
		server.Dispose();
		Host.LoadScene("title_scene");
		Do("wait 0.3");
		Assert.Equal("0 - Error during sync", Label("teethLabel"));
		Assert.Equal(40, Teeth);
		Assert.Contains(helpers.Achievements, a => a.AID == 1);
		Do("click scoresButton", "wait 0.2", "click scoreSwap", "wait 0.2");
		Assert.Equal(new[] { "Error", "Loading", "Scores..." }, Enumerable.Range(0, 3).Select(i => Object("globalscoreContainers[" + i + "]").Texts()[1]));
		// With reachability off, the refresh spreads the message across score rows, and the title
		// shows inetMsg in place of the play button.
		Application.internetReachability = NetworkReachability.NotReachable;
		Do("click scoreRefresh", "wait 0.2");
		Assert.Equal("No", Object("globalscoreContainers[0]").Texts()[1]);
		Assert.Equal("Internet", Object("globalscoreContainers[1]").Texts()[1]);
		Do("click scoresBack", "wait 0.3");
		Assert.NotNull(Find("inetMsg"));
		Assert.Null(Find("playButton"));
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Do("click notYouButton", "wait 0.2", "click userLabel", "wait 0.2", "click onlineLoginButton");
		// With reachability back but the server gone, online login fails with an Error Retrieving
		// prefix.
		Do("type userNameInputField 100001", "type passwordInputBox secret1", "click onlineLoginSubmitButton", "wait 0.1");
		Assert.StartsWith("Error Retrieving: ", Label("onlineLoginErrorField"));
	}
}
