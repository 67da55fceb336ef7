/*
 * Plays the gameplay scene end to end. Each test signs a player up or starts a game, then drives
 * it with the text commands Do hands to the start program: tap x y, wait seconds, click name, key
 * K. Quiet must run after game is set; it stops new jumpers and clears the air, so that Hang can
 * place one chosen jumper and LeapAt can tap 0.7 to its right at water level. Set and Get reach
 * private fields by reflection to skip slow play. Results are read from UI labels, scene objects,
 * both preference stores and the test's own GameServer, whose Answer is called directly without
 * HTTP.
 */
using UnityEngine;

/// <summary>One short test a gameplay job, played through the start program.</summary>
public class GameJobsTests : PlayTest
{
	[Fact]
	public void ALeapEatsAJumperAndAnEmptyOneCosts()
	{
		game = StartGame();
		Quiet();
		int teeth = Teeth;
		// The jumper hangs at (-0.7, 0.7), so LeapAt taps the water at (0.00, -1.2), straight
		// under it.
		var j = Hang(0, -0.7f);
		UnityEngine.Random.seed = 495; // its first 671 draws are all >= 0.01: AwardTooth's 1-in-100 skip cannot come
		LeapAt(j);
		Assert.True(j.ate);
		Assert.Equal(50, Score);
		Do("wait 0.3");
		Assert.True(Teeth > teeth + 5); // First Bite's 5 and the tooth
		Assert.Contains(Host.SceneObjects(), g => g.GetComponent<toothAwardScript>()?.IsReady() == false);
		Assert.True(game.hungerBar.fillAmount > 0f);
		// Quiet has cleared the air, so the leap at (3, -2) meets nothing; the score falling from
		// 50 to 35 shows an empty leap costs 15 here.
		Do("wait 1", "tap 3 -2", "wait 1");
		Assert.Equal(35, Score);
		// Two more empty leaps make three in a row, after which one of the StopX markers must be
		// in use.
		Do("tap 3 -2", "tap 3 -2", "wait 0.1");
		Assert.Contains(game.StopX, x => x.GetComponent<stopXScript>().IsInUse());
	}

	[Fact]
	public void OwnedPowerUpsCanBeChosenAndStartUsesThemUp()
	{
		SignUp();
		// By the power-up order GivePowerUps uses, this owns one doubler (powerUp1) and one needle
		// (powerUp4), and no respawner, so powerUp2 stays disabled.
		GivePowerUps("1|0|0|1|0|0|0|0");
		Do("click playButton", "wait 2.5");
		Assert.Equal("Available: 1", Label("powerUp1Label"));
		Assert.Equal("Available: 1", Label("powerUp4Label"));
		Assert.False(Find("powerUp2").GetComponent<UIButton>().isEnabled);
		game = Script<gamePlayScript>();
		Do("click powerUp1", "wait 0.1");
		Assert.Equal(game.pUpChecked, game.powerUp1Check.sprite2D);
		Do("click powerUpStart", "wait 0.5");
		// Only the chosen doubler is used up (1 to 0); the needle was not ticked and keeps its
		// count of 1.
		Assert.Equal(0, CryptoPlayerPrefs.GetInt("pu_doubler"));
		Assert.Equal(1, CryptoPlayerPrefs.GetInt("pu_needle"));
		Assert.Null(Find("powerUpPanel"));
		Assert.True(game.airlinerObject.GetComponent<airlinerScript>().al_plane.transform.localPosition.x > -12f);
	}

	[Fact]
	public void TheIntroEndsInANewGame()
	{
		SignUp();
		// The checks below run 2 s, 5 s and 10 s after the click, so each Do adds to the intro's
		// clock.
		Do("click playButton", "wait 2");
		game = Script<gamePlayScript>();
		var airliner = game.airlinerObject.GetComponent<airlinerScript>();
		Assert.True(game.mainCam.transform.position.y > 50f);
		Do("wait 3");
		Assert.True(airliner.al_boom.GetComponent<ParticleSystem>().isPlaying);
		Assert.All(airliner.jumpers, g => Assert.True(g.activeSelf));
		Assert.Equal(0f, game.airlinerObject.transform.position.x);
		Assert.False(game.BiPlane.activeSelf || game.UFO.activeSelf);
		float jumperY = airliner.jumpers[0].transform.position.y;
		Do("wait 5");
		Assert.True(airliner.jumpers[0].transform.position.y < jumperY);
		Assert.True(game.IsPlaying());
		// Compared to one decimal place, so the camera only has to be back near height 0.
		Assert.Equal(Vector3.zero.y, game.mainCam.transform.position.y, 1);
		Assert.NotNull(Find("chompObject"));
		Assert.Equal("1", game.levelLabel.GetComponent<EasyFontTextMesh>().Text);
		Assert.Equal("0 / 3  Max", Label("ngui_safe"));
	}

	[Fact]
	public void JumpersFallSwimAndAreSavedOnTheIsland()
	{
		game = StartGame();
		// No Quiet here, so the game's own jumpers fall and swim. The loop is bounded at 600 steps
		// of 0.1 s, a minute of game time.
		for (int i = 0; i < 600 && game.islandGuys[0].activeSelf == false; i++) Do("wait 0.1");
		Assert.True(game.islandGuys[0].activeSelf);
		var guy = game.islandGuys[0].GetComponent<IslandGuyScript>();
		Assert.Equal(guy.swimmerHeads[guy.headColor], guy.headSR.sprite);
		Do("wait 0.05");
		// Counts every active island guy instead of assuming one, so the label check holds even if
		// another swimmer has landed during the waits.
		int saved = game.islandGuys.Count(g => g.activeSelf);
		Assert.Equal(saved + " / 3  Max", Label("ngui_safe"));
		Assert.Contains(Host.SceneObjects(), g => g.name.StartsWith("fireWorksPrefabs"));
	}

	[Fact]
	public void EatingEnoughLevelsUp()
	{
		game = StartGame();
		Quiet();
		// Each pass takes a free jumper at (1.3, 0.7) and leaps at x 2.00. Three meals take level
		// 1 to level 2.
		for (int i = 0; i < 3; i++) LeapAt(Hang(0));
		Do("wait 0.5");
		Assert.Equal(2, game.GetGameLevel());
		Assert.Equal("2", game.levelLabel.GetComponent<EasyFontTextMesh>().Text);
		Assert.Equal(4, Get<int>(game, "jumpersNeeded"));
		Assert.Equal(1.65f, Get<float>(game, "minTimer"), 2);
		Assert.False(game.BiPlane.activeSelf);
		// Zeroing the private jumpersNeeded makes the game level up within each 4 s wait, so three
		// passes go from level 2 to 5 without feeding.
		for (int level = 3; level <= 5; level++) { Set(game, "jumpersNeeded", 0); Do("wait 4"); }
		Assert.Equal(5, game.GetGameLevel());
		Assert.True(game.BiPlane.activeSelf);
		Assert.True(game.maxShark2.activeSelf);
		Assert.False(game.maxShark3.activeSelf);
		Assert.True(game.UFO.activeSelf);
	}

	[Fact]
	public void BadFoodDisposesOfTheShark()
	{
		game = StartGame();
		Quiet();
		// A type 15 jumper is bad food. The shorter 0.3 s wait reads the indicator before the
		// shark is gone.
		LeapAt(Hang(15), 0.3f);
		Assert.Equal("Indigestion", game.sharkIndicatorLabels[0].text);
		Assert.Equal(game.sharkDisposedSprites[1], game.sharkIndicatorSprites[0].sprite2D);
		Do("wait 5");
		Assert.False(game.playerSharks[0].GetComponent<PlayerSharkScript>().inUse);
		LeapAt(Hang(16), 0.5f);
		Assert.Equal("Respawning", game.sharkIndicatorLabels[0].text);
		Do("wait 5");
		// Calls the drop directly instead of waiting for the biplane to carry a decoy.
		game.DropPlaneDecoy(new Vector3(2f, 2f, 0f));
		var decoy = game.PlaneDecoys.First(d => d.GetComponent<decoyScript>().IsInUse());
		// At most 300 steps of 0.02 s (6 s) for the decoy to sink to -2.2.
		for (int i = 0; i < 300 && decoy.transform.position.y > -2.2f; i++) Do("wait 0.02");
		int teeth = Teeth;
		var j = Hang(0, decoy.transform.position.x - 0.3f, -1f);
		// The jumper hangs 0.3 left of the decoy, and the tap lands 0.7 right of it and lower, at
		// -2.7.
		Do("wait 0.1", "tap " + F(decoy.transform.position.x + 0.7f) + " -2.7", "wait 0.5");
		Assert.Equal("Infatuated", game.sharkIndicatorLabels[0].text);
		Assert.False(decoy.GetComponent<Collider2D>().enabled);
		Do("wait 2");
		Assert.True(j.ate);
		Assert.InRange(Teeth - teeth, 5, 6); // First Bite's 5 and at most one tooth
		var veggie = Hang(15, -2f, -2f);
		// The same setup as in the chemical test (y -2 and dest -1.5), which there leaves a jumper
		// swimming; here the veggie type must explode instead.
		Set(veggie, "dest", -1.5f);
		Do("wait 0.1");
		Assert.Contains(Host.SceneObjects(), g => g.name.StartsWith("vegExplodePreFab"));
	}

	[Fact]
	public void MinesBlockLeapsButTheNullifierAndNeedleHelp()
	{
		game = StartGame();
		Quiet();
		// With level 9 and jumpersNeeded at 0, the game levels up during the 4 s wait to a level
		// whose biplane passes can carry mines.
		Set(game, "gameLevel", 9);
		Set(game, "jumpersNeeded", 0);
		Do("wait 4");
		game.UFO.SetActive(false);
		var plane = game.BiPlane.GetComponent<PlaneScript>();
		var mine = PlaneDrops(plane, "bomb", () => game.PlaneMines.FirstOrDefault(m => m.GetComponent<mineScript>().IsInUse()));
		for (int i = 0; i < 300 && mine.transform.position.y > -2.2f; i++) Do("wait 0.02");
		var shark = game.playerSharks[0].GetComponent<PlayerSharkScript>();
		Do("wait 0.1", "tap " + F(mine.transform.position.x) + " -2.2");
		Assert.False(shark.inUse);
		// pUp3 is the nullifier by the GivePowerUps order. The same tap is repeated so that only
		// the power-up differs between the two outcomes.
		Set(game, "pUp3", true);
		Do("tap " + F(mine.transform.position.x) + " -2.2");
		Assert.True(shark.inUse);
		for (int i = 0; i < 500 && mine.GetComponent<mineScript>().IsInUse(); i++) Do("wait 0.02");
		var decoy = PlaneDrops(plane, "decoy", () => game.PlaneDecoys.Select(d => d.GetComponent<decoyScript>()).FirstOrDefault(d => d.IsInUse()));
		for (int i = 0; i < 300 && decoy.transform.position.y > -2.2f; i++) Do("wait 0.02");
		Do("wait 0.1", "tap " + F(decoy.transform.position.x) + " -2.25", "wait 0.3");
		Assert.True(decoy.IsInUse());
		// pUp4, the needle, is set and the same tap at the decoy repeated.
		Set(game, "pUp4", true);
		Do("tap " + F(decoy.transform.position.x) + " -2.25", "wait 0.3");
		Assert.False(decoy.IsInUse());
		Set(game, "gameLevel", 12);
		// Select is lazy: the 300 ResetPlane calls only run when ToList enumerates it on the next
		// line, and at level 12 at least one must pick a decoy.
		var drops = Enumerable.Range(0, 300).Select(_ => { plane.ResetPlane(); return Get<object>(plane, "dType").ToString(); });
		Assert.Contains("decoy", drops.ToList());
	}

	/// <summary>The biplane starts passes (as its delay would) until one carries that drop, and flies until it is dropped; returns what fell.</summary>
	T PlaneDrops<T>(PlaneScript plane, string drop, Func<T> dropped) where T : class
	{
		// At most 200 new passes; the first loop stops as soon as dType names the wanted drop.
		for (int i = 0; i < 200 && Get<object>(plane, "dType").ToString() != drop; i++) plane.ResetPlane();
		// Up to 600 steps of 0.02 s, 12 s of flight, for the drop to appear.
		for (int i = 0; i < 600 && dropped() == null; i++) Do("wait 0.02");
		// If dropped still gives null, this assertion fails the test instead of returning null.
		return Assert.IsAssignableFrom<T>(dropped());
	}

	[Fact]
	public void CagesCrackUnderTapsAndSnubTheShark()
	{
		game = StartGame();
		Quiet();
		var j = Hang(0);
		// Hang turned the cage off and cleared caged. These lines put both back with 2 hit points,
		// so it takes two taps on the cage at (1.3, 0.7) to break it.
		Set(j, "caged", true);
		Set(j, "cageHP", 2);
		j.sharkCage.SetActive(true);
		j.sharkCage.tag = "cage";
		Do("tap 1.3 0.7", "wait 0.1");
		Assert.True(j.sharkCage.activeSelf);
		Do("tap 1.3 0.7", "wait 0.1");
		Assert.False(j.sharkCage.activeSelf);
		Assert.Equal(1, game.sollavoAchievements.GetTotalCagesBroke());
		var k = Hang(0, -1.3f);
		Set(k, "caged", true);
		k.sharkCage.SetActive(true);
		k.sharkCage.tag = "cage";
		// x -2 is 0.7 left of the jumper at -1.3; on the negative side the leap is tapped to the
		// jumper's left, as TapUnderAJumper also does.
		Do("tap -2 -1.2", "wait 0.8");
		Assert.False(k.ate);
		Assert.False(k.sharkCage.activeSelf);
		Assert.Equal(1, game.sollavoAchievements.GetTotalCagesBrokenByNose());
		Do("wait 1");
		var spear = (GameObject)UnityEngine.Object.Instantiate(k.spearFab);
		spear.transform.position = new Vector3(1.3f, 0.7f, 0f);
		spear.GetComponent<Rigidbody2D>().gravityScale = 0f;
		// A leap at 2.0 under the spear held at (1.3, 0.7) with no gravity. The score of 0 shows
		// neither this nor the caged leap scored.
		Do("tap 2 -1.2", "wait 0.8");
		Assert.True(spear == null);
		Assert.Equal(0, Score);
	}

	[Fact]
	public void ChemicalSpillAnnihilatorAndPiranhas()
	{
		SignUp();
		GivePowerUps("0|0|0|0|3|3|1|0");
		// No power-up is ticked before start, so each is spent only when its in-game button is
		// clicked.
		Do("click playButton", "wait 2.5", "click powerUpStart");
		game = UntilPlaying();
		Quiet();
		Do("click chemButton", "wait 0.5");
		// Three chemical spills were owned (5th slot), and one is spent.
		Assert.Equal(2, CryptoPlayerPrefs.GetInt("pu_chem"));
		Assert.True(game.playerSharks.All(s => s.GetComponent<PlayerSharkScript>().IsMutated()));
		Assert.Equal("15", Label("chemTimer"));
		game.AddSwimmerToIsland(3);
		Do("click nukeButton", "wait 0.5");
		Assert.False(game.islandGuys[0].activeSelf);
		Assert.StartsWith("0 / 3", Label("ngui_safe"));
		// Only one nuke was owned, so its button is disabled after the single use.
		Assert.False(Find("nukeButton").GetComponent<UIButton>().isEnabled);
		var j = Hang(2, 1f, -2f);
		Set(j, "dest", -1.5f);
		Do("wait 0.2");
		Assert.True(j.IsJumperSwimming());
		Do("click piranhaButton", "wait 1.5");
		Assert.False(j.IsJumperSwimming());
		// Three piranhas were owned, and one is spent.
		Assert.Equal("2", Label("pirahnaLabel"));
	}

	[Fact]
	public void PauseContinueMuteRestartAndQuit()
	{
		game = StartGame();
		Do("click pauseButton", "wait 0.3");
		Assert.Equal(0f, Time.timeScale);
		Assert.NotNull(Find("pausePanel"));
		Do("click pause_muteMusic");
		Assert.True(game.bgMusic.GetComponent<AudioSource>().mute);
		// Kept in plain PlayerPrefs as the text True, unlike teeth and power-ups, which go through
		// CryptoPlayerPrefs.
		Assert.Equal("True", PlayerPrefs.GetString("musicMuted"));
		Do("click pause_continue", "wait 0.3");
		Assert.True(game.IsPlaying());
		Do("key Escape", "wait 0.1");
		Assert.False(game.IsPlaying());
		Do("click pause_restart");
		// Restart passes through restart_scene first. It is checked before any wait, and 0.1 s
		// later the gameplay scene is back.
		Assert.Equal("restart_scene", Host.SceneName);
		Do("wait 0.1");
		Assert.Equal("gamePlay_scene", Host.SceneName);
		game = UntilPlaying();
		Do("click pauseButton", "wait 0.3", "click pause_quit", "wait 0.1");
		Assert.Equal("title_scene", Host.SceneName);
	}

	[Fact]
	public void GameOverShowsTheScoreAndSavesIt()
	{
		game = StartGame();
		Quiet();
		LeapAt(Hang(0));
		SaveUntilGameOver();
		Assert.Equal("Score: 50", Label("goScore"));
		Assert.Equal("Level: 1", Label("goLevel"));
		Assert.NotNull(Find("goHigh"));
		Assert.Null(Find("goRewardObject"));
		Assert.StartsWith("Sharky[-]50[-]", PlayerPrefs.GetString("localScores"));
		// Asks the server directly: any func other than SET lists the scores as
		// name[-]value[-]mode[-]…[>>], so this checks the game posted 50 with mode All.
		Assert.StartsWith("Sharky[-]50[-]All[-]", server.Answer("asns.php", new() { ["func"] = "GET" }));
		Assert.True(game.coptor.transform.position.x < 1f);
		Do("click goContinueButton", "wait 0.1");
		Assert.Equal("title_scene", Host.SceneName);
	}

	[Fact]
	public void AMealEarnsAnAchievementAndTalliesReachTheServer()
	{
		game = StartGame();
		Quiet();
		int teeth = Teeth;
		LeapAt(Hang(0));
		Assert.Equal("+ 5", Label("amountLabel"));
		Assert.Equal("Ate your first jumper", Label("textLabel"));
		Assert.True(Teeth >= teeth + 5);
		// The stored user ID is sent as un, the second key Answer tries when looking up the
		// account.
		string uid = PlayerPrefs.GetString("userID");
		// The 13 tallies joined with |: the first meal set slots 0 and 8 to 1.
		Assert.Equal("1|0|0|0|0|0|0|0|1|0|0|0|0", server.Answer("asnsachtly.php", new() { ["un"] = uid }));
		Assert.StartsWith("1[-]First Bite", server.Answer("asnsachlist.php", new() { ["un"] = uid }));
		Do("wait 0.5", "tap 3 -2", "wait 61");
		// After an empty leap and 61 s of play, slot 8 has reached 2 and slot 9 has reached 1 on
		// the server.
		Assert.Equal("1|0|0|0|0|0|0|0|2|1|0|0|0", server.Answer("asnsachtly.php", new() { ["un"] = uid }));
	}

	[Fact]
	public void WeatherAndScenery()
	{
		game = StartGame();
		var moon = game.moonTransform.position;
		var cloud = game.cloud0.position;
		// Rain is switched on through the public fields instead of being waited for.
		game.raining = true;
		game.rainTimer = 2f;
		game.rainDelay = 1000f;
		bool flashed = false;
		// Bounded at 300 steps of 0.05 s (15 s) until any lightning object is active.
		for (int i = 0; i < 300 && !flashed; i++) { Do("wait 0.05"); flashed = game.lightning.Any(l => l.activeSelf); }
		Assert.True(flashed);
		Assert.True(game.rainSystem.enableEmission);
		Assert.Contains(game.Ripples, r => r.GetComponent<RippleScript>().inUse);
		Assert.NotEqual(moon.x, game.moonTransform.position.x);
		Assert.True(game.cloud0.position.x < cloud.x);
		// Alpha strictly between 0 and 1: a star neither hidden nor fully shown.
		Assert.Contains(game.StarFabs, s => s.GetComponent<SpriteRenderer>().color.a is > 0f and < 1f);
		for (int i = 0; i < 25 && !game.batCloud.activeSelf; i++) Do("wait 1");
		Assert.True(game.batCloud.activeSelf);
	}

	[Fact]
	public void TheAwardTestButtonAndTheHelicopterKey()
	{
		game = StartGame();
		Do("click awardButton", "wait 0.2");
		// The label is the item and the array the collection, so any one of the five award texts
		// passes.
		Assert.Contains(Label("testTextLabel"), new[] { "Ate 25 Jumpers", "Ate 10 Dynamite Sticks", "Ate 12,500 Jumpers", "Ate 5 Veggie Jumpers", "Ate 100 Veggie Jumpers" });
		Assert.Matches(@"^\+ \d+$", Label("testAmountLabel"));
		Do("key R", "wait 2");
		Assert.True(game.coptor.transform.position.x < 1f);
	}
}
