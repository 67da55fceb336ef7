/*
 * Title-scene tests covering the greeting and teeth on start, creating, listing, deleting and
 * logging into profiles, log-out, launching play with ads, credits and help, local and global
 * scores, options, achievements, the teeth store, paid purchases, the bonus-video timer, and the
 * rate, more-games and Escape keys. Each test drives the UI with Do commands such as click, type,
 * wait and key, then reads labels, prefs, profile files under persistentDataPath, the log, or the
 * fake server. server.Answer calls the server's endpoints directly, both to seed data and to read
 * back what the game stored. Most tests call SignUp first to get an account.
 */
using ExaGames.Common;
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>One short test a title-scene job, played through the start program.</summary>
public class TitleJobsTests : GameTest
{
	[Fact]
	public void StartReadsPrefsGreetsAndFetchesTheTeethTally()
	{
		// A guest is greeted with 0 teeth and 50 active stars.
		Assert.Equal("Welcome Player!", Label("userLabel"));
		Assert.Equal("0", Label("teethLabel"));
		Assert.Equal(50, Script<TitleScript>().StarFabs.Count(s => s.activeInHierarchy));
		SignUp();
		GiveTeeth(1234);
		// The teeth pref is zeroed, yet the reloaded label reads 1,234, so the count shown comes
		// from the fetched tally and not from the local pref.
		CryptoPlayerPrefs.SetInt("teeth", 0);
		PlayerPrefs.SetString("musicMuted", "True");
		Host.LoadScene("title_scene");
		Do("wait 0.5");
		Assert.Equal("Welcome Back,\nSharky", Label("userLabel"));
		Assert.Equal("1,234", Label("teethLabel"));
		Assert.True(Script<TitleScript>().bgMusic.mute);
		Assert.True(Script<GameSettings>().musicMuted);
	}

	[Fact]
	public void NewProfileCreatesTheAccountAndTheProfileFile()
	{
		// The name Al leaves createUser1Panel open, while a longer name gets past it.
		Do("click playButton", "wait 0.2", "type nameEntryLabel Al", "click createNewButton", "wait 0.2");
		Assert.NotNull(Find("createUser1Panel"));
		Do("type nameEntryLabel PlayerOne", "click createNewButton", "wait 0.2");
		Assert.Null(Find("createUser2Panel"));
		Do("type nameEntryLabel Sharky", "click createNewButton", "wait 0.3");
		string id = Label("usernameField"), pass = Label("userpassField");
		// The server holds id, password and name, looked up by id and the MD5 of the password; the
		// profile file holds name, password and id in that order, split by bars.
		Assert.Equal(id + "|" + pass + "|Sharky", server.Answer("asnsrtrv.php", new() { ["un"] = id, ["pw"] = helpers.Md5Sum(pass) }));
		Assert.Equal("Sharky|" + pass + "|" + id, File.ReadAllText(Path.Combine(Application.persistentDataPath, "profiles", "Sharky_profile.dat")));
		Do("click loginLaunchButton", "wait 0.3");
		Assert.Equal("Welcome Back,\nSharky", Label("userLabel"));
		Assert.Equal(id, PlayerPrefs.GetString("userID"));
		// With the server's reply fixed to a non-answer, creating another profile shows the
		// connection error text.
		server.FixedReply = "Server busy";
		Do("click userLabel", "wait 0.2", "click newPlayerButton", "type nameEntryLabel Finny", "click createNewButton", "wait 0.3");
		Assert.Equal("Errors connecting to the internet. Please try again later.", Label("syncErrorLabel"));
	}

	[Fact]
	public void ProfilesAreListedSixAPageAndTheSelectedOneLoads()
	{
		Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "profiles"));
		// Seven files fill a page of six and spill one onto a second page; each stores name,
		// password and an id of 10000 followed by the index.
		for (int i = 0; i < 7; i++)
			File.WriteAllText(Path.Combine(Application.persistentDataPath, "profiles", "P" + i + "_profile.dat"), "P" + i + "|pass" + i + "|10000" + i);
		Do("click userLabel", "wait 0.2");
		Assert.Equal("Found 7 Profiles", Label("profilesFoundLabel"));
		Assert.Equal(6, Enumerable.Range(0, 6).Count(i => Find("fileItemWidgets[" + i + "]") != null));
		Assert.Null(Find("leftFileArrow"));
		// Page two shows only the seventh profile and the left arrow, and the load button stays
		// hidden until a profile is selected.
		Do("click rightFileArrow", "wait 0.1");
		Assert.NotNull(Find("fileItemWidgets[0]"));
		Assert.Null(Find("fileItemWidgets[1]"));
		Assert.NotNull(Find("leftFileArrow"));
		Assert.Null(Find("loadProfileLaunchButton"));
		Do("click fileItemWidgets[0]", "wait 0.1");
		// Selecting a profile gives it the star sprite; loading P6 gives userID 100006, the digit
		// after P appended to 10000 as the file was written.
		Assert.Equal(Script<TitleScript>().star, Find("fileItemWidgets[0]").GetComponentsInChildren<UI2DSprite>(true)[0].sprite2D);
		string name = Find("fileItemWidgets[0]").GetComponent<fileTag>().GetAccountName();
		Do("click loadProfileLaunchButton", "wait 0.3");
		Assert.Equal("Welcome Back,\n" + name, Label("userLabel"));
		Assert.Equal("10000" + name.Substring(1), PlayerPrefs.GetString("userID"));
	}

	[Fact]
	public void DeleteRemovesTheProfileFileAndCancelKeepsIt()
	{
		SignUp("Keeper");
		string file = Path.Combine(Application.persistentDataPath, "profiles", "Keeper_profile.dat");
		// Cancel leaves the file; confirming the delete removes it, and with no file left the
		// label reads No Profiles Found.
		Do("click userLabel", "wait 0.2", "click fileItemDeleteWidgets[0]", "click cancelDeleteButton", "wait 0.1");
		Assert.True(File.Exists(file));
		Do("click fileItemDeleteWidgets[0]", "click deleteProfileButton", "wait 0.2");
		Assert.False(File.Exists(file));
		Assert.Equal("No Profiles Found", Label("profilesFoundLabel") ?? Object("profilesFoundLabel").GetComponent<UILabel>().text);
	}

	[Fact]
	public void OnlineLoginBringsTheProfileBack()
	{
		SignUp("Roamer");
		string id = PlayerPrefs.GetString("userID"), pass = PlayerPrefs.GetString("userPass");
		// The profile file is deleted first, so after a successful online login its presence shows
		// the login wrote it again.
		File.Delete(Path.Combine(Application.persistentDataPath, "profiles", "Roamer_profile.dat"));
		Do("click notYouButton", "wait 0.2", "click userLabel", "wait 0.2", "click loginExistingButton");
		// A five-character user name fails the length rule, a wrong password gets a reply starting
		// with -1, and the right one logs in.
		Do("type userNameInputField short", "type passwordInputBox " + pass, "click onlineLoginSubmitButton");
		Assert.Equal("Username must be a minimum of 6 characters.\n", Label("onlineLoginErrorField"));
		Do("type userNameInputField " + id, "type passwordInputBox wrong-pass", "click onlineLoginSubmitButton", "wait 0.1");
		Assert.StartsWith("-1", Label("onlineLoginErrorField"));
		Do("type passwordInputBox " + pass, "click onlineLoginSubmitButton", "wait 0.3");
		Assert.Equal("Welcome Back,\nRoamer", Label("userLabel"));
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "profiles", "Roamer_profile.dat")));
	}

	[Fact]
	public void LogOutReturnsToGuest()
	{
		SignUp();
		GiveTeeth(50);
		// An achievement is added by hand so the log-out can be seen to empty the list; a guest's
		// userID is -1.
		helpers.Achievements.Add(new SOLLAVOAchievement { AID = 1 });
		Do("click notYouButton", "wait 0.2");
		Assert.Equal("Welcome Player!", Label("userLabel"));
		Assert.Equal("0", Label("teethLabel"));
		Assert.Empty(helpers.Achievements);
		Assert.Equal("-1", Script<GameSettings>().userID);
	}

	[Fact]
	public void PlayLaunchesTheGameWithAnAdEveryThirdLaunch()
	{
		SignUp();
		int ads = Advertisement.Shown;
		// The first launch shows Loading and no ad; with numLaunches at 2 the next launch shows
		// one ad, and with Advertisement.Ready false the game scene still loads.
		Do("click playButton", "wait 0.5");
		Assert.StartsWith("Loading", Label("loadingLabel"));
		Do("wait 1.5");
		Assert.Equal("gamePlay_scene", Host.SceneName);
		Assert.Equal(ads, Advertisement.Shown);
		CryptoPlayerPrefs.SetInt("numLaunches", 2);
		Host.LoadScene("title_scene");
		Do("wait 0.2", "click playButton", "wait 2");
		Assert.Equal(ads + 1, Advertisement.Shown);
		Assert.Equal("gamePlay_scene", Host.SceneName);
		Advertisement.Ready = false;
		CryptoPlayerPrefs.SetInt("numLaunches", 2);
		Host.LoadScene("title_scene");
		Do("wait 0.2", "click playButton", "wait 2");
		Assert.Equal("gamePlay_scene", Host.SceneName);
	}

	[Fact]
	public void CreditsCycleAndHelpPagesThrough()
	{
		// The credits line changes within four seconds; help has four pages, 0 to 3, with Prev
		// hidden on the first and Next hidden on the last.
		Do("click helpButton", "wait 0.1");
		Assert.Equal("Brought To You By", Label("creditsLine1"));
		Do("wait 4");
		Assert.Equal("Concept & Design", Label("creditsLine1"));
		Do("click helpTabButton", "wait 0.1");
		Assert.NotNull(Find("instructionPanels[0]"));
		Assert.Null(Find("tutPrevButton"));
		Do("click tutNextButton", "click tutNextButton", "click tutNextButton");
		Assert.NotNull(Find("instructionPanels[3]"));
		Assert.Null(Find("tutNextButton"));
		Do("click tutPrevButton");
		Assert.NotNull(Find("instructionPanels[2]"));
		Do("click credhelpBackButton", "wait 0.3");
		Assert.Null(Find("credhelpPanel"));
		Assert.NotNull(Find("playButton"));
	}

	[Fact]
	public void ScoresLocalSortedAndPagedThenGlobal()
	{
		// Twelve scores, Pi with score i*100 and level i; a row reads rank|name|level|score with
		// thousands separators, so P12 at 1,200 ranks first, P3 is tenth, and with ten rows a page
		// P2 opens page two at rank 11.
		PlayerPrefs.SetString("localScores", string.Concat(Enumerable.Range(1, 12).Select(i => "P" + i + "[-]" + i * 100 + "[-]All[-]0[-]" + i + "[>>]")));
		Do("click scoresButton", "wait 0.3");
		Assert.Equal("1|P12|12|1,200", Rows.Row("localscoreContainers", 0));
		Assert.Equal("10|P3|3|300", Rows.Row("localscoreContainers", 9));
		Assert.Null(Find("scorePrev"));
		Do("click scoreNext", "wait 0.1");
		Assert.Equal("11|P2|2|200", Rows.Row("localscoreContainers", 0));
		Do("click scorePrev", "wait 0.1", "click scoreSwap", "wait 0.2");
		Assert.Equal("Global Scores", Label("swapLabel"));
		// Before any global score exists the first row reads No; after one SET call and a refresh
		// it lists that score.
		Assert.Equal("No", Object("globalscoreContainers[0]").Texts()[1]);
		server.Answer("asns.php", new() { ["func"] = "SET", ["nm"] = "Ace", ["sc"] = "900", ["type"] = "All", ["lv"] = "7" });
		Do("click scoreRefresh", "wait 0.2");
		Assert.Equal("1|Ace|7|900", Rows.Row("globalscoreContainers", 0));
	}

	[Fact]
	public void OptionsKeepMutesShowTheLoginAndClearScores()
	{
		SignUp();
		var title = Script<TitleScript>();
		Do("click optionsButton", "wait 0.2");
		Assert.Equal(PlayerPrefs.GetString("userID"), Label("optionsUIDlabel"));
		Assert.Equal(PlayerPrefs.GetString("userPass"), Label("optionsUPlabel"));
		// Options shows the stored id and password and a total of 13 achievements; both mutes are
		// written to prefs as True.
		Assert.Equal("13", Label("achieveTotalLabel"));
		Do("click musicMuteButton", "click fxMuteButton");
		Assert.True(title.bgMusic.mute);
		Assert.Equal("True", PlayerPrefs.GetString("musicMuted"));
		Assert.Equal("True", PlayerPrefs.GetString("fxMuted"));
		Do("click privacyButton");
		Assert.Contains("[open] http://www.studio.example/index.php?page=about", log);
		// Cancelling keeps the local scores, which still start with a Welcome entry at 0, while
		// deleting empties them.
		Do("click clearScoresbutton", "click cancelScoresButton", "wait 0.2");
		Assert.StartsWith("Welcome[-]0", PlayerPrefs.GetString("localScores"));
		Do("click clearScoresbutton", "click deleteScoresButton", "wait 0.2");
		Assert.Equal("", PlayerPrefs.GetString("localScores"));
	}

	[Fact]
	public void AchievementsShowEarnedOrAll()
	{
		SignUp();
		// Tallies of 30 earn two achievements, so the earned view has two rows, the first dated
		// today in UTC; Show All lists all 13, and a refresh keeps that view.
		server.Answer("asnsachud.php", new() { ["un"] = PlayerPrefs.GetString("userID"), ["tallies"] = "30|0|0|0|0|0|0|0|30|0|0|0|0" });
		Do("click achieveButton", "wait 0.3");
		var view = Object("achievementScrollView").transform;
		Assert.Equal(2, view.childCount);
		Assert.Equal("First Bite", view.GetChild(0).gameObject.Texts()[0]);
		Assert.Equal(DateTime.UtcNow.ToString("yyyy-MM-dd"), view.GetChild(0).gameObject.Texts()[2]);
		Assert.Equal("2", Label("achievementScreenEarned"));
		Do("click achievementShowAllButton", "wait 0.3");
		Assert.Equal(13, view.childCount);
		Assert.Equal("Eat 10 dynamite jumpers", view.GetChild(2).gameObject.Texts()[1]);
		Assert.Equal(Script<TitleScript>().achievementSprites[4], view.GetChild(2).GetComponentsInChildren<UI2DSprite>(true)[0].sprite2D);
		Do("click achievementRefresh", "wait 0.3");
		Assert.Equal(13, view.childCount);
	}

	[Fact]
	public void StoreSellsPowerUpsForTeeth()
	{
		// The store button stays disabled until a player signs up.
		Assert.False(Object("storeButton").GetComponent<UIButton>().isEnabled);
		SignUp();
		GiveTeeth(500);
		// Item 13 costs 250 of the 500 teeth and adds 3 to pu_piranha; both the item and the
		// remaining teeth reach the server tallies.
		Do("click storeButton", "wait 0.2", "click StoreItemObjects[13]", "wait 0.2");
		Assert.Equal("Purchase Item - Piranha Swarm?", Label("confirmTitleLabel"));
		Do("click storeConfirmPurchaseButton", "wait 0.2");
		Assert.Equal(250, Teeth);
		Assert.Equal(3, CryptoPlayerPrefs.GetInt("pu_piranha"));
		Do("labels");
		Assert.Contains("  rewardLabel: Piranha Swarm +3", log);
		Assert.Equal("0|0|0|0|3|0|0|0", server.Answer("asnsTally2.php", new() { ["uid"] = PlayerPrefs.GetString("userID") }));
		Assert.Equal("250", server.Answer("asnsTally.php", new() { ["uid"] = PlayerPrefs.GetString("userID") }));
		// After the three-second reward wait, item 10 at 300 teeth is 50 more than the 250 left;
		// the info button for item 9 shows its price without buying it.
		Do("wait 3", "click StoreItemObjects[10]", "wait 0.2");
		Assert.Equal("You do not have enough teeth to purchase this item.\n\nYou currently have 250 and need at least 50 more.", Label("neMessage"));
		Do("click neBackButton", "wait 0.2", "click infoButton[9]", "wait 0.2");
		Assert.Equal("The Score Doubler costs 75 teeth.", Label("neMessage"));
	}

	[Fact]
	public void MoneyPurchasesAnswerUnpaidUnlessATestPays()
	{
		SignUp();
		// An unpaid Billing purchase is logged and adds nothing; PayNextPurchase lets the next one
		// succeed, giving 70 teeth, and then item 7 on the third tab turns ads off.
		Do("click storeButton", "wait 0.2", "click store1Tab", "click StoreItemObjects[1]", "wait 0.2");
		Assert.Equal(0, Teeth);
		Assert.Contains("[billing] teeth_70: not paid", log);
		Billing.PayNextPurchase();
		Do("click StoreItemObjects[1]", "wait 0.2");
		Assert.Equal(70, Teeth);
		Assert.Equal("+70 Glorious Teeth!", Object("rewardLabel").GetComponent<EasyFontTextMesh>().Text);
		Assert.Equal("70", server.Answer("asnsTally.php", new() { ["uid"] = PlayerPrefs.GetString("userID") }));
		Do("wait 3", "click store3Tab", "click StoreItemObjects[7]", "wait 0.2");
		Assert.True(Script<GameSettings>().AdsAllowed());
		Billing.PayNextPurchase();
		Do("click StoreItemObjects[7]", "wait 0.2");
		Assert.False(Script<GameSettings>().AdsAllowed());
		Assert.EndsWith("|1756", server.Answer("asnsTally2.php", new() { ["uid"] = PlayerPrefs.GetString("userID") }));
	}

	[Fact]
	public void BonusVideoAwardsTeethAndTheLifeComesBack()
	{
		SignUp();
		// Recovery is cut to half a minute: 3.5 seconds after the video, 30 − 3.5 = 26.5 seconds
		// are left and shown as 00:26, and the button stays disabled until it is available again.
		Script<BonusTimeManager>().MinutesToRecover = 0.5f;
		Do("click bonusVideoButton", "wait 0.5");
		Assert.InRange(Teeth, 30, 50);
		Do("wait 3");
		Assert.Equal("00:26", Label("bonusTimeLabel"));
		Do("click bonusVideoButton");
		Assert.Contains("! bonusVideoButton is disabled", log);
		Do("wait 27");
		Assert.Equal("Bonus Video\nAvailable", Label("bonusTimeLabel"));
	}

	[Fact]
	public void RateMoreGamesAndEscape()
	{
		// Rate and more-games each open a link, recorded in the log.
		Do("click rateButton", "click gamesButton");
		Assert.Contains("[open] market://details?id=com.brightharbor.asns", log);
		Assert.Contains("[open] http://www.studio.example", log);
		// Escape closes an open panel first; only Escape on the bare title asks to quit.
		Do("click optionsButton", "wait 0.2", "key Escape", "wait 0.3");
		Assert.Null(Find("optionsPanel"));
		Do("click scoresButton", "wait 0.2", "key Escape", "wait 0.3");
		Assert.Null(Find("scorePanel"));
		Assert.False(Host.QuitRequested);
		Do("key Escape");
		Assert.True(Host.QuitRequested);
	}
}
