/*
 * Runs the title scene: a main button panel, the sub-screens it opens (credits and help, scores,
 * options, achievements, profile login and the store), an animated rain-and-lightning background,
 * and the hand-off to the gameplay scene. Start wires every click handler and hides the
 * sub-panels. Update then runs a per-frame state machine keyed on curState, with a second machine
 * on currentProfileState while the login screen is open. Opening a screen sets curState, fades the
 * button panel out and fades a panel in; each Back handler reverses this through a coroutine that
 * waits 0.15 s before deactivating the panel. Profile, currency and power-up data live in
 * PlayerPrefs and CryptoPlayerPrefs and are synced with a web service by WWW form posts inside
 * coroutines.
 */
using ExaGames.Common;
using UnityEngine;
using UnityEngine.Advertisements;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Globalization;

/// <summary>
/// Most inspector references are used without null checks, so every public field under the headers
/// must be assigned in the scene, as must the two arrays that Start fills by index.
/// </summary>
public class TitleScript : MonoBehaviour {


	/// <summary>
	/// curState holds one of these values and picks which branches of Update run. initial lasts one
	/// frame: the first Update in it rebuilds the profile from prefs and moves to main.
	/// storeConfirm, storeInfo and storeNotEnuf are overlays on the store, used mainly to route the
	/// Escape key.
	/// </summary>
	private enum TitleState { initial, help, credits, main, scores, options, achievements, login, store, storeConfirm, storeInfo, storeNotEnuf, credhelp};
	/// <summary>
	/// Picks which of the two sets of ten score rows is visible, and which paging offset
	/// (localStart or globalStart) Next and Prev change.
	/// </summary>
	private enum ScoreType { Local, Global };
	
	/// <summary>
	/// Sub-state, read only while curState is login. Update has cases for checkExistingProfiles,
	/// createUser, createUser2 and userLoginBox (which does nothing); for every other value no case
	/// matches, so Update does nothing with it.
	/// </summary>
	private enum ProfileState { checkLoggedInUser, userLoginBox, createUser, createUser2, createUser3, checkExistingProfiles, displayMenu, loadProfile, deleteProfile, saveProfile, launchGame};
	/// <summary>
	/// Fifty rows of heading plus two lines. Start counts only rows whose heading is not null into
	/// textNumCredits, and the cycle in Update wraps at that count, so filled rows must run in one
	/// unbroken block from index 0.
	/// </summary>
	private string[,] textCreditsList = new string[50,3];
	
	/// <summary>
	/// launchButtonPanel is hidden by Update on every frame without internet access and shown again
	/// once access returns.
	/// </summary>
	[Header("Initial Launch Screen")]
	public GameObject launchButtonPanel;
	
	
	[Header("Top Tab Goodies")]
	public AudioClip rewardAudio;
	/// <summary>
	/// The two tab buttons and the back button of the combined credits/help panel. Their UI2DSprite
	/// swaps between activeTab and inactiveTab to mark the open tab.
	/// </summary>
	public GameObject creditsTabButton;
	public GameObject helpTabButton;
	public GameObject credhelpBackButton;
	
	
	[Header("Store Confirm Panel GOs")]
	public GameObject storeConfirmPanel;
	public GameObject storeConfirmCancelButton;
	public GameObject storeConfirmPurchaseButton;
	public UILabel confirmTitleLabel;
	public UILabel confirmDescrLabel;
	
	
	[Header("Quick/New Help Screen Stuff")]
	public UIPanel credhelpPanel;
	public UIPanel newHelpPanel;
	/// <summary>
	/// Help pages shown one at a time. curInstructionPanel indexes them, and SetTutButtons hides
	/// Prev on the first page and Next on the last.
	/// </summary>
	public GameObject[] instructionPanels;
	public GameObject tutNextButton;
	public GameObject tutPrevButton;
	private int curInstructionPanel = 0;
	
	[Header("Store GO's")]
	public GameObject[] StoreItemObjects;
	/// <summary>
	/// DisplayReward uses indices 0 to 15: store IDs 0 to 8 map straight across and power-up IDs
	/// 101 to 107 map to 9 to 15. DisplayBonusReward also uses index 15, so the array needs at
	/// least 16 sprites.
	/// </summary>
	public Sprite[] RewardImages;
	
	[Header("Bonus Timer Goodies")]
	public GameObject TestButton;
	/// <summary>
	/// Found by tag in Awake. Its Lives count and RemainingTimeString drive the bonus video button
	/// in Update, and OnBonusVideoButton spends one life per video.
	/// </summary>
	private ExaGames.Common.BonusTimeManager BonusTimeManager;
	/// <summary>
	/// RewardWindow, rewardObject, rewardLabel and rewardParticles make up the celebration shown by
	/// ShowRewardWindow. uiRoot is faded out and hidden while that window plays.
	/// </summary>
	public GameObject RewardWindow;
	public GameObject rewardObject;
	public GameObject rewardLabel;
	public GameObject rewardParticles;
	public GameObject uiRoot;
	
	
	[Header("Ripples & Messages")]
	public GameObject[] Ripples;
	public GameObject ripplePreFab;
	public GameObject inetMsg;
	
	
	[Header("Video Ad Stuff")]
	public GameObject bonusVideoButton;
	public GameObject bonusTimeLabel;
	public Sprite bonusVideoAvail;
	public Sprite bonusVideoNotAvail;
	
	[Header("IAP Objects")]
	public IAP iapScript;
	
	
	[Header("Game Settings Object")]
	public GameObject GameSettingsGO;
	private GameSettings gameSettingsObject;
	
	
	[Header("Sound Efx")]
	public AudioClip menuSplash;
	
	
	[Header("Not Enough Teeth Panel")]
	public UIPanel notEnufPanel;
	public UILabel neTitle;
	public UILabel neMessage;
	public UILabel neMessage2;
	public GameObject neBackButton;
	
	
	[Header("Store Panel Stuff")]
	public UILabel teethLabel;
	public UILabel storeTeethLabel;
	public UIPanel store1Panel;
	public UIPanel store2Panel;
	public UIPanel store3Panel;
	public GameObject store1Tab;
	public GameObject store2Tab;
	public GameObject store3Tab;
	public Sprite activeTab;
	public Sprite inactiveTab;
	public Sprite cartEnable;
	public Sprite cartDisable;
	public UI2DSprite cartButtonImage;
	
	
	[Header("Options Login Tally Labels")]
	public UILabel optionsUIDlabel;
	public UILabel optionsUPlabel;
	
	[Header("Profiles/Login Panel")]
	public UILabel userNameInputField;
	public UILabel userPassInputField;
	public UILabel onlineLoginErrorField;
	public UILabel syncErrorLabel;
	public UILabel nameEntryLabel;
	public UILabel usernameField;
	public UILabel userpassField;
	public UIPanel storePanel;
	public UIPanel onlineLoginPanel;
	public UIPanel deleteProfilePanel;
	public UIPanel selectUserPanel;
	public UIPanel createUser1Panel;
	public UIPanel createUser2Panel;
	public GameObject storeBack;
	public GameObject optionsLoginDisplayBox;
	
	public GameObject passwordInputBox;
	public GameObject onlineLoginSubmitButton;
	public GameObject newPlayerButton;
	public GameObject onlineLoginButton;
	public GameObject loginBackButton;
	public GameObject deleteProfileButton;
	public GameObject cancelDeleteButton;
	public GameObject loadProfileLaunchButton;
	public GameObject loginLaunchButton;
	public GameObject notYouButton;
	public GameObject rightFileArrow;
	public GameObject leftFileArrow;
	public GameObject loginExistingButton;
	public GameObject createNewButton;
	
	/// <summary>
	/// Starts at checkExistingProfiles, so the first visit to the login screen scans the profile
	/// folder.
	/// </summary>
	private ProfileState currentProfileState = ProfileState.checkExistingProfiles;
	
	[Header("Misc Labels")]
	public UILabel userLabel;
	public UILabel profilesFoundLabel;
	
	
	[Header("Achievement Group Sprites")]
	public Sprite achieveSharkColor;
	public Sprite achieveSharkGray;
	public Sprite grayStar;
	public Sprite star;
	public UI2DSprite showAllIndicator;
	
	
	/// <summary>
	/// Maps an achievement's icon key string to an index into achievementSprites. Start replaces it
	/// with 26 fixed entries.
	/// </summary>
	private Dictionary<string, int> achievementImages = new Dictionary<string, int>();
	
	[Header("Achievement Screen Elements")]
	public GameObject achievementScrollView;
	public GameObject deleteScoresButton;
	public GameObject cancelScoresButton;
	
	public UILabel achievementScreenEarned;
	public UILabel achievementScreenTotal;
	public UIWidget[] achievementContainers;
	
	public UILabel achieveEarnlabel;
	public UILabel achieveTotalLabel;
	
	public GameObject achievementRefresh;
	public GameObject achievementShowAllButton;
	
	[Header("Options Panel Elements")]
	public GameObject fxMuteButton;
	public GameObject musicMuteButton;
	public GameObject privacyButton;
	public GameObject signInButton;
	public GameObject clearScoresbutton;
	public UI2DSprite fxMuteIndicator;
	public UI2DSprite musicMuteIndicator;
	public Sprite enabledSprite;
	public Sprite disabledSprite;
	
	
	
	
	[Header("Audio Clips and Things")]
	public AudioClip menuClick;
	public AudioClip menuBack;
	
	[Header("Score Panel Elements")]
	public UIWidget[] localscoreContainers;
	public UIWidget[] globalscoreContainers;
	
	
	public UILabel swapLabel;
	
	
	public UIPanel loginPanel;
	public UIPanel clearConfirmPanel;
	public UIPanel achievePanel;
	public UIPanel optionsPanel;
	public UIPanel textCreditPanel;
	public UIPanel scorePanel;
	public UILabel creditsLine1;
	public UILabel creditsLine2;
	public UILabel creditsLine3;
	public GameObject achieveBack;
	public GameObject achieveButton;
	public GameObject optionsBack;
	public GameObject scoreRefresh;
	public GameObject scoreNext;
	public GameObject scorePrev;
	public GameObject scoreSwap;
	
	public GameObject mainMenuPanel;
	public GameObject buttonPanel;
	public GameObject creditsPanel;
	public GameObject creditsBack;
	public GameObject scoresBack;
	
	public GameObject gamesButton;
	public GameObject playButton;
	public GameObject optionsButton;
	public GameObject codeButton;
	public GameObject scoresButton;
	public GameObject helpButton;
	public GameObject storeButton;
	public GameObject creditsButton;
	public GameObject rateButton;
	public GameObject loadingLabel;
	
	
	[Header("Random Animated Preview Background")]
	
	public GameObject starPreFab;
	public GameObject miscParentObject;
	public Transform WaterLayer1;
	public Transform WaterLayer2;

	public Transform cloud0;
	public Transform cloud1;
	
	public ParticleSystem rainSystem;
	public ParticleSystem hazeSystem;
	public GameObject[] lightning;
	
	public Sprite[] starSprites;
	public GameObject[] StarFabs;
	
	/// <summary>
	/// Two WaterPos instances built in Start. Update advances them by the frame time and copies
	/// their pos into WaterLayer1 and WaterLayer2.
	/// </summary>
	WaterPos Water1;
	WaterPos Water2;

	/// <summary>
	/// Raised for each star spawned in Start and each respawn in Update, and lowered by
	/// RemoveAStar.
	/// </summary>
	int totalStars = 0;
	
	/// <summary>
	/// Lightning state machine. lightningDir is -999 when idle, 1 while the flash fades in, 0 while
	/// it holds and -1 while it fades out. curlightningObject picks which of the three lightning
	/// objects flashes.
	/// </summary>
	private float lightningAlpha = 0f;
	private float lightningflashVariance = 0f;
	private float lightningDelay = 0f;
	private float lightningtimer = 0f;
	private float lightningstayTimer = 0f;
	private int lightningDir = -999;
	private int curlightningObject = 0;
	
	/// <summary>
	/// Counts time while idle after lightningDelay has passed. Thunder plays once during this wait,
	/// and the flash starts once the count passes 1.3 s, so the sound comes before the flash.
	/// </summary>
	private float lightningplayTimer = 0f;
	private bool lightningaudioPlayed = false;
	private Vector3 lightningPosition;
	public AudioClip[] thunderClips;	
	private int totalJumpersInUse = 0;

	
	/// <summary>
	/// Rain toggles at random. rainTimer counts seconds since the last toggle, and rainDelay is the
	/// minimum time before the next toggle is allowed. Both are public, so the inspector can seed
	/// the first delay.
	/// </summary>
	public bool raining = false;
	public float rainDelay = 0;
	public float rainTimer = 0;
	
	
	
	//Text Credit Vars
	int textNumContribs = 0;
	/// <summary>
	/// Credit cycle state. textPass is the phase (0 set text, 1 fade in, 2 hold, 3 fade out, 4
	/// pause), curCredit is the row shown, creditAlpha is the panel alpha, and creditTimer times
	/// phases 2 and 4.
	/// </summary>
	int textNumCredits = 0;
	int textPass = 0;
	float creditAlpha = 0f;
	float creditTimer = 0f;
	float creditDelay = 1.35f;
	int curCredit = 0;

	/// <summary>
	/// Selects which per-screen branches of Update run.
	/// </summary>
	TitleState curState = TitleState.initial;
	
	//Score Display Variables
	bool scoresInit = false;
	/// <summary>
	/// scoresInit false makes the next scores frame reset both lists and reload them.
	/// returnedScores holds the raw server reply, or the sentinels "Empty" and "Invalid Query".
	/// </summary>
	string returnedScores = "";
	bool loadInitiated = false;
	bool globalScoresLoaded = false;
	bool localScoresLoaded = false;
	bool errorLoading = false;
	
	/// <summary>
	/// Index of the first score shown on the current page, moved in steps of 10 by Next and Prev.
	/// </summary>
	int globalStart = 0;
	int localStart = 0;
	
	/// <summary>
	/// When set, the scores branch of Update redraws that list's rows. The flag is cleared only
	/// after a non-empty list has been drawn.
	/// </summary>
	bool needGlobalScoreRefresh = false;
	bool needLocalScoreRefresh = false;
	
	const int HighScoreScoreID = 0;
	const int HighScoreNameID = 1;
	const int HighScoreLevelID = 2;
	const int HighScoreScore = 3;
	
	/// <summary>
	/// Parsed score records, sorted high to low before display.
	/// </summary>
	public List<ScoreEntry> globalScoreList = new List<ScoreEntry>();
	public List<ScoreEntry> localScoreList = new List<ScoreEntry>();
	
	/// <summary>
	/// When not empty, the global-scores branch of Update splits this message on spaces and writes
	/// one word into the name label of each row.
	/// </summary>
	private string globalError = "";
	
	private ScoreType curScoreType = ScoreType.Local;
	
	//Sound Options
	public AudioSource bgMusic;
	public AudioSource fxSource;
	
	

	//Achievements
	private bool achievementsFetched = false;
	private bool achievementsCompleted = false;
	
	/// <summary>
	/// Toggled by the show-all button. When true, the achievement screen lists every achievement
	/// rather than only earned ones.
	/// </summary>
	bool showAllAchievements = false;
	public Sprite[] achievementSprites;
	
	/// <summary>
	/// Mute flags are stored as the strings "True" and "False", as written by bool.ToString in the
	/// mute handlers. A missing key is created as "False", and any stored value other than exactly
	/// "False" counts as muted.
	/// </summary>
	private void Awake (){
		
		// Music starts muted and is unmuted further down only when the stored preference allows
		// it.
		bgMusic.mute = true;
		
		gameSettingsObject = GameSettingsGO.GetComponent<GameSettings>();
		
		if(!PlayerPrefs.HasKey("fxMuted")){
			PlayerPrefs.SetString("fxMuted", "False");
			gameSettingsObject.fxMuted = false;
		} else {
			if(PlayerPrefs.GetString("fxMuted") == "False"){
				gameSettingsObject.fxMuted = false;
			} else {
				gameSettingsObject.fxMuted = true;
			}
		}
		
		if(!PlayerPrefs.HasKey("musicMuted")){
			PlayerPrefs.SetString("musicMuted", "False");
			gameSettingsObject.musicMuted = false;
		} else {
			if(PlayerPrefs.GetString("musicMuted") == "False"){
				gameSettingsObject.musicMuted = false;
			} else {
				gameSettingsObject.musicMuted = true;
			}
		}
		
		
		if(gameSettingsObject.musicMuted){
			bgMusic.mute = true;
		} else {
			bgMusic.mute = false;
		}
		
		// FindGameObjectWithTag gives null when no object carries the tag, and the GetComponent
		// call on that null throws. If that happens and the field is still null, the scene named
		// title_Scene is loaded again.
		try{
			BonusTimeManager = GameObject.FindGameObjectWithTag("bonusTimerObject").GetComponent<ExaGames.Common.BonusTimeManager>();
		} catch(Exception){
			if(BonusTimeManager == null){
				Application.LoadLevel("title_Scene");
			}
		}
	}


	
	
	//profile screen variables
	private List<string> fileList = new List<string>();
	private List<FileItem> fileItemList = new List<FileItem>();
	
	/// <summary>
	/// Matches the six slot handlers wired in Start, so fileItemWidgets and fileItemDeleteWidgets
	/// need at least six entries each.
	/// </summary>
	private int maxProfilesPerScreen = 6;
	private int startProfNum = 0;
	
	public UIWidget[] fileItemWidgets;
	public UIWidget[] fileItemDeleteWidgets;
	/// <summary>
	/// When true, Update redraws the current page of profile slots and then clears the flag.
	/// </summary>
	private bool fileItemsChanged = true;
	
	/// <summary>
	/// False makes the next login frame rescan the profile folder.
	/// </summary>
	private bool gotProfileFiles = false;

	/// <summary>
	/// Set by SelectThisFile. While it is empty, Update hides the load-and-launch button.
	/// </summary>
	private string currentlySelectedFilename = "";
	
	/// <summary>
	/// Step guards for creating an account. CreatePlayerID is started only while both
	/// onlineProfileSaved and profileSaveStarted are false. The launch button comes back only once
	/// both saved flags are true.
	/// </summary>
	private bool onlineProfileSaved = false;
	private bool localProfileSaved = false;
	private bool profileSaveStarted = false;
	
	private bool isSyncing = false;
	private string upSuccess = string.Empty;
	/// <summary>
	/// syncError is cleared at the start of each request and set on failure. After account
	/// creation, a value longer than one character makes Update show a connection error.
	/// </summary>
	private string syncError = string.Empty;
	
	/// <summary>
	/// Slot index on the current page (0 to 5), or -1 when none. The file deleted is
	/// fileItemList[startProfNum + deleteFileID], so for slot 2 on the second page that is entry 8.
	/// </summary>
	private int deleteFileID = -1;
	
	/// <summary>
	/// Set when the login screen opens. The next onPlayButton call with a logged-in user then
	/// closes the login panel and returns to the menu instead of launching, and clears the flag.
	/// </summary>
	private bool ReturnToMainMenu = false;
	
	/// <summary>
	/// Switches the store to its second tab (index 1). Also called after teeth are spent on ad
	/// removal.
	/// </summary>
	public void FlipToBonusItemTab(){
		onStoreTabSelected(gameObject, 1);
	}
	
	
	
	
	/// <summary>
	/// Written by PurchaseItem when the confirmation opens and read by
	/// OnStoreConfirmPurchaseButton. It starts at -1 and keeps its last value after a purchase.
	/// </summary>
	private int itemPurchaseID = -1;
	
	
	
	// Use this for initialization
	void Start () {
		
		// Start builds the background pools, fills the credits and icon tables, snaps every
		// sub-panel to hidden, wires all click handlers and seeds missing prefs. The test button
		// only writes a log line.
		UIEventListener.Get(TestButton).onClick += OnTestButton;
		
		// Both managers are found by type and used without null checks in handlers and in Update,
		// so the scene must contain each of them.
		globalAdManager =  FindObjectOfType<GlobalAdMgr>();
		
		sollavoAchievements =  FindObjectOfType<SOLLAVOAchieveMentSystem>();
		
		Water1 = new WaterPos(new Vector3(-0.15f, -2.6f, 4.5f), 0.075f, 1);
		Water2 = new WaterPos(new Vector3(0.15f, -2.6f, 4.25f), 0.15f, -1);

		// Indices 0 to 49 are written, so StarFabs and Ripples must each have at least 50 slots.
		// Stars are placed at random in x -6.7 to 6.7 and y -0.5 to 3.7, the same range Update
		// uses when it respawns them.
		for(int x = 0; x < 50; x++){
			GameObject tmp = Instantiate(starPreFab);
			tmp.GetComponent<SpriteRenderer>().sprite = starSprites[(int)helpers.RandomBetween(0, (starSprites.Length - 1))];
			tmp.transform.position = new Vector3(helpers.RandomBetween(-6.7f, 6.7f), helpers.RandomBetween(-0.5f, 3.7f), 3.75f);
			tmp.transform.parent = miscParentObject.transform;
			StarFabs[x] = tmp;
			StarFabs[x].SetActive(true);
			StarFabs[x].GetComponent<StarScript>().isTitle = true;
			totalStars++;
		}
		// Ripples are only instantiated and parented here. RippleScript.Enable starts one when
		// rain needs it.
		for(int x = 0; x < 50; x++){
			GameObject tmp = Instantiate(ripplePreFab);
			tmp.transform.parent = miscParentObject.transform;
			Ripples[x] = tmp;
		}
		
		
		mainMenuPanel.SetActive(true);
		playButton.SetActive(true);
		loadingLabel.SetActive(false);
		
		buttonPanel.SetActive(true);
		
		// Rows 0 to 7 are filled. Each row is a heading plus up to two lines, and an empty string
		// leaves that line blank.
		textCreditsList[0,0] = "Brought To You By";
		textCreditsList[0,1] = "Bright Harbor Games";
		textCreditsList[0,2] = "http://www.studio.example";
		
		textCreditsList[1,0] = "Concept & Design";
		textCreditsList[1,1] = "Sam Rivers";
		textCreditsList[1,2] = "";
		
		textCreditsList[2,0] = "Music By";
		textCreditsList[2,1] = "Alex Moreno";
		textCreditsList[2,2] = "Jamie Ortiz & Robin Vale";
		
		textCreditsList[3,0] = "Game Artwork";
		textCreditsList[3,1] = "Sam Rivers";
		textCreditsList[3,2] = "";
		
		textCreditsList[4,0] = "Sound FX";
		textCreditsList[4,1] = "Soundsnap.com";
		textCreditsList[4,2] = "Audioblocks.com";
		
		textCreditsList[5,0] = "Sound FX";
		textCreditsList[5,1] = "http://www.freesfx.co.uk/";
		textCreditsList[5,2] = "";
		
		textCreditsList[6,0] = "More Sound FX";
		textCreditsList[6,1] = "Freesound.org";
		textCreditsList[6,2] = "";
		
		textCreditsList[7,0] = "Dedicated To";
		textCreditsList[7,1] = "Chris, Dana, Eli & Morgan";
		textCreditsList[7,2] = "";
		
		
		// Counts rows with a heading. With rows 0 to 7 filled this gives 8, so the cycle in Update
		// wraps after index 7.
		for(int x = 0; x < 50; x++){
			if(textCreditsList[x,0] != null){	
				textNumCredits++;
			}
		}
		
		
		// Each group has an UnEarned key on an even index and an Earned key on the next odd index.
		// Groups 1 to 13 cover indices 0 to 25, so achievementSprites needs 26 entries.
		achievementImages = new Dictionary<string, int>(){
		{"achieveGroup1UnEarned", 0},				
		{"achieveGroup1Earned", 1},		
		{"achieveGroup2UnEarned", 2},		
		{"achieveGroup2Earned", 3},			
		{"achieveGroup3UnEarned", 4},				
		{"achieveGroup3Earned", 5},			
		{"achieveGroup4UnEarned", 6},				
		{"achieveGroup4Earned", 7},					
		{"achieveGroup5UnEarned", 8},				
		{"achieveGroup5Earned", 9},			
		{"achieveGroup6UnEarned", 10},					
		{"achieveGroup6Earned", 11},					
		{"achieveGroup7UnEarned", 12},			
		{"achieveGroup7Earned", 13},					
		{"achieveGroup8UnEarned", 14},			
		{"achieveGroup8Earned", 15},				
		{"achieveGroup9UnEarned", 16},				
		{"achieveGroup9Earned", 17},				
		{"achieveGroup10UnEarned", 18},
		{"achieveGroup10Earned", 19},
		{"achieveGroup11UnEarned", 20},
		{"achieveGroup11Earned", 21},
		{"achieveGroup12UnEarned", 22},
		{"achieveGroup12Earned", 23},
		{"achieveGroup13UnEarned", 24},
		{"achieveGroup13Earned", 25}
	};
		
		
		buttonPanel.gameObject.SetActive(true);
		
		
		// Every panel is given a starting alpha before being deactivated: credits at 1, the rest
		// at 0. The handlers that open each screen later fade their panel up to 1.
		TweenAlpha.Begin (creditsPanel.gameObject, 0f, 1f);
		TweenAlpha.Begin (scorePanel.gameObject, 0f, 0f);
		TweenAlpha.Begin (optionsPanel.gameObject, 0f, 0f);
		TweenAlpha.Begin (achievePanel.gameObject, 0f, 0f);
		TweenAlpha.Begin (clearConfirmPanel.gameObject, 0f, 0f);
		TweenAlpha.Begin (loginPanel.gameObject, 0f, 0f);
		TweenAlpha.Begin (storePanel.gameObject, 0f, 0f);
		TweenAlpha.Begin (notEnufPanel.gameObject, 0f, 0f);
		TweenAlpha.Begin (credhelpPanel.gameObject, 0f, 0f);
		TweenAlpha.Begin (storeConfirmPanel.gameObject, 0f, 0f);
		
		
		
		creditsPanel.gameObject.SetActive(false);
		
		scorePanel.gameObject.SetActive(false);
		optionsPanel.gameObject.SetActive(false);
		achievePanel.gameObject.SetActive(false);
		clearConfirmPanel.gameObject.SetActive(false);
		loginPanel.gameObject.SetActive(false);
		deleteProfilePanel.gameObject.SetActive(false);
		onlineLoginPanel.gameObject.SetActive(false);
		storePanel.gameObject.SetActive(false);
		notEnufPanel.gameObject.SetActive(false);
		credhelpPanel.gameObject.SetActive(false);
		storeConfirmPanel.gameObject.SetActive(false);
		
		
		// Tapping the user label opens the login screen, which first logs the current user out.
		UIEventListener.Get(userLabel.gameObject).onClick += onUserLogin;
		
		
		UIEventListener.Get(playButton).onClick += onPlayButton;

		UIEventListener.Get(helpButton).onClick += OnCredHelpButton;
		
		
		UIEventListener.Get(creditsButton).onClick += onCreditsButton;
		UIEventListener.Get(creditsBack).onClick += onCreditsBack;
		
		UIEventListener.Get(scoresButton).onClick += onScoresButton;
		UIEventListener.Get(scoresBack).onClick += onScoresBack;
		UIEventListener.Get(scoreNext).onClick += onScoreNext;
		UIEventListener.Get(scorePrev).onClick += onScorePrev;
		UIEventListener.Get(scoreSwap).onClick += onScoreSwap;
		UIEventListener.Get(scoreRefresh).onClick += onScoreRefresh;
		
		UIEventListener.Get(rateButton).onClick += onStoreReview;
		UIEventListener.Get(gamesButton).onClick += onMoreGames;
		
		UIEventListener.Get(optionsButton).onClick += onOptionsButton;
		
		
		UIEventListener.Get(optionsBack).onClick += onOptionsBack;
		
		UIEventListener.Get(fxMuteButton).onClick += onFxMuteButton;
		UIEventListener.Get(musicMuteButton).onClick += onMusicMuteButton;
		UIEventListener.Get(privacyButton).onClick += onPrivacyButton;
		UIEventListener.Get(signInButton).onClick += onSignInButton;
		
		UIEventListener.Get(clearScoresbutton).onClick += onClearScoresButton;
		
		

		UIEventListener.Get(achieveButton).onClick += onAchievements;
		UIEventListener.Get(achieveBack).onClick += onAchievementsBack;
		UIEventListener.Get(achievementRefresh).onClick += onAchievementsRefresh;
		UIEventListener.Get(achievementShowAllButton).onClick += onAchievementsShowAll;
		
		
		UIEventListener.Get(deleteScoresButton).onClick += onDeleteScoresButton;
		UIEventListener.Get(cancelScoresButton).onClick += onCancelScoresButton;

		
		UIEventListener.Get(createNewButton).onClick += onCreateNewButton;
		
		UIEventListener.Get(notYouButton).onClick += LogoutCurrentUser;
		
		// The launch button on the login panel shares onPlayButton, so it either launches or
		// returns to the menu depending on ReturnToMainMenu.
		UIEventListener.Get(loginLaunchButton).onClick += onPlayButton;
		
		// Each of the six profile slots gets a delegate that passes its fixed slot index.
		// Assignment with "=" replaces any earlier handler on that listener instead of adding to
		// it.
		UIEventListener.Get(fileItemWidgets[0].gameObject).onClick = delegate(GameObject go) { OnAccountFileSelectedMultiple(go, 0); };
		UIEventListener.Get(fileItemWidgets[1].gameObject).onClick = delegate(GameObject go) { OnAccountFileSelectedMultiple(go, 1); };
		UIEventListener.Get(fileItemWidgets[2].gameObject).onClick = delegate(GameObject go) { OnAccountFileSelectedMultiple(go, 2); };
		UIEventListener.Get(fileItemWidgets[3].gameObject).onClick = delegate(GameObject go) { OnAccountFileSelectedMultiple(go, 3); };
		UIEventListener.Get(fileItemWidgets[4].gameObject).onClick = delegate(GameObject go) { OnAccountFileSelectedMultiple(go, 4); };
		UIEventListener.Get(fileItemWidgets[5].gameObject).onClick = delegate(GameObject go) { OnAccountFileSelectedMultiple(go, 5); };
		
		// The delete icons use the same six indices, so the slot index here is the one later
		// combined with startProfNum.
		UIEventListener.Get(fileItemDeleteWidgets[0].gameObject).onClick = delegate(GameObject go) { OnAccountFileSelectedDelete(go, 0); };
		UIEventListener.Get(fileItemDeleteWidgets[1].gameObject).onClick = delegate(GameObject go) { OnAccountFileSelectedDelete(go, 1); };
		UIEventListener.Get(fileItemDeleteWidgets[2].gameObject).onClick = delegate(GameObject go) { OnAccountFileSelectedDelete(go, 2); };
		UIEventListener.Get(fileItemDeleteWidgets[3].gameObject).onClick = delegate(GameObject go) { OnAccountFileSelectedDelete(go, 3); };
		UIEventListener.Get(fileItemDeleteWidgets[4].gameObject).onClick = delegate(GameObject go) { OnAccountFileSelectedDelete(go, 4); };
		UIEventListener.Get(fileItemDeleteWidgets[5].gameObject).onClick = delegate(GameObject go) { OnAccountFileSelectedDelete(go, 5); };
		UIEventListener.Get(loadProfileLaunchButton).onClick += onloadProfileLaunchButton;		
		UIEventListener.Get(cancelDeleteButton).onClick += onCancelDelete;
		UIEventListener.Get(deleteProfileButton).onClick += onDeleteProfile;
		
		UIEventListener.Get(leftFileArrow).onClick += leftFileArrowButton;
		UIEventListener.Get(rightFileArrow).onClick += rightFileArrowButton;

		
		UIEventListener.Get(loginBackButton).onClick += onLoginBack;
		UIEventListener.Get(newPlayerButton).onClick += onNewPlayerButton;
		UIEventListener.Get(onlineLoginButton).onClick += onOnlineLoginButton;
		// Both buttons open the same online login box.
		UIEventListener.Get(loginExistingButton).onClick += onOnlineLoginButton;
		UIEventListener.Get(onlineLoginSubmitButton).onClick += onOnlineLoginSubmit;
		
		
		UIEventListener.Get(storeButton).onClick += onStoreButton;
		UIEventListener.Get(storeBack).onClick += onStoreBack;
		
		// The tabs pass 0, 1 and 2, which onStoreTabSelected maps to the three store panels.
		UIEventListener.Get(store1Tab).onClick = delegate(GameObject g) { onStoreTabSelected(g, 0);  };
		UIEventListener.Get(store2Tab).onClick = delegate(GameObject g) { onStoreTabSelected(g, 1);  };
		UIEventListener.Get(store3Tab).onClick = delegate(GameObject g) { onStoreTabSelected(g, 2);  };
		
		UIEventListener.Get(neBackButton).onClick += OnNotEnufBack;
		
		// Seeds one placeholder record in the format LoadLocalScores parses:
		// name[-]score[-]mode[-]time[-]level, with each record ended by [>>]. Here that is name
		// "Welcome", score 0, mode "Normal", time 0 and level 0.
		if(!PlayerPrefs.HasKey("localScores")){
			PlayerPrefs.SetString("localScores", "Welcome[-]0[-]Normal[-]0[-]0[>>]");
		}
		
		// Resets the time scale to 1, since WaitForSeconds in the coroutines here counts scaled
		// time and would stall if it were 0.
		Time.timeScale = 1.0f;
		PlayerPrefs.Save();
		
		//If we have a user ID, but no teeth tally, get the latest from the db and add it...
		if((PlayerPrefs.GetString("userID").Length > 0 && PlayerPrefs.GetString("userID") != "-1") && PlayerPrefs.GetString("userPass").Length > 0){
			string uid = PlayerPrefs.GetString("userID");
			StartCoroutine(GetTeethTally(uid));
		}
		
		UIEventListener.Get(bonusVideoButton).onClick += OnBonusVideoButton;
		
		// Seeds each power-up count at 0 and adsAllowed at "true" on first run, so later reads
		// find a value.
		if(!CryptoPlayerPrefs.HasKey("pu_needle")){
			CryptoPlayerPrefs.SetInt("pu_needle", 0);
		}
		if(!CryptoPlayerPrefs.HasKey("pu_nullifier")){
			CryptoPlayerPrefs.SetInt("pu_nullifier", 0);
		}
		if(!CryptoPlayerPrefs.HasKey("pu_respawner")){
			
			CryptoPlayerPrefs.SetInt("pu_respawner", 0);
		}
		if(!CryptoPlayerPrefs.HasKey("pu_doubler")){
			CryptoPlayerPrefs.SetInt("pu_doubler", 0);
		}
		if(!CryptoPlayerPrefs.HasKey("pu_chem")){
			CryptoPlayerPrefs.SetInt("pu_chem", 0);
		}
		if(!CryptoPlayerPrefs.HasKey("pu_nuke")){
			CryptoPlayerPrefs.SetInt("pu_nuke", 0);
		}
		if(!CryptoPlayerPrefs.HasKey("pu_piranha")){
			CryptoPlayerPrefs.SetInt("pu_piranha", 0);
		}
		if(!CryptoPlayerPrefs.HasKey("adsAllowed")){
			CryptoPlayerPrefs.SetString("adsAllowed", "true");
		}
		
		
		UIEventListener.Get(creditsTabButton).onClick += OnCreditsTabButton;
		UIEventListener.Get(helpTabButton).onClick += OnHelpTabButton;
		
		UIEventListener.Get(tutNextButton).onClick += OnTutNextButton;
		UIEventListener.Get(tutPrevButton).onClick += OnTutPrevButton;
		
		
		UIEventListener.Get(credhelpBackButton).onClick += onCredHelpBack;
		
		UIEventListener.Get(storeConfirmCancelButton).onClick += OnStoreConfirmCancelButton;
		UIEventListener.Get(storeConfirmPurchaseButton).onClick += OnStoreConfirmPurchaseButton;
		
	}
	
	void OnTestButton(GameObject g){
		Debug.LogError("Sending db score");
	}
	
	/// <summary>
	/// Posts a fixed score of 0 at level 1, with the mode string in the name field, using func SET
	/// on the scores endpoint. It only logs the reply.
	/// </summary>
	IEnumerator AddScoreToDB(){
		
		int score = 0;
		int gameLevel = 1;
		
		string gameMode = "Welcome";
		string val = string.Empty;
		string dn = "http://appmgr.studio.example/asns.php";
		WWWForm form = new WWWForm();
		form.AddField("Key", "YOUR_API_KEY");
		form.AddField("type", "All");
		form.AddField("func", "SET");
		
		
		form.AddField("sc", score);
		form.AddField("nm", gameMode);
		
		form.AddField("lv", gameLevel);
		
		WWW www = new WWW(dn, form); 
		yield return www;
		
		if(www.error == null){
			val = www.text;
			Debug.Log("Success - " + val);
		}
		else {
			Debug.LogError("Invalid Query - " + www.text);
		}
		
	}
	

	/// <summary>
	/// Opens the combined credits/help panel on the credits tab. curCredit and the panel alpha are
	/// reset so the first credit fades in through phase 1 of the cycle in Update.
	/// DisableButtonPanel deactivates the menu once its 0.1 s fade ends.
	/// </summary>
	void OnCredHelpButton(GameObject g){
		
		globalAdManager.HideTitleAd();
		
		PlayMenuClick();
		curState = TitleState.credhelp;
		curCredit = 0;
		textCreditPanel.alpha = 0f;
		TweenAlpha.Begin(buttonPanel.gameObject, 0.1f, 0f);
		StartCoroutine(DisableButtonPanel());
		
		creditsTabButton.GetComponent<UI2DSprite>().sprite2D = activeTab;
		helpTabButton.GetComponent<UI2DSprite>().sprite2D = inactiveTab;
		
		
		credhelpPanel.gameObject.SetActive(true);
		textCreditPanel.gameObject.SetActive(true);
		newHelpPanel.gameObject.SetActive(false);
		
		TweenAlpha.Begin(credhelpPanel.gameObject, 0.1f, 1f);
		
	}
	
	/// <summary>
	/// Fades the panel out, resets the credit cycle and returns to main. The coroutine shows the
	/// menu again at once and hides this panel 0.15 s later.
	/// </summary>
	void onCredHelpBack(GameObject g){
		PlayMenuBack();
		TweenAlpha.Begin(credhelpPanel.gameObject, 0.1f, 0f);
		CreditsExit();
		curState = TitleState.main;
		StartCoroutine(DisableCredHelpPanel());
	}
	
	/// <summary>
	/// Returns the cycle to the first credit at phase 0. The lines are set to a single space, not
	/// emptied.
	/// </summary>
	void CreditsExit(){
		curCredit = 0;
		creditTimer = 0f;
		textPass = 0;
		creditsLine1.text = " ";
		creditsLine2.text = " ";
		creditsLine3.text= " ";
	}
	
	IEnumerator DisableCredHelpPanel(){
		buttonPanel.gameObject.SetActive(true);
		TweenAlpha.Begin(buttonPanel.gameObject, 0.1f, 1f);
		yield return new WaitForSeconds(0.15f);
		credhelpPanel.gameObject.SetActive(false);
		// The title ad, hidden when the screen opened, is shown again only after the panel is
		// gone.
		globalAdManager.ShowTitleAd();
	}
	
	/// <summary>
	/// Switching to the credits tab restarts the cycle from the first credit.
	/// </summary>
	void OnCreditsTabButton(GameObject g){
		CreditsExit();
		creditsTabButton.GetComponent<UI2DSprite>().sprite2D = activeTab;
		helpTabButton.GetComponent<UI2DSprite>().sprite2D = inactiveTab;
		
		
		textCreditPanel.gameObject.SetActive(true);
		newHelpPanel.gameObject.SetActive(false);
		PlayMenuBack();
	}
	
	/// <summary>
	/// Opening help always resets to the first page, with Prev hidden and Next shown.
	/// </summary>
	void OnHelpTabButton(GameObject g){
		
		creditsTabButton.GetComponent<UI2DSprite>().sprite2D = inactiveTab;
		helpTabButton.GetComponent<UI2DSprite>().sprite2D = activeTab;
		
		
		textCreditPanel.gameObject.SetActive(false);
		newHelpPanel.gameObject.SetActive(true);
		PlayMenuBack();
		foreach(GameObject g2 in instructionPanels){
			g2.SetActive(false);
		}
		instructionPanels[0].SetActive(true);
		tutPrevButton.SetActive(false);
		tutNextButton.SetActive(true);
		curInstructionPanel = 0;
	}
	
	/// <summary>
	/// Next is hidden on the last page by SetTutButtons, so this handler is only reached while a
	/// later page exists.
	/// </summary>
	void OnTutNextButton(GameObject g){
		if(curInstructionPanel < instructionPanels.Length){
			instructionPanels[curInstructionPanel].SetActive(false);
			PlayMenuBack();
			curInstructionPanel++;
			instructionPanels[curInstructionPanel].SetActive(true);
		}
		
		SetTutButtons();
	}
	
	void OnTutPrevButton(GameObject g){
		if(curInstructionPanel > 0){
			instructionPanels[curInstructionPanel].SetActive(false);
			PlayMenuBack();
			curInstructionPanel--;
			instructionPanels[curInstructionPanel].SetActive(true);
		}
		
		SetTutButtons();
	}
	
	/// <summary>
	/// With four pages: on page 0 Prev is hidden and Next is shown, on pages 1 and 2 both are
	/// shown, and on page 3 only Prev is shown.
	/// </summary>
	void SetTutButtons(){
		if(curInstructionPanel > 0){
			tutPrevButton.SetActive(true);
		} else {
			tutPrevButton.SetActive(false);
		}
		
		if(curInstructionPanel < (instructionPanels.Length - 1)){
			tutNextButton.SetActive(true);
		} else {
			tutNextButton.SetActive(false);
		}
	}
	
	/// <summary>
	/// Same open flow as the credits/help panel, but for the separate creditsPanel.
	/// </summary>
	void onCreditsButton(GameObject g){
		
		globalAdManager.HideTitleAd();
		
		PlayMenuClick();
		curState = TitleState.credits;
		curCredit = 0;
		textCreditPanel.alpha = 0f;
		TweenAlpha.Begin(buttonPanel.gameObject, 0.1f, 0f);
		StartCoroutine(DisableButtonPanel());
		creditsPanel.gameObject.SetActive(true);
		
		TweenAlpha.Begin(creditsPanel.gameObject, 0.1f, 1f);
		
	}
	
	void onCreditsBack(GameObject g){
		PlayMenuBack();
		TweenAlpha.Begin(creditsPanel.gameObject, 0.1f, 0f);
		CreditsExit();
		curState = TitleState.main;
		StartCoroutine(DisableCreditsPanel());
	}
	IEnumerator DisableCreditsPanel(){
		buttonPanel.gameObject.SetActive(true);
		TweenAlpha.Begin(buttonPanel.gameObject, 0.1f, 1f);
		yield return new WaitForSeconds(0.15f);
		creditsPanel.gameObject.SetActive(false);
		globalAdManager.ShowTitleAd();
	}
	
	/// <summary>
	/// IDs 0 to 8 are store products (teeth packs and ad removal) and 101 to 107 are power-ups. IDs
	/// 7 and 8 show the same text. An ID not listed keeps the previous sprite and text, but the
	/// window is still shown.
	/// </summary>
	public void DisplayReward(int id){
		
		switch(id){
			case 0:
				rewardObject.GetComponent<SpriteRenderer>().sprite = RewardImages[0];
				rewardLabel.GetComponent<EasyFontTextMesh>().Text = "+20 Glorious Teeth!";
				break;
			case 1:
				rewardObject.GetComponent<SpriteRenderer>().sprite = RewardImages[1];
				rewardLabel.GetComponent<EasyFontTextMesh>().Text = "+70 Glorious Teeth!";
				break;
			case 2:
				rewardObject.GetComponent<SpriteRenderer>().sprite = RewardImages[2];
				rewardLabel.GetComponent<EasyFontTextMesh>().Text = "+125 Glorious Teeth!";
				break;
			case 3:
				rewardObject.GetComponent<SpriteRenderer>().sprite = RewardImages[3];
				rewardLabel.GetComponent<EasyFontTextMesh>().Text = "+270 Glorious Teeth!";
				break;
			case 4:
				rewardObject.GetComponent<SpriteRenderer>().sprite = RewardImages[4];
				rewardLabel.GetComponent<EasyFontTextMesh>().Text = "+700 Glorious Teeth!";
				break;
			case 5:
				rewardObject.GetComponent<SpriteRenderer>().sprite = RewardImages[5];
				rewardLabel.GetComponent<EasyFontTextMesh>().Text = "+1,500 Glorious Teeth!";
				break;
			case 6:
				rewardObject.GetComponent<SpriteRenderer>().sprite = RewardImages[6];
				rewardLabel.GetComponent<EasyFontTextMesh>().Text = "+3,500 Glorious Teeth!";
				break;
			case 7:
				rewardObject.GetComponent<SpriteRenderer>().sprite = RewardImages[7];
				rewardLabel.GetComponent<EasyFontTextMesh>().Text = "Ads Removed!";
				break;
			case 8:
				rewardObject.GetComponent<SpriteRenderer>().sprite = RewardImages[8];
				rewardLabel.GetComponent<EasyFontTextMesh>().Text = "Ads Removed!";
				break;
			case 101:
				rewardObject.GetComponent<SpriteRenderer>().sprite = RewardImages[9];
				rewardLabel.GetComponent<EasyFontTextMesh>().Text = "The Doubler +1";
				break;
			case 102:
				rewardObject.GetComponent<SpriteRenderer>().sprite = RewardImages[10];
				rewardLabel.GetComponent<EasyFontTextMesh>().Text = "Respawner +1";
				break;
			case 103:
				rewardObject.GetComponent<SpriteRenderer>().sprite = RewardImages[11];
				rewardLabel.GetComponent<EasyFontTextMesh>().Text = "Nullifier +1";
				break;
			case 104:
				rewardObject.GetComponent<SpriteRenderer>().sprite = RewardImages[12];
				rewardLabel.GetComponent<EasyFontTextMesh>().Text = "NeedleNose +1";
				break;
			case 105:
				rewardObject.GetComponent<SpriteRenderer>().sprite = RewardImages[13];
				rewardLabel.GetComponent<EasyFontTextMesh>().Text = "Piranha Swarm +3";
				break;
			case 106:
				rewardObject.GetComponent<SpriteRenderer>().sprite = RewardImages[14];
				rewardLabel.GetComponent<EasyFontTextMesh>().Text = "Chemical Spill +3";
				break;
			case 107:
				rewardObject.GetComponent<SpriteRenderer>().sprite = RewardImages[15];
				rewardLabel.GetComponent<EasyFontTextMesh>().Text = "Island Annihilator +1";
				break;
		}
		
		StartCoroutine(ShowRewardWindow());
		
	}
	
	/// <summary>
	/// Uses reward sprite 15 and also adds amt to the balance, which posts the new total to the
	/// server.
	/// </summary>
	public void DisplayBonusReward(int amt){
		rewardObject.GetComponent<SpriteRenderer>().sprite = RewardImages[15];
		rewardLabel.GetComponent<EasyFontTextMesh>().Text = "+" + amt.ToString() + " Glorious Bonus Teeth!";
		
		StartCoroutine(ShowRewardWindow());
		
		AddToTally(amt);
	}
	
	
	/// <summary>
	/// Timeline: the UI root fades out over 0.15 s while the window opens, then it is hidden, the
	/// particles restart and the sound plays unless muted. After a 2.65 s hold the UI root returns,
	/// the window closes and the UI fades back in over 0.1 s. Roughly 2.9 s in total.
	/// </summary>
	IEnumerator ShowRewardWindow(){
		TweenAlpha.Begin(uiRoot, 0.15f, 0f);
		RewardWindow.GetComponent<Tweener>().Play("OpenPanel");
		yield return new WaitForSeconds(0.15f);
		uiRoot.SetActive(false);
		rewardParticles.GetComponent<ParticleSystem>().time = 0f;
		rewardParticles.GetComponent<ParticleSystem>().Play();
		if(!gameSettingsObject.IsFXMuted()){
			fxSource.PlayOneShot(rewardAudio);
		}
		yield return new WaitForSeconds(2.65f);
		uiRoot.SetActive(true);	
		RewardWindow.GetComponent<Tweener>().Play("ClosePanel");
		yield return new WaitForSeconds(0.1f);
		TweenAlpha.Begin(uiRoot, 0.1f, 1f);
		rewardParticles.GetComponent<ParticleSystem>().Stop();
		yield return null;
	}
	
	/// <summary>
	/// Shows the rewarded placement only if it is ready, otherwise it just logs. OnBonusVideoButton
	/// checks readiness before spending a life.
	/// </summary>
	void ShowBonusVideoAd(){
		
        var options = new ShowOptions();
        options.resultCallback = HandleBonusShowResult;
		if (Advertisement.IsReady("rewardedVideo"))
        {
            Advertisement.Show("rewardedVideo", options);
        }
        else
        {
            Debug.LogError("Not ready");
        }
    }
	
    /// <summary>
    /// Only a finished video awards teeth. A skipped or failed one only logs.
    /// </summary>
    void HandleBonusShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("Video completed. User rewarded XXX credits.");
               	StartCoroutine(AwardBonusTeeth());
                break;
            case ShowResult.Skipped:
                Debug.LogWarning("Video was skipped.");
                break;
            case ShowResult.Failed:
                Debug.LogError("Video failed to show.");
                break;
        }
    }
	
	/// <summary>
	/// The random value is truncated before the multiply by 10, so 4.7 gives 4 and then 40 teeth.
	/// The 0.3 s wait lets the ad close before the reward window opens.
	/// </summary>
	IEnumerator AwardBonusTeeth(){
		int a = ((int)helpers.RandomBetween(3f, 6f)) * 10;
		yield return new WaitForSeconds(0.3f);
		
		DisplayBonusReward(a);
		
		yield return null;
	}
	
	/// <summary>
	/// Plays the default placement when ready, and otherwise launches at once. HandleShowResult
	/// launches for every result, so the game starts whether the ad finished, was skipped or
	/// failed.
	/// </summary>
	void ShowVideoAd(){
        var options = new ShowOptions();
        options.resultCallback = HandleShowResult;
		
        if (Advertisement.IsReady())
        {
            Advertisement.Show(null, options);
        }
        else
        {
            StartCoroutine(LaunchGame());
        }
    }
    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("Video completed.");
                break;
            case ShowResult.Skipped:
                Debug.LogWarning("Video was skipped.");
                break;
            case ShowResult.Failed:
                Debug.LogError("Video failed to show.");
                break;
        }
		StartCoroutine(LaunchGame());
    }
	
	
	/// <summary>
	/// A guest (userID "-1") only hears the back sound. Anyone else gets the store opened on its
	/// second tab.
	/// </summary>
	void onStoreButton(GameObject g){
		
		globalAdManager.HideTitleAd();
		
		if(gameSettingsObject.userID == "-1"){
			PlayMenuBack();
		} else {
			PlayMenuClick();
			curState = TitleState.store;
			
			TweenAlpha.Begin(buttonPanel.gameObject, 0.1f, 0f);
			StartCoroutine(DisableButtonPanel());
			storePanel.gameObject.SetActive(true);
			
			onStoreTabSelected(g, 1);
			
			TweenAlpha.Begin(storePanel.gameObject, 0.1f, 1f);
		}
		
	}
	
	void onStoreBack(GameObject g){
		PlayMenuBack();
		TweenAlpha.Begin(storePanel.gameObject, 0.1f, 0f);
		curState = TitleState.main;
		StartCoroutine(DisableStorePanel());
	}
	
	IEnumerator DisableStorePanel(){
		buttonPanel.gameObject.SetActive(true);
		TweenAlpha.Begin(buttonPanel.gameObject, 0.1f, 1f);
		yield return new WaitForSeconds(0.15f);
		storePanel.gameObject.SetActive(false);
		globalAdManager.ShowTitleAd();
	}
	
	/// <summary>
	/// Resets all three tabs to inactive and hides their panels, then activates the chosen one. The
	/// clicked object g is not read. When ads are no longer allowed, the third tab button is
	/// hidden.
	/// </summary>
	void onStoreTabSelected(GameObject g, int tabID){
		PlayMenuBack();
		store1Tab.GetComponentsInChildren<UI2DSprite>(true)[0].sprite2D = inactiveTab;
		store2Tab.GetComponentsInChildren<UI2DSprite>(true)[0].sprite2D = inactiveTab;
		store3Tab.GetComponentsInChildren<UI2DSprite>(true)[0].sprite2D = inactiveTab;
		store1Panel.gameObject.SetActive(false);
		store2Panel.gameObject.SetActive(false);
		store3Panel.gameObject.SetActive(false);
		if(tabID == 0){
			store1Tab.GetComponentsInChildren<UI2DSprite>(true)[0].sprite2D = activeTab;
			store1Panel.gameObject.SetActive(true);
		}
		if(tabID == 1){
			store2Tab.GetComponentsInChildren<UI2DSprite>(true)[0].sprite2D = activeTab;
			store2Panel.gameObject.SetActive(true);
		}
		if(tabID == 2){
			store3Tab.GetComponentsInChildren<UI2DSprite>(true)[0].sprite2D = activeTab;
			store3Panel.gameObject.SetActive(true);
		}
		
		if(!gameSettingsObject.AdsAllowed()){
			store3Tab.SetActive(false);
		}
		
	}
	
	/// <summary>
	/// The silent variant below does the same without the sound, because the purchase handler has
	/// already played one.
	/// </summary>
	IEnumerator CloseStoreConfirmPanel(){
		PlayMenuBack();
		TweenAlpha.Begin(storeConfirmPanel, 0.1f, 0f);
		yield return new WaitForSeconds(0.1f);
		storeConfirmPanel.SetActive(false);
		curState = TitleState.store;
	}
	
	IEnumerator SilentCloseStoreConfirmPanel(){
		TweenAlpha.Begin(storeConfirmPanel, 0.1f, 0f);
		yield return new WaitForSeconds(0.1f);
		storeConfirmPanel.SetActive(false);
		curState = TitleState.store;
	}
	
	void OnStoreConfirmCancelButton(GameObject g){
		StartCoroutine(CloseStoreConfirmPanel());
	}
	
	/// <summary>
	/// Deducts the price, raises the matching CryptoPlayerPrefs count (+1, or +3 for piranha and
	/// chem) and shows the reward. Prices match those in PurchaseItem and onStoreItemSelected. The
	/// balance was checked in onStoreItemSelected and is not checked again here. The ID is then
	/// reported through UpdateDBPup.
	/// </summary>
	void OnStoreConfirmPurchaseButton(GameObject g){
		PlayMenuBack();
		if(itemPurchaseID == 101){
			//score doubler
			UpdateTally(75);
			int t = CryptoPlayerPrefs.GetInt("pu_doubler");
			t++;
			CryptoPlayerPrefs.SetInt("pu_doubler", t);
			DisplayReward(101);
		} else
		if(itemPurchaseID == 102){
			//respawner
			UpdateTally(300);
			int t = CryptoPlayerPrefs.GetInt("pu_respawner");
			t++;
			CryptoPlayerPrefs.SetInt("pu_respawner", t);
			DisplayReward(102);
		} else
		if(itemPurchaseID == 103){
			//nullifier
			UpdateTally(150);
			int t = CryptoPlayerPrefs.GetInt("pu_nullifier");
			t++;
			CryptoPlayerPrefs.SetInt("pu_nullifier", t);
			DisplayReward(103);
		} else
		if(itemPurchaseID == 104){
			//needle
			UpdateTally(200);
			int t = CryptoPlayerPrefs.GetInt("pu_needle");
			t++;
			CryptoPlayerPrefs.SetInt("pu_needle", t);
			DisplayReward(104);
		} else
		if(itemPurchaseID == 105){
			//piranha
			UpdateTally(250);
			int t = CryptoPlayerPrefs.GetInt("pu_piranha");
			t += 3;
			CryptoPlayerPrefs.SetInt("pu_piranha", t);
			DisplayReward(105);
		} else
		if(itemPurchaseID == 106){
			//chem
			UpdateTally(350);
			int t = CryptoPlayerPrefs.GetInt("pu_chem");
			t += 3;
			CryptoPlayerPrefs.SetInt("pu_chem", t);
			DisplayReward(106);
		} else
		if(itemPurchaseID == 107){
			//nuke
			UpdateTally(400);
			int t = CryptoPlayerPrefs.GetInt("pu_nuke");
			t++;
			CryptoPlayerPrefs.SetInt("pu_nuke", t);
			DisplayReward(107);
		} else
		if(itemPurchaseID == 8){
			//ads removed
			UpdateTally(3500);
			CryptoPlayerPrefs.SetString("adsAllowed", "false");
			FlipToBonusItemTab();
		}
		
		globalAdManager.UpdateDBPup(itemPurchaseID);
		
		StartCoroutine(SilentCloseStoreConfirmPanel());
	}
	
	/// <summary>
	/// Opens the confirmation with the item's title and price and records itemPurchaseID. An ID not
	/// listed leaves both labels empty and itemPurchaseID unchanged.
	/// </summary>
	IEnumerator PurchaseItem(int itemID){
		
		curState = TitleState.storeConfirm;
		storeConfirmPanel.SetActive(true);
		TweenAlpha.Begin(storeConfirmPanel, 0.1f, 1f);
		
		string descr = string.Empty;
		string title = string.Empty;
		
		if(itemID == 101){
			title = "Purchase Item - Score Doubler?";
			descr = "Are you sure you want to spend " + 75.ToString() + " teeth on this item?";
			itemPurchaseID = 101;
		}
		if(itemID == 102){
			title = "Purchase Item - Instant Respawner?";
			descr = "Are you sure you want to spend " + 300.ToString() + " teeth on this item?";
			itemPurchaseID = 102;
		}
		if(itemID == 103){
			title = "Purchase Item - Electrical Nullifier?";
			descr = "Are you sure you want to spend " + 150.ToString() + " teeth on this item?";
			itemPurchaseID = 103;
		}
		if(itemID == 104){
			title = "Purchase Item - Needle Nose?";
			descr = "Are you sure you want to spend " + 200.ToString() + " teeth on this item?";
			itemPurchaseID = 104;
		}
		if(itemID == 105){
			title = "Purchase Item - Piranha Swarm?";
			descr = "Are you sure you want to spend " + 250.ToString() + " teeth on this item?";
			itemPurchaseID = 105;
		}
		if(itemID == 106){
			title = "Purchase Item - Chemical Spill?";
			descr = "Are you sure you want to spend " + 350.ToString() + " teeth on this item?";
			itemPurchaseID = 106;
		}
		if(itemID == 107){
			title = "Purchase Item - Island Annihilator?";
			descr = "Are you sure you want to spend " + 400.ToString() + " teeth on this item?";
			itemPurchaseID = 107;
		}
		if(itemID == 8){
			title = "Purchase Item - Remove Ads?";
			descr = "Are you sure you want to spend " + 3500.ToString() + " teeth on this?";
			itemPurchaseID = 8;
		}
		
		confirmTitleLabel.text = title;
		confirmDescrLabel.text = descr;
		
		yield return null;
	}
	
	/// <summary>
	/// The itemID parameter is not read; the ID comes from the clicked object's storeItem. Routing:
	/// 8 is ad removal paid in teeth (3500), 7 is a durable in-app purchase, 0 to 6 are consumable
	/// in-app purchases, and 101 to 107 are power-ups paid in teeth. Example: with 120 teeth,
	/// choosing Needle Nose (200) opens the not-enough panel instead of the confirmation.
	/// </summary>
	public void onStoreItemSelected(GameObject g, int itemID){
		PlayMenuClick();
		
		int id = g.GetComponent<storeItem>().itemID;
		
		if(id == 8){
			Debug.Log("Purchasing item id: " + id.ToString());
			
			if(CryptoPlayerPrefs.GetInt("teeth") < 3500){
				Debug.LogError("Not enough teeth - Have: " + CryptoPlayerPrefs.GetInt("teeth"));
				ShowNotEnufPanel(3500, CryptoPlayerPrefs.GetInt("teeth"), "Remove Ads - " + 3500.ToString("N0", CultureInfo.InvariantCulture) + " Teeth");
			} else
			if(CryptoPlayerPrefs.GetInt("teeth") >= 3500){
				StartCoroutine(PurchaseItem(8));
			}
		} else if(id == 7){
			Debug.Log("Purchasing item id: " + id.ToString());
			iapScript.BuyDurable(7);
		} else if(id >= 0 && id <= 6){
			Debug.Log("Purchasing item id: " + id.ToString());
			iapScript.BuyConsumable(id);
		}
		else if(id != 8) {
			if(id == 101){
				if(CryptoPlayerPrefs.GetInt("teeth") < 75){
					ShowNotEnufPanel(75, CryptoPlayerPrefs.GetInt("teeth"), "The Score Doubler - " + 75.ToString("N0", CultureInfo.InvariantCulture) + " Teeth");
				} else {
					//teeth purchase
					StartCoroutine(PurchaseItem(101));
				}
			}
			if(id == 102){
				if(CryptoPlayerPrefs.GetInt("teeth") < 300){
					ShowNotEnufPanel(300, CryptoPlayerPrefs.GetInt("teeth"), "Instant Respawner - " + 300.ToString("N0", CultureInfo.InvariantCulture) + " Teeth");
				} else {
					//teeth purchase
					StartCoroutine(PurchaseItem(102));
				}
			}
			
			
			if(id == 103){
				if(CryptoPlayerPrefs.GetInt("teeth") < 150){
					ShowNotEnufPanel(150, CryptoPlayerPrefs.GetInt("teeth"), "Electrical Nullifier - " + 150.ToString("N0", CultureInfo.InvariantCulture) + " Teeth");
				} else {
					//teeth purchase
					StartCoroutine(PurchaseItem(103));
				}
			}
			if(id == 104){
				if(CryptoPlayerPrefs.GetInt("teeth") < 200){
					ShowNotEnufPanel(200, CryptoPlayerPrefs.GetInt("teeth"), "Needle Nose - " + 200.ToString("N0", CultureInfo.InvariantCulture) + " Teeth");
				} else {
					//teeth purchase
					StartCoroutine(PurchaseItem(104));
				}
			}
			
			
			if(id == 105){
				if(CryptoPlayerPrefs.GetInt("teeth") < 250){
					ShowNotEnufPanel(250, CryptoPlayerPrefs.GetInt("teeth"), "Piranha Swarm - " + 250.ToString("N0", CultureInfo.InvariantCulture) + " Teeth");
				} else {
					//teeth purchase
					StartCoroutine(PurchaseItem(105));
				}
			}
			
			if(id == 106){
				if(CryptoPlayerPrefs.GetInt("teeth") < 350){
					ShowNotEnufPanel(350, CryptoPlayerPrefs.GetInt("teeth"), "Chemical Spill - " + 350.ToString("N0", CultureInfo.InvariantCulture) + " Teeth");
				} else {
					//teeth purchase
					StartCoroutine(PurchaseItem(106));
				}
			}
			
			if(id == 107){
				if(CryptoPlayerPrefs.GetInt("teeth") < 400){
					ShowNotEnufPanel(400, CryptoPlayerPrefs.GetInt("teeth"), "Island Annihilator - " + 400.ToString("N0", CultureInfo.InvariantCulture) + " Teeth");
				} else {
					//teeth purchase
					StartCoroutine(PurchaseItem(107));
				}
			}
		}
	}
	
	
	/// <summary>
	/// Subtracts with no lower bound, stores the result and posts it. Example: 500 teeth minus 75
	/// stores and posts 425.
	/// </summary>
	void UpdateTally(int val){
		int t = CryptoPlayerPrefs.GetInt("teeth");
		t -= val;
		CryptoPlayerPrefs.SetInt("teeth", t);
		StartCoroutine(UpdateDBTally(t));
	}
	
	void AddToTally(int val){
		int t = CryptoPlayerPrefs.GetInt("teeth");
		t += val;
		CryptoPlayerPrefs.SetInt("teeth", t);
		StartCoroutine(UpdateDBTally(t));
	}
	
	/// <summary>
	/// Posts the userID, whole seconds since the Unix epoch, the app name and the new tally. The
	/// local syncError hides the field of the same name, so a failure here is not seen by Update.
	/// CryptoPlayerPrefs is saved whatever the reply, so the local balance is kept even if the
	/// upload fails.
	/// </summary>
	IEnumerator UpdateDBTally(int val){
		
		string syncError = string.Empty;
		double timestamp = System.DateTime.UtcNow.Subtract(new System.DateTime(1970, 1, 1, 0, 0, 0)).TotalSeconds;
		string uploadURL = "http://appmgr.studio.example/updTly.php";
		string uid = PlayerPrefs.GetString("userID");
		
		WWWForm postForm = new WWWForm();
		postForm.AddField("newUserKey", "YOUR_API_KEY");
		postForm.AddField("profileName", uid);
		postForm.AddField("seconds", System.Convert.ToInt32(timestamp));
		postForm.AddField("appName", "asns");
		
		postForm.AddField("tly", val);
		
		
		WWW cr_post = new WWW(uploadURL, postForm);
		yield return cr_post;
		if(cr_post.error != null){
			syncError = cr_post.error;
		} else {
			if(cr_post.text.Substring( 0, 7 ) == "success"){
				
			}
		}
		CryptoPlayerPrefs.Save();
		
	}
	
	/// <summary>
	/// Shows the shortfall as price minus amount. Example: price 300 with 120 held reads "need at
	/// least 180 more".
	/// </summary>
	public void ShowNotEnufPanel(int price, int amount, string title){
		PlayMenuClick();
		notEnufPanel.gameObject.SetActive(true);
		neTitle.text = title;
		
		int d = price - amount;
		neMessage.text = "You do not have enough teeth to purchase this item.\n\nYou currently have " + amount.ToString() + " and need at least " + d.ToString() + " more.";
		neMessage2.text = "Purchase or earn some more teeth\nand try this purchase again!";
		
		TweenAlpha.Begin(notEnufPanel.gameObject, 0.15f, 1f);
		curState = TitleState.storeNotEnuf;
	}
	
	void OnNotEnufBack(GameObject g){
		PlayMenuClick();
		StartCoroutine(DisableNotEnufPanel());
	}
	
	IEnumerator DisableNotEnufPanel(){
		TweenAlpha.Begin(notEnufPanel.gameObject, 0.1f, 0f);
		yield return new WaitForSeconds(0.15f);
		notEnufPanel.gameObject.SetActive(false);
		curState = TitleState.store;
	}

	
	/// <summary>
	/// Reuses the not-enough panel for plain information. price is not read. The storeInfo state
	/// routes Escape to OnItemInfoBack.
	/// </summary>
	public void ShowItemInfoPanel(int price, string title, string messageText){
		PlayMenuClick();
		notEnufPanel.gameObject.SetActive(true);
		neTitle.text = title;
		
		neMessage.text = messageText;
		neMessage2.text = string.Empty;
		
		TweenAlpha.Begin(notEnufPanel.gameObject, 0.15f, 1f);
		curState = TitleState.storeInfo;
	}
	
	void OnItemInfoBack(GameObject g){
		PlayMenuClick();
		StartCoroutine(DisableItemInfoPanel());
	}
	
	IEnumerator DisableItemInfoPanel(){
		TweenAlpha.Begin(notEnufPanel.gameObject, 0.1f, 0f);
		yield return new WaitForSeconds(0.15f);
		notEnufPanel.gameObject.SetActive(false);
		curState = TitleState.store;
	}
	
	
	
	
	/// <summary>
	/// Checks the text shown in the two label fields: each needs at least 6 characters. The error
	/// lines build up in err, and the request starts only when err is still empty.
	/// </summary>
	void onOnlineLoginSubmit(GameObject g){
		PlayMenuClick();
		
		Debug.LogError("Hit Submit");
		string err = string.Empty;
		
		if(userNameInputField.text.Length < 6){
			err += ("Username must be a minimum of 6 characters.\n");
		}
		if(userPassInputField.text.Length < 6){
			err += ("Password must be a minimum of 6 characters.\n");
		}
		
		onlineLoginErrorField.text = err;
		
		if(err.Length < 1){
			StartCoroutine(LoginOnlineForm());
		}
	}
	
	IEnumerator LoginOnlineForm(){
		string username = userNameInputField.text;
		// The password sent is the UIInput value passed through helpers.Md5Sum, not the label text
		// that was length-checked.
		string password = helpers.Md5Sum(passwordInputBox.GetComponent<UIInput>().value);
		
		string returnedData = string.Empty;
		string dn = "http://appmgr.studio.example/asnsrtrv.php";
		WWWForm form = new WWWForm();
		form.AddField("Key", "YOUR_API_KEY");
		form.AddField("un", username);
		form.AddField("pw", password);
		
		WWW www = new WWW(dn, form); 
		yield return www;
		
		if(www.error == null){
			returnedData = www.text;
			
			// A reply starting with "-1" is shown as the error text. Any other successful reply is
			// treated as profile data.
			if(returnedData.Substring(0, 2) == "-1"){
				onlineLoginErrorField.text = www.text;
			} else {
				ProcessUserLoginData(returnedData);
			}
			
		}
		else {
			onlineLoginErrorField.text = "Error Retrieving: " + www.error + " -- " + www.text;
			returnedData = "Invalid Query";
		}
	}	
	
	/// <summary>
	/// The reply is split on "|" with empty parts dropped: item 0 is the userID and item 2 the user
	/// name. Example: "42|x|shark01" gives ID 42 and name shark01. The typed password, not its
	/// hash, is what gets stored.
	/// </summary>
	private void ProcessUserLoginData(string data){
		string[] items = data.Split(new string[] {"|"}, StringSplitOptions.RemoveEmptyEntries);

		StartCoroutine(SaveDownloadedProfile(items[0], passwordInputBox.GetComponent<UIInput>().value, items[2]));
	}
	
	/// <summary>
	/// Writes the downloaded identity into the settings object and the prefs, makes sure the
	/// profile folder exists, replaces any file for the same name with "name|pass|id", then closes
	/// the profile panels and returns to the menu.
	/// </summary>
	private IEnumerator SaveDownloadedProfile(string tmpUID, string tmpUP, string tmpUN){
		Debug.Log("Entered SaveDownloadedProfile() coroutine");
		
		gameSettingsObject.userID = tmpUID;
		gameSettingsObject.userPass = tmpUP;
		gameSettingsObject.userName = tmpUN;
		
		PlayerPrefs.SetString("userName", tmpUN);
		PlayerPrefs.SetString("userID", tmpUID);
		PlayerPrefs.SetString("userPass", tmpUP);
		if(!Directory.Exists(helpers._FileLocation + helpers._FileFolder)){
			try{
				Directory.CreateDirectory(helpers._FileLocation + helpers._FileFolder);
			} catch (Exception e){
				Debug.LogError(e.Message);
			}
			Debug.LogError("Directory didnt exist, created");
		}
		try{
			string fn = helpers._FileLocation + helpers._FileFolder + tmpUN + helpers._FileName;
			// File.Delete does not throw when the file is absent, so a first download only logs
			// here.
			File.Delete(fn);
			Debug.LogError("Delete File " + fn);
		} catch (Exception e){
			Debug.LogError(e.Message);
		}

		var sb = new StringBuilder();
		sb.Append(gameSettingsObject.userName);
		sb.Append("|");
		sb.Append(gameSettingsObject.userPass);
		sb.Append("|");
		sb.Append(gameSettingsObject.userID);
		
		Debug.LogError("Saving FIle");
		try{
			using (StreamWriter outfile = new StreamWriter(helpers._FileLocation + helpers._FileFolder + tmpUN + helpers._FileName)) {
				outfile.Write(sb.ToString());
				outfile.Close();
			}
		} catch (Exception e){
			Debug.LogError(e.Message);
		}
		Debug.LogError("Saved");
		yield return null;

		KillProfilePanels();
		// onLoginBack puts the screen in initial, so the next Update reloads this profile from
		// prefs and fetches its tally.
		onLoginBack(gameObject);
	}
	
	
	/// <summary>
	/// Clears the fields and error text, then shows only the online login panel. The userLoginBox
	/// state gives Update nothing to do.
	/// </summary>
	void onOnlineLoginButton(GameObject g){
		PlayMenuClick();
		
		userNameInputField.text = string.Empty;
		userPassInputField.text = string.Empty;
		onlineLoginErrorField.text = string.Empty;
		
		currentProfileState = ProfileState.userLoginBox;
		KillProfilePanels();
		
		onlineLoginPanel.gameObject.SetActive(true);
		
		Debug.LogError("Online Login");
	}
	
	void onNewPlayerButton(GameObject g){
		PlayMenuClick();
		KillProfilePanels();
		currentProfileState = ProfileState.createUser;
	}
	
	/// <summary>
	/// Loads the chosen file into the settings and prefs, then calls onPlayButton. ReturnToMainMenu
	/// was set when the login screen opened, so for a loaded user that call returns to the menu
	/// rather than launching.
	/// </summary>
	void onloadProfileLaunchButton(GameObject g){
		
		globalAdManager.ShowTitleAd();
		
		
		KillProfilePanels();
		loginPanel.gameObject.SetActive(false);
		Debug.LogError(currentlySelectedFilename);
		LoadSelectedProfile(currentlySelectedFilename);
		onPlayButton(g);
	}
	
	/// <summary>
	/// Reads the first line, "name|pass|id" as both save methods write it, into items 0, 1 and 2.
	/// If the file is missing the settings are left as they are, yet the prefs are still rewritten
	/// from them. Exceptions are only logged.
	/// </summary>
	private void LoadSelectedProfile(string profileFileName){
		string dataLine = string.Empty;
		
		try{
			string dataFile = helpers._FileLocation + helpers._FileFolder + profileFileName;
			if(File.Exists(dataFile)){
				using(StreamReader sr = new StreamReader(dataFile)){
					dataLine = sr.ReadLine();
				}
				
				string[] items = dataLine.Split(new string[] {"|"}, StringSplitOptions.RemoveEmptyEntries);
		
				gameSettingsObject.userID = items[2];
				gameSettingsObject.userName = items[0];
				gameSettingsObject.userPass = items[1];
			}
		} catch (Exception e){
			Debug.LogError(e.Message);
		}
		PlayerPrefs.SetString("userID", gameSettingsObject.userID);
		PlayerPrefs.SetString("userPass", gameSettingsObject.userPass);
		PlayerPrefs.SetString("userName", gameSettingsObject.userName);
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// The name must have at least 3 characters and differ from the default "PlayerOne". A
	/// two-letter name, for example, only plays the back sound.
	/// </summary>
	void onCreateNewButton(GameObject g){
		if(nameEntryLabel.text.Length < 3 || nameEntryLabel.text == "PlayerOne"){
			PlayMenuBack();
		} else {
			PlayMenuClick();
			KillProfilePanels();
			currentProfileState = ProfileState.createUser2;
		}
		
	}
	
	/// <summary>
	/// Logs out first, then resets paging, selection and the save flags. It opens the login panel
	/// in checkExistingProfiles with gotProfileFiles false so Update rescans the folder.
	/// </summary>
	void onUserLogin(GameObject g){
		globalAdManager.HideTitleAd();
		
		LogoutCurrentUser(gameObject); //call this to cleanup the tally, in case they didnt
		startProfNum = 0;
		currentlySelectedFilename = string.Empty;
		onlineProfileSaved = false;
		profileSaveStarted = false;
		PlayMenuClick();
		curState = TitleState.login;
		currentProfileState = ProfileState.checkExistingProfiles;
		gotProfileFiles = false;
		
		TweenAlpha.Begin(buttonPanel.gameObject, 0.1f, 0f);
		StartCoroutine(DisableButtonPanel());
		loginPanel.gameObject.SetActive(true);
		
		TweenAlpha.Begin(loginPanel.gameObject, 0.1f, 1f);
		ReturnToMainMenu = true;
	}
	
	/// <summary>
	/// Setting initial makes the next Update rebuild the profile from prefs before switching to
	/// main.
	/// </summary>
	void onLoginBack(GameObject g){
		PlayMenuBack();
		TweenAlpha.Begin(loginPanel.gameObject, 0.1f, 0f);
		curState = TitleState.initial;
		StartCoroutine(DisableLoginPanel());
	}
	
	IEnumerator DisableLoginPanel(){
		globalAdManager.ShowTitleAd();
		buttonPanel.gameObject.SetActive(true);
		TweenAlpha.Begin(buttonPanel.gameObject, 0.1f, 1f);
		yield return new WaitForSeconds(0.15f);
		KillProfilePanels();
		currentProfileState = ProfileState.checkExistingProfiles;
		gotProfileFiles = false;
		loginPanel.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Deletes the stored identity, turns the settings into the guest "-1" and sets initial. It
	/// also clears the local achievements and their widgets and resets the fetch flags, so the next
	/// Update fetches achievements again. Balance labels are reset to 0.
	/// </summary>
	void LogoutCurrentUser(GameObject g){
		PlayMenuClick();
		PlayerPrefs.DeleteKey("userID");
		PlayerPrefs.DeleteKey("userName");
		PlayerPrefs.DeleteKey("userPass");
		
		gameSettingsObject.userID = "-1";
		gameSettingsObject.userName = string.Empty;
		gameSettingsObject.userPass = string.Empty;
		
		curState = TitleState.initial;
		PlayerPrefs.Save();
		
		//achievements
		achievementsCompleted = false;
		helpers.ClearAchievements();
		DeleteAchievementWidgets();
		ReloadAchievements();
		
		
		teethLabel.text = "0";
		storeTeethLabel.text = "0";	
		
	}
	
	/// <summary>
	/// Moves back one page of six. The arrow is hidden on the first page, and Update clamps a
	/// negative start to 0.
	/// </summary>
	void leftFileArrowButton(GameObject g){
		PlayMenuClick();
		SelectThisFile(-1); //deselect the star
		startProfNum -= maxProfilesPerScreen;
		fileItemsChanged = true;
	}
	
	/// <summary>
	/// Moves forward one page. Update shows this arrow only while entries remain past the current
	/// page.
	/// </summary>
	void rightFileArrowButton(GameObject g){
		PlayMenuClick();
		SelectThisFile(-1); //deselect the star
		startProfNum += maxProfilesPerScreen;
		fileItemsChanged = true;
	}
	
	void OnAccountFileSelectedMultiple(GameObject g, int id){
		SelectThisFile(id);
		
		print("Clicked filename: " + fileItemWidgets[id].gameObject.GetComponent<fileTag>().GetAccountName() + " -- " + fileItemWidgets[id].gameObject.GetComponent<fileTag>().GetFileName());
	}
	
	/// <summary>
	/// Marks the slot and opens the delete confirmation. deleteFileID holds the slot on the current
	/// page.
	/// </summary>
	void OnAccountFileSelectedDelete(GameObject g, int id){
		SelectThisFile(id);
		deleteFileID = id;
		deleteProfilePanel.gameObject.SetActive(true);
	}
	
	void onCancelDelete(GameObject g){
		PlayMenuBack();
		deleteProfilePanel.gameObject.SetActive(false);
		deleteFileID = -1;
	}
	/// <summary>
	/// Deletes the file at page offset plus slot, then sends the login screen back to page 0 and a
	/// fresh folder scan. Errors are only logged.
	/// </summary>
	void onDeleteProfile(GameObject g){
		PlayMenuClick();
		Debug.LogError("Deleting File");
		try{
			string fn = helpers._FileLocation + helpers._FileFolder + fileItemList[startProfNum + deleteFileID].fileName;
			File.Delete(fn);
			Debug.LogError("Delete File " + fn);
		} catch (Exception e){
			Debug.LogError(e.Message);
		}
		
		startProfNum = 0;
		currentlySelectedFilename = string.Empty;
		gotProfileFiles = false;

		SelectThisFile(-1); //deselect the star
		
		fileItemsChanged = true;
		deleteFileID = -1;
		deleteProfilePanel.gameObject.SetActive(false);
		currentProfileState = ProfileState.checkExistingProfiles;
		gotProfileFiles = false;
	}
	
	/// <summary>
	/// Sprite child 0 of each slot is the star icon and sprite child 1 is a highlight. -1 clears
	/// every slot but keeps currentlySelectedFilename, so after paging the redraw in Update can
	/// star that file again.
	/// </summary>
	private void SelectThisFile(int id){
		
		PlayMenuClick();
		//unselect all
		for(int x = 0; x < maxProfilesPerScreen; x++){
			fileItemWidgets[x].GetComponentsInChildren<UI2DSprite>(true)[0].sprite2D = grayStar;
			fileItemWidgets[x].GetComponentsInChildren<UI2DSprite>(true)[1].gameObject.SetActive(false);
		}
		//select this file id
		if(id != -1){
			fileItemWidgets[id].GetComponentsInChildren<UI2DSprite>(true)[0].sprite2D = star;
			fileItemWidgets[id].GetComponentsInChildren<UI2DSprite>(true)[1].gameObject.SetActive(true);
			currentlySelectedFilename = fileItemWidgets[id].GetComponent<fileTag>().GetFileName();
		}
	}
	
	/// <summary>
	/// Hides the five profile sub-panels. Update re-activates the one for the current state on the
	/// next frame.
	/// </summary>
	void KillProfilePanels(){
		selectUserPanel.gameObject.SetActive(false);
		createUser1Panel.gameObject.SetActive(false);
		createUser2Panel.gameObject.SetActive(false);
		deleteProfilePanel.gameObject.SetActive(false);
		onlineLoginPanel.gameObject.SetActive(false);
	}

	/// <summary>
	/// Stores the entered name locally before the server call, then starts the account request.
	/// </summary>
	private void CreatePlayerID(){
		isSyncing = true;
		string userProfileLabel = nameEntryLabel.text;
		PlayerPrefs.SetString("userName", userProfileLabel);
		gameSettingsObject.userName = userProfileLabel;
		PlayerPrefs.Save();
		StartCoroutine(CreateOnlineID());
	}

		//creates new user in db and downloads their user id.
		IEnumerator CreateOnlineID(){
			syncError = string.Empty;
			Debug.Log( "Entered CreateUserID() coroutine" );
			
			double timestamp = System.DateTime.UtcNow.Subtract(new System.DateTime(1970, 1, 1, 0, 0, 0)).TotalSeconds;
			string uploadURL = "http://appmgr.studio.example/createUserID.php";
			
			WWWForm postForm = new WWWForm();
			postForm.AddField("newUserKey", "YOUR_API_KEY");
			
			
			postForm.AddField("profileName", nameEntryLabel.text);
			postForm.AddField("seconds", System.Convert.ToInt32(timestamp));
			postForm.AddField("appName", "asns");

			WWW cr_post = new WWW(uploadURL, postForm);
			yield return cr_post;
			if(cr_post.error != null)
			{
				print("Error during sync: " + cr_post.error);
				isSyncing = false;
				syncError = cr_post.error;
			}
			else
			{
				print("Sync successful");
				
				if(cr_post.text.StartsWith("success")){
				string[] items = cr_post.text.Split(new char[] {'-'});

				
				Debug.LogError("Line: " + items[0]);
				Debug.LogError("Line: " + items[1]);
				
				
				Debug.Log("Added User ID To Database");
				
				string newUserID = items[1];
				string newUserPass = items[2];
				// Loads the new account's balance and power-up counts from the server in parallel
				// with storing its identity.
				StartCoroutine(GetTeethTally(newUserID));
				
				PlayerPrefs.SetString("userID", newUserID);
				PlayerPrefs.SetString("userPass", newUserPass);
				gameSettingsObject.userID = newUserID;
				gameSettingsObject.userPass = newUserPass;
				
				PlayerPrefs.Save();
				isSyncing = false;
				} else {
					syncError = "Error creating user: " + cr_post.text;
				}
			}
			onlineProfileSaved = true;
			StartCoroutine(SaveLocalProfile());
		}
	
	
	/// <summary>
	/// Makes two posts in sequence. The first returns the balance as an integer, shown with
	/// invariant grouping (12345 becomes "12,345"). The second returns "|"-separated counts whose
	/// first seven fill the power-ups in the order doubler, respawner, nullifier, needle, piranha,
	/// chem, nuke. The second request runs even when the first fails. A reply that is not numeric
	/// throws inside the coroutine and ends it.
	/// </summary>
	private IEnumerator GetTeethTally(string uid){
		Debug.Log("Entered GetTeethTally() coroutine");
		syncError = string.Empty;
		string uploadURL = "http://appmgr.studio.example/asnsTally.php";
		
		WWWForm postForm = new WWWForm();
		postForm.AddField("key", "YOUR_API_KEY");
		postForm.AddField("uid", uid);

		WWW cr_post = new WWW(uploadURL, postForm);
		yield return cr_post;
		if(cr_post.error != null)
		{
			print("TTally> Error during sync: " + cr_post.error);
			teethLabel.text = "0 - Error during sync";
			storeTeethLabel.text = "0 - Error during sync";
			isSyncing = false;
			syncError = cr_post.error;
		}
		else
		{
			//update teeth tally
			int t = System.Convert.ToInt32(cr_post.text);
			CryptoPlayerPrefs.SetInt("teeth", t);
			string teeth = t.ToString("N0", CultureInfo.InvariantCulture);
			teethLabel.text = teeth;
			storeTeethLabel.text = teeth;
			PlayerPrefs.Save();
		}

		
		
		uploadURL = "http://appmgr.studio.example/asnsTally2.php";
		
		postForm = new WWWForm();
		postForm.AddField("key", "YOUR_API_KEY");
		postForm.AddField("uid", uid);
		
		cr_post = new WWW(uploadURL, postForm);
		yield return cr_post;
		
		if(cr_post.error != null)
		{
			print("Error during sync: " + cr_post.error);
			teethLabel.text = "0 - Error during sync";
			storeTeethLabel.text = "0 - Error during sync";
			isSyncing = false;
			syncError = cr_post.error;
		}
		else
		{
			string[] items = cr_post.text.Split(new string[] {"|"}, StringSplitOptions.RemoveEmptyEntries);
			int[] pup = new int[8];
			for(int x = 0; x < 8; x++){
				pup[x] = System.Convert.ToInt32(items[x]);
			}
			
			
			CryptoPlayerPrefs.SetInt("pu_doubler", pup[0]);
			CryptoPlayerPrefs.SetInt("pu_respawner", pup[1]);
			CryptoPlayerPrefs.SetInt("pu_nullifier", pup[2]);
			CryptoPlayerPrefs.SetInt("pu_needle", pup[3]);
			CryptoPlayerPrefs.SetInt("pu_piranha", pup[4]);
			CryptoPlayerPrefs.SetInt("pu_chem", pup[5]);
			CryptoPlayerPrefs.SetInt("pu_nuke", pup[6]);
			
			// The eighth value sets adsAllowed to "false" when it equals this fixed number, and to
			// "true" otherwise.
			if(pup[7] != 1756){
				CryptoPlayerPrefs.SetString("adsAllowed", "true");
			} else if(pup[7] == 1756){
				CryptoPlayerPrefs.SetString("adsAllowed", "false");
			}
			
			PlayerPrefs.Save();
		}
	}
	
	
	/// <summary>
	/// Writes "name|pass|id" to the folder under the entered name plus helpers._FileName.
	/// localProfileSaved is set even when writing failed, since exceptions are only logged.
	/// </summary>
	private IEnumerator SaveLocalProfile(){
		Debug.Log("Entered SaveLocalProfile() coroutine");
		if(!Directory.Exists(helpers._FileLocation + helpers._FileFolder)){
			try{
				Directory.CreateDirectory(helpers._FileLocation + helpers._FileFolder);
			} catch (Exception e){
				Debug.LogError(e.Message);
			}
			Debug.LogError("Directory didnt exist, created");
		}
		

		var sb = new StringBuilder();
		sb.Append(gameSettingsObject.userName);
		sb.Append("|");
		sb.Append(gameSettingsObject.userPass);
		sb.Append("|");
		sb.Append(gameSettingsObject.userID);
		
		Debug.LogError("Saving FIle");
		try{
		using (StreamWriter outfile = new StreamWriter(helpers._FileLocation + helpers._FileFolder + nameEntryLabel.text +  helpers._FileName)) {
			outfile.Write(sb.ToString());
			outfile.Close();
		}
		} catch (Exception e){
			Debug.LogError(e.Message);
		}
		Debug.LogError("Saved");
		localProfileSaved = true;
		yield return null;
	}


	/// <summary>
	/// Opens the panel and resets the fetch flags. The achievements branch of Update builds the
	/// widgets once both loads report complete.
	/// </summary>
	void onAchievements(GameObject g){
		
		globalAdManager.HideTitleAd();
		
		PlayMenuClick();
		curState = TitleState.achievements;
		
		TweenAlpha.Begin(buttonPanel.gameObject, 0.1f, 0f);
		StartCoroutine(DisableButtonPanel());
		achievePanel.gameObject.SetActive(true);
		
		TweenAlpha.Begin(achievePanel.gameObject, 0.1f, 1f);
		
		ReloadAchievements();
	}

	void onAchievementsBack(GameObject g){
		PlayMenuBack();
		TweenAlpha.Begin(achievePanel.gameObject, 0.1f, 0f);
		curState = TitleState.main;
		StartCoroutine(DisableAchievementsPanel());
	}
	
	IEnumerator DisableAchievementsPanel(){
		buttonPanel.gameObject.SetActive(true);
		TweenAlpha.Begin(buttonPanel.gameObject, 0.1f, 1f);
		yield return new WaitForSeconds(0.15f);
		achievePanel.gameObject.SetActive(false);
		globalAdManager.ShowTitleAd();
	}

	void onAchievementsRefresh(GameObject g){
		PlayMenuClick();
		DeleteAchievementWidgets();
		ReloadAchievements();
	}
	
	void onAchievementsShowAll(GameObject g){
		PlayMenuClick();
		showAllAchievements = !showAllAchievements;
		if(showAllAchievements){
			showAllIndicator.sprite2D = enabledSprite;
		} else {
			showAllIndicator.sprite2D = disabledSprite;
		}
		DeleteAchievementWidgets();
		ReloadAchievements();
	}
	
	/// <summary>
	/// Clears this class's flags and the achievement system's completion flags. The next Update
	/// starts a new fetch, and the achievements branch waits for both LoadAllComplete and
	/// LoadPlayerComplete.
	/// </summary>
	void ReloadAchievements(){
		achievementsCompleted = false;
		achievementsFetched = false;
		sollavoAchievements.LoadAllComplete = false;
		sollavoAchievements.LoadPlayerComplete = false;
	}
	/// <summary>
	/// Destroy is deferred to the end of the frame, so removing children while iterating the
	/// transform is fine.
	/// </summary>
	void DeleteAchievementWidgets(){
		foreach(Transform child in achievementScrollView.transform) {
			 GameObject.Destroy(child.gameObject);
		}
	}
	
	/// <summary>
	/// The disabled sprite marks a muted channel. The login box, with ID and password, is shown
	/// only when a user is logged in.
	/// </summary>
	void onOptionsButton(GameObject g){
		
		globalAdManager.HideTitleAd();
		
		PlayMenuClick();
		ReloadAchievements();
		curState = TitleState.options;
		
		TweenAlpha.Begin(buttonPanel.gameObject, 0.1f, 0f);
		StartCoroutine(DisableButtonPanel());
		optionsPanel.gameObject.SetActive(true);
		
		TweenAlpha.Begin(optionsPanel.gameObject, 0.1f, 1f);
		
		if(gameSettingsObject.fxMuted){
			fxMuteIndicator.sprite2D = disabledSprite;
		} else {
			fxMuteIndicator.sprite2D = enabledSprite;
		}
		
		if(gameSettingsObject.musicMuted){
			musicMuteIndicator.sprite2D = disabledSprite;
		} else {
			musicMuteIndicator.sprite2D = enabledSprite;
		}
		
		if(gameSettingsObject.userID != "-1"){
			optionsLoginDisplayBox.SetActive(true);
			optionsUIDlabel.text = gameSettingsObject.userID;
			optionsUPlabel.text = gameSettingsObject.userPass;
		} else {
			optionsLoginDisplayBox.SetActive(false);
		}
	}
	
	void onOptionsBack(GameObject g){
		PlayMenuBack();
		TweenAlpha.Begin(optionsPanel.gameObject, 0.1f, 0f);
		curState = TitleState.main;
		StartCoroutine(DisableOptionsPanel());
	}
	
	IEnumerator DisableOptionsPanel(){
		buttonPanel.gameObject.SetActive(true);
		TweenAlpha.Begin(buttonPanel.gameObject, 0.1f, 1f);
		yield return new WaitForSeconds(0.15f);
		optionsPanel.gameObject.SetActive(false);
		globalAdManager.ShowTitleAd();
	}
	
	/// <summary>
	/// Stored through bool.ToString as "True" or "False", which is the form Awake compares against.
	/// </summary>
	void onFxMuteButton(GameObject g){
		PlayMenuClick();
		gameSettingsObject.fxMuted = !gameSettingsObject.fxMuted;
		if(gameSettingsObject.fxMuted){
			fxMuteIndicator.sprite2D = disabledSprite;
		} else {
			fxMuteIndicator.sprite2D = enabledSprite;
		}
		
		PlayerPrefs.SetString("fxMuted", gameSettingsObject.fxMuted.ToString());
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Mutes or unmutes the music source at once, as well as saving the preference.
	/// </summary>
	void onMusicMuteButton(GameObject g){
		PlayMenuClick();
		gameSettingsObject.musicMuted = !gameSettingsObject.musicMuted;
		
		if(gameSettingsObject.musicMuted){
			musicMuteIndicator.sprite2D = disabledSprite;
			bgMusic.mute = true;
		} else {
			musicMuteIndicator.sprite2D = enabledSprite;
			bgMusic.mute = false;
		}
		
		PlayerPrefs.SetString("musicMuted", gameSettingsObject.musicMuted.ToString());
		PlayerPrefs.Save();
	}

	void onPrivacyButton(GameObject g){
		PlayMenuClick();
		Application.OpenURL("http://www.studio.example/index.php?page=about");
	}

	/// <summary>
	/// Only plays the click sound.
	/// </summary>
	void onSignInButton(GameObject g){
		PlayMenuClick();
	}
	
	
	void onClearScoresButton(GameObject g){
		PlayMenuClick();
		clearConfirmPanel.gameObject.SetActive(true);
		
		TweenAlpha.Begin(clearConfirmPanel.gameObject, 0.1f, 1f);
	}
	
	void onCancelScoresButton(GameObject g){
		PlayMenuBack();
		
		TweenAlpha.Begin(clearConfirmPanel.gameObject, 0.1f, 0f);
		StartCoroutine(DisableClearScoresPanel());
	}
	
	/// <summary>
	/// Stores an empty score string. Start seeds the placeholder only when the key is missing, so
	/// the local list stays empty until new scores are saved. scoresInit false makes the next
	/// scores visit reload.
	/// </summary>
	void onDeleteScoresButton(GameObject g){
		PlayMenuBack();
		PlayerPrefs.SetString("localScores", string.Empty);
		PlayerPrefs.Save();
		scoresInit = false;
		
		TweenAlpha.Begin(clearConfirmPanel.gameObject, 0.1f, 0f);
		StartCoroutine(DisableClearScoresPanel());
	}
	
	/// <summary>
	/// Waits for the 0.1 s fade before deactivating the panel.
	/// </summary>
	IEnumerator DisableClearScoresPanel(){
		yield return new WaitForSeconds(0.15f);
		clearConfirmPanel.gameObject.SetActive(false);
		
	}
	
	void onMoreGames(GameObject g){
		PlayMenuClick();
		Application.OpenURL("http://www.studio.example");
	}
	
	void onStoreReview(GameObject g){
		PlayMenuClick();
		
		globalAdManager.OpenMarketForReview();
	}
	
	/// <summary>
	/// scoresInit false makes the next scores frame reset and reload both lists.
	/// </summary>
	public void onScoreRefresh(GameObject g){
		PlayMenuClick();
		scoresInit = false;
	}
	
	/// <summary>
	/// Toggles the list type, resets both offsets, clears the rows of the list being shown and
	/// marks it for redraw. scoresInit false also makes the next frame reload both lists.
	/// </summary>
	public void onScoreSwap(GameObject g){
		PlayMenuClick();
		if(curScoreType == ScoreType.Local){
			localStart = 0;
			globalStart = 0;
			needGlobalScoreRefresh = true;
			ClearGlobals();
			SwapScorePanels(ScoreType.Global);
			curScoreType = ScoreType.Global;
			swapLabel.text = "Global Scores";
		} else {
			localStart = 0;
			globalStart = 0;
			needLocalScoreRefresh = true;
			ClearLocals();
			SwapScorePanels(ScoreType.Local);
			curScoreType = ScoreType.Local;
			swapLabel.text = "My Scores";
		}
		scoresInit = false;
	}
	
	/// <summary>
	/// Moves ten rows on. Next is visible only while rows remain past the page, and Update redraws
	/// because the refresh flag is set.
	/// </summary>
	public void onScoreNext(GameObject g){
		PlayMenuClick();
		if(curScoreType == ScoreType.Local){
			localStart += 10;
			needLocalScoreRefresh = true;
		} else {
			globalStart += 10;
			needGlobalScoreRefresh = true;
		}
	}
	
	public void onScorePrev(GameObject g){
		PlayMenuClick();
		if(curScoreType == ScoreType.Local){
			localStart -= 10;
			needLocalScoreRefresh = true;
		} else {
			globalStart -= 10;
			needGlobalScoreRefresh = true;
		}
	}

	#region SCORE STUFF...
	void onScoresButton(GameObject g){
		
		globalAdManager.HideTitleAd();
		
		PlayMenuClick();
		curState = TitleState.scores;
		
		TweenAlpha.Begin(buttonPanel.gameObject, 0.1f, 0f);
		StartCoroutine(DisableButtonPanel());
		scorePanel.gameObject.SetActive(true);
		
		TweenAlpha.Begin(scorePanel.gameObject, 0.1f, 1f);
	}
	
	void onScoresBack(GameObject g){
		PlayMenuBack();
		TweenAlpha.Begin(scorePanel.gameObject, 0.1f, 0f);
		curState = TitleState.main;
		StartCoroutine(DisableScorePanel());
	}
	
	IEnumerator DisableScorePanel(){
		buttonPanel.gameObject.SetActive(true);
		TweenAlpha.Begin(buttonPanel.gameObject, 0.1f, 1f);
		yield return new WaitForSeconds(0.15f);
		scorePanel.gameObject.SetActive(false);
		globalAdManager.ShowTitleAd();
	}
	
	/// <summary>
	/// With internet access the global list is fetched. Without it an error message is set and the
	/// list is marked loaded, so Update shows the message instead of waiting.
	/// </summary>
	public void LoadScores(){
		if(globalAdManager.HasInternetAccess()){
			loadInitiated = true;
			globalScoresLoaded = false;
			StartCoroutine(GetScores());
			needGlobalScoreRefresh = true;
		} else {
			globalError = "No Internet Connectivity...";
			globalScoresLoaded = true;
			needGlobalScoreRefresh = true;
		}
	}
	
	/// <summary>
	/// A network error is turned into the "Invalid Query" sentinel that ProcessScores checks for.
	/// </summary>
	private IEnumerator GetScores(){
		returnedScores = "";
		string dn = "http://appmgr.studio.example/asns.php";
		WWWForm form = new WWWForm();
		form.AddField("Key", "YOUR_API_KEY");
		form.AddField("type", "All");
		form.AddField("func", "GET");
		
		WWW www = new WWW(dn, form); 
		yield return www;
		
		if(www.error == null){
			this.returnedScores = www.text;
			
			ProcessScores();
			
		}
		else {
			returnedScores = "Invalid Query";
			ProcessScores();
		}
	}
	
	/// <summary>
	/// "Empty" gives a no-scores message and "Invalid Query" an error message. Anything else has
	/// newlines, tabs and returns stripped and is parsed as name[-]score[-]mode[-]time[-]level
	/// records ended by [&gt;&gt;]. Example: "Fin[-]1200[-]Normal[-]95[-]3[&gt;&gt;]" gives score
	/// 1200, time 95 and level 3. A record with fewer than five fields throws.
	/// </summary>
	void ProcessScores(){
		loadInitiated = false;
		globalError = string.Empty;
		if(returnedScores == "Empty"){
			globalError = "No Scores Found...";
		} else if(returnedScores == "Invalid Query"){
			errorLoading = true;
			globalError = "Error Loading Scores...";
		} else {
			//parse
			string t = returnedScores.Replace("\n", string.Empty).Replace("\t", string.Empty).Replace("\r", string.Empty);
			globalScoreList.Clear();
			
			string[] lines = t.Split(new string[] {"[>>]"}, StringSplitOptions.RemoveEmptyEntries);
			foreach(string s in lines){
				string[] d = s.Split(new string[] {"[-]"}, StringSplitOptions.None);
				ScoreEntry entry = new ScoreEntry();
				entry.name = d[0];
				entry.score = System.Convert.ToInt32(d[1]);
				entry.mode = d[2];
				entry.time = System.Convert.ToInt32(d[3]);
				entry.level = System.Convert.ToInt32(d[4]);
				globalScoreList.Add(entry);
			}
			globalScoreList = helpers.SortHighToLow(globalScoreList);
		}
		globalScoresLoaded = true;
	}
	
	/// <summary>
	/// Blanks the four labels of the first ten rows. ClearLocals below does the same for the local
	/// rows.
	/// </summary>
	void ClearGlobals(){
		for(int x = 0; x < 10; x++){
			globalscoreContainers[x].GetComponentsInChildren<UILabel>(true)[0].text = "";
			globalscoreContainers[x].GetComponentsInChildren<UILabel>(true)[1].text = "";
			globalscoreContainers[x].GetComponentsInChildren<UILabel>(true)[2].text = "";
			globalscoreContainers[x].GetComponentsInChildren<UILabel>(true)[3].text = "";
		}
	}
	
	void ClearLocals(){
		for(int x = 0; x < 10; x++){
			localscoreContainers[x].GetComponentsInChildren<UILabel>(true)[0].text = "";
			localscoreContainers[x].GetComponentsInChildren<UILabel>(true)[1].text = "";
			localscoreContainers[x].GetComponentsInChildren<UILabel>(true)[2].text = "";
			localscoreContainers[x].GetComponentsInChildren<UILabel>(true)[3].text = "";
		}
	}
	
	void SwapScorePanels(ScoreType s){
		for(int x = 0; x < 10; x++){
			if(s == ScoreType.Local){
				globalscoreContainers[x].gameObject.SetActive(false);
				localscoreContainers[x].gameObject.SetActive(true);
			} else {
				globalscoreContainers[x].gameObject.SetActive(true);
				localscoreContainers[x].gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// lType is not read; this always encodes the local list. It sorts first and writes at most 99
	/// records, in the same format LoadLocalScores parses.
	/// </summary>
	private string EncodeScoresToString(ScoreType lType){
		
		string scoreString = string.Empty;
		
		localScoreList = helpers.SortHighToLow(localScoreList);
		
		int cnt = 0;
		foreach(ScoreEntry entry in localScoreList){
			if(cnt < 99){
				scoreString += entry.name;
				scoreString += "[-]";
				scoreString += entry.score.ToString();
				scoreString += "[-]";
				scoreString += entry.mode;
				scoreString += "[-]";
				scoreString += entry.time;
				scoreString += "[-]";
				scoreString += entry.level;
				scoreString += "[>>]";
				
				
				cnt++;
			}
		}
		return scoreString;
		
	}
	
	/// <summary>
	/// An empty stored string gives no records because empty entries are dropped, leaving an empty
	/// list. Loading is synchronous, so the local rows can draw on the same frame.
	/// </summary>
	private void LoadLocalScores(){
		string val = string.Empty;
		val = PlayerPrefs.GetString("localScores");

		string t = val.Replace("\n", string.Empty).Replace("\t", string.Empty).Replace("\r", string.Empty);
		localScoreList.Clear();

		string[] lines = t.Split(new string[] {"[>>]"}, StringSplitOptions.RemoveEmptyEntries);
		foreach(string s in lines){
			string[] d = s.Split(new string[] {"[-]"}, StringSplitOptions.None);
			ScoreEntry entry = new ScoreEntry();
			entry.name = d[0];
			entry.score = System.Convert.ToInt32(d[1]);
			entry.mode = d[2];
			entry.time = System.Convert.ToInt32(d[3]);
			entry.level = System.Convert.ToInt32(d[4]);
			localScoreList.Add(entry);
		}
		localScoreList = helpers.SortHighToLow(localScoreList);
		localStart = 0; //update the start in the newly sorted list.
		
		localScoresLoaded = true;
		needLocalScoreRefresh = true;
	}
	#endregion SCORE STUFF...
	/// <summary>
	/// A guest is sent to the login screen. A logged-in user raises the launch counter, and when
	/// ads are allowed every third launch (3, 6, 9 and so on) shows a video first. With
	/// ReturnToMainMenu set, the login panel closes and the menu returns instead, and the initial
	/// state reloads the profile.
	/// </summary>
	void onPlayButton(GameObject g){
		PlayMenuSplash();
		
		
		if(gameSettingsObject.userID == "-1"){
				onUserLogin(g);
			} else {
			if(!ReturnToMainMenu){
				
				int numLaunches = 0;
				if(CryptoPlayerPrefs.HasKey("numLaunches")){
					numLaunches = CryptoPlayerPrefs.GetInt("numLaunches");
				}
				numLaunches++;
				CryptoPlayerPrefs.SetInt("numLaunches", numLaunches);
				
				if(gameSettingsObject.AdsAllowed()){
					if( (numLaunches % 3) == 0){
						ShowVideoAd();
					} else {
						StartCoroutine(LaunchGame());
					}
				} else {
					StartCoroutine(LaunchGame());
				}
				
			} else {
				ReturnToMainMenu = false;
				KillProfilePanels();
				TweenAlpha.Begin (loginPanel.gameObject, 0f, 0f);
				loginPanel.gameObject.SetActive(false);
				curState = TitleState.initial;
				buttonPanel.gameObject.SetActive(true);
				TweenAlpha.Begin(buttonPanel.gameObject, 0.1f, 1f);
			}
		}
	}
	
		/// <summary>
		/// Fades the menu and music over 0.2 s, hides the button panel and shows the loading label
		/// with its dot animation. After a further 1.5 s the gameplay scene loads asynchronously.
		/// </summary>
		private IEnumerator LaunchGame(){
			
			globalAdManager.HideTitleAd();
			TweenAlpha.Begin(buttonPanel.gameObject, 0.125f, 0f);
			TweenVolume.Begin(bgMusic.gameObject, 0.2f, 0f);
			yield return new WaitForSeconds(0.2f);
			StartCoroutine(DisableButtonPanel());
			loadingLabel.SetActive(true);
			yield return new WaitForSeconds(0.15f);
			playLoadingAnim = true;
			StartCoroutine(PlayLoadingAnimation());
			yield return new WaitForSeconds(1.5f);
			AsyncOperation async = Application.LoadLevelAsync("gamePlay_scene");
			yield return async;
			playLoadingAnim = false;
		}
		private int dots = 0;
		private bool playLoadingAnim = false;
		
		/// <summary>
		/// Every 0.2 s the label cycles through "Loading", "Loading.", "Loading.." and
		/// "Loading...", as dots runs 0 to 3 and wraps.
		/// </summary>
		private IEnumerator PlayLoadingAnimation(){
			while(playLoadingAnim){
				string dotString = "Loading";
				for(int x = 0; x < dots; x++){
					dotString += ".";
				}
				loadingLabel.GetComponent<UILabel>().text = dotString;
				
				dots++;
				if(dots > 3){ dots = 0; }
				yield return new WaitForSeconds(0.2f);
			}
			yield return null;
		}
		
		/// <summary>
		/// Fades g out over t seconds and then deactivates it. EnableGameObject below activates
		/// first and then fades in.
		/// </summary>
		private IEnumerator DisableGameObject(GameObject g, float t){
			TweenAlpha.Begin(g, t, 0f);
			yield return new WaitForSeconds(t);
			g.SetActive(false);
		}
	
		private IEnumerator EnableGameObject(GameObject g, float t){
			g.SetActive(true);
			TweenAlpha.Begin(g, t, 1f);
			yield return new WaitForSeconds(t);
		}
		
		/// <summary>
		/// The 0.1 s delay matches the fade-out that callers start on the button panel.
		/// </summary>
		private IEnumerator DisableButtonPanel(){
			yield return new WaitForSeconds(0.1f);
			buttonPanel.gameObject.SetActive(false);
		}
	
	
	
	//bonus timer stuff
	void OnBonusVideoButton(GameObject g){
		// Needs a remaining life and a ready rewarded placement. The life is spent before the
		// video shows, so skipping it still costs that life.
		if(BonusTimeManager.Lives > 0 && Advertisement.IsReady("rewardedVideo")){
			PlayMenuClick();
			BonusTimeManager.ConsumeLife();
			ShowBonusVideoAd();
		}
	}
	
	/// <summary>
	/// Lowers the star counter. Update respawns stars on its own once StarScript reports them not
	/// alive.
	/// </summary>
	public void RemoveAStar(){
		totalStars--;
	}
	
	/// <summary>
	/// All three sound helpers play only when effects are not muted.
	/// </summary>
	void PlayMenuClick(){
		if(!gameSettingsObject.IsFXMuted()){
			fxSource.PlayOneShot(menuClick);
		}
	}

	void PlayMenuBack(){
		if(!gameSettingsObject.IsFXMuted()){
			fxSource.PlayOneShot(menuBack);
		}
	}
	
	void PlayMenuSplash(){
		if(!gameSettingsObject.IsFXMuted()){
			fxSource.PlayOneShot(menuSplash);		
		}
	}
	
	GlobalAdMgr globalAdManager = null;
	
	
	SOLLAVOAchieveMentSystem sollavoAchievements = null;

	/// <summary>
	/// Runs the global checks first (Escape on main, internet, achievement fetch, bonus button,
	/// ripples). Then it runs the branches for the login and initial states, the background
	/// animation and each open screen. The initial branch switches to main, so the main-state
	/// checks first run on the next frame.
	/// </summary>
	void Update () {
		if(curState == TitleState.main){
			// Escape quits only from the main menu; the sub-screens handle Escape further down as
			// Back.
			if(Input.GetKeyDown(KeyCode.Escape)){
				Application.Quit();
			}
		}
		
		// Checked every frame, so the launch controls hide as soon as the connection drops.
		if(globalAdManager.HasInternetAccess()){
			inetMsg.SetActive(false);
			loginLaunchButton.SetActive(true);
			launchButtonPanel.SetActive(true);
		} else {
			inetMsg.SetActive(true);
			loginLaunchButton.SetActive(false);
			launchButtonPanel.SetActive(false);
		}
		
		// One fetch round per reset, using the stored userID.
		if(!achievementsFetched){
			achievementsFetched = true;
			sollavoAchievements.FetchAll();
		    sollavoAchievements.FetchAchievementList(PlayerPrefs.GetString("userID"));
			sollavoAchievements.GetAchievementTallies(PlayerPrefs.GetString("userID"));
		}
		
		if(gameSettingsObject.userID == "-1"){
			bonusVideoButton.SetActive(false);
		} else {
			bonusVideoButton.SetActive(true);
		}
		
		// Shows the button as available when a life remains and the default placement is ready.
		// Otherwise it shows the time left and disables the button.
		if(BonusTimeManager.Lives > 0 && Advertisement.IsReady()){
			bonusVideoButton.GetComponent<UI2DSprite>().sprite2D = bonusVideoAvail;
			bonusTimeLabel.GetComponent<UILabel>().text = "Bonus Video\nAvailable";
			bonusVideoButton.GetComponent<UIButton>().enabled = true;
		} else {
			bonusVideoButton.GetComponent<UI2DSprite>().sprite2D = bonusVideoNotAvail;
			bonusTimeLabel.GetComponent<UILabel>().text = BonusTimeManager.RemainingTimeString;
			bonusVideoButton.GetComponent<UIButton>().enabled = false;
		}
		
		// rainTimer resets only when rain toggles, so once a rain spell is 0.35 s old one free
		// ripple starts on every frame.
		if(raining && rainTimer > 0.35f){
			bool foundOne = false;
			for(int x = 0; x < 50; x++){
				if(!Ripples[x].GetComponent<RippleScript>().inUse && !foundOne){
					foundOne = true;
					Ripples[x].GetComponent<RippleScript>().Enable();
				}
			}
		}
		
		if(curState == TitleState.login){
			switch(currentProfileState){
				// Both arrows are hidden at the start of each frame and re-shown below as needed.
				case ProfileState.checkExistingProfiles:
					leftFileArrow.SetActive(false);
					rightFileArrow.SetActive(false);
					// Scans only while gotProfileFiles is false. It lists *.dat files, derives a
					// name from each and keeps those whose name is not "null", then resets to page
					// 0.
					if(!gotProfileFiles){
						
						print(Application.persistentDataPath);
						fileItemsChanged = true;
						print("Check Existing Profiles - getting files");
						fileList.Clear();
						print(helpers._FileLocation + helpers._FileFolder);
						if(Directory.Exists(helpers._FileLocation + helpers._FileFolder)){
							print("Directory Exists");
							DirectoryInfo dir = new DirectoryInfo(helpers._FileLocation + helpers._FileFolder);
							FileInfo[] datFiles = dir.GetFiles("*.dat");
							foreach(FileInfo fi in datFiles){
								fileList.Add(fi.Name);
							}
							fileItemList.Clear();
							foreach(string fn in fileList){
								string names = GetProfileNameFromFile(fn);
								if(names != "null"){
									fileItemList.Add(new FileItem(names, fn));
								}
							}
							
							startProfNum = 0;
							gotProfileFiles = true;
						}
						// With no profiles the screen moves straight to creating a new one.
						if(fileItemList.Count == 0){
							profilesFoundLabel.text = "No Profiles Found";
							gotProfileFiles = false;
							currentProfileState = ProfileState.createUser;
							
						}
						
						KillProfilePanels();
					}
					if(gotProfileFiles){
						
						selectUserPanel.gameObject.SetActive(true);
						
						if(startProfNum <= 0){
							startProfNum = 0;
							leftFileArrow.gameObject.SetActive(false);
						} else {
							leftFileArrow.gameObject.SetActive(true);
						}
						
						// Example with 14 profiles: at start 6, 6 + 6 = 12 < 14 so the right arrow
						// shows; at start 12, 18 is not below 14 so it stays hidden.
						if(startProfNum + maxProfilesPerScreen < fileItemList.Count){
							rightFileArrow.gameObject.SetActive(true);
						}
						
						if(currentlySelectedFilename != string.Empty){
							loadProfileLaunchButton.SetActive(true);
						} else {
							loadProfileLaunchButton.SetActive(false);
						}
						
						
						// Hides all six slots and fills them from startProfNum up to the smaller
						// of start + 6 and the count. With 14 profiles at start 12, entries 12 and
						// 13 go into slots 0 and 1, and slots 2 to 5 stay hidden. The previously
						// selected file gets its star back.
						if(fileItemsChanged){
							for(int x = 0; x < maxProfilesPerScreen; x++){
								fileItemWidgets[x].gameObject.SetActive(false);
							}
							if(fileItemList.Count > 0){
								profilesFoundLabel.text = "Found " + fileItemList.Count + " Profiles";
							} else {
								profilesFoundLabel.text = "No Profiles Found";
							}
							int a = 0;
							int numListItems = fileItemList.Count;
							
							if(startProfNum + maxProfilesPerScreen < numListItems){
								numListItems = startProfNum + maxProfilesPerScreen;
							}
							for(int x = startProfNum; x < numListItems; x++){
								fileItemWidgets[a].gameObject.SetActive(true);
								fileItemWidgets[a].GetComponentsInChildren<UI2DSprite>(true)[0].sprite2D = grayStar;
								fileItemWidgets[a].GetComponentsInChildren<UI2DSprite>(true)[1].gameObject.SetActive(false);
								fileItemWidgets[a].GetComponentsInChildren<UILabel>()[0].text = fileItemList[x].name;
								fileItemWidgets[a].GetComponent<fileTag>().SetFileName(fileItemList[x].fileName);
								fileItemWidgets[a].GetComponent<fileTag>().SetAccountName(fileItemList[x].name);
								if(currentlySelectedFilename != string.Empty){
								if(fileItemList[x].fileName == currentlySelectedFilename){
									fileItemWidgets[a].GetComponentsInChildren<UI2DSprite>(true)[0].sprite2D = star;
								}
								}
								a++;
							}
							fileItemsChanged = false;
						}
						
					}
					break;
				case ProfileState.createUser:
					createUser1Panel.gameObject.SetActive(true);
					break;
				// Starts account creation once and keeps the launch button hidden until both saves
				// finish. Then it shows the connection error, or the new ID and password.
				case ProfileState.createUser2:
					
					createUser2Panel.gameObject.SetActive(true);
					if(!onlineProfileSaved && !profileSaveStarted){
						loginLaunchButton.SetActive(false);
						syncErrorLabel.text = string.Empty;
						profileSaveStarted = true;
						
						CreatePlayerID();
					}
					
					if(onlineProfileSaved && localProfileSaved){
						if(syncError.Length > 1){
							syncErrorLabel.text = "Errors connecting to the internet. Please try again later.";
						} else {
							usernameField.text = gameSettingsObject.userID;
							userpassField.text = gameSettingsObject.userPass;
						}
						loginLaunchButton.SetActive(true);	
					}
					break;
				case ProfileState.userLoginBox:
					break;
			}
		}
		
		
		// Forces the guest ID, then restores the identity from prefs when both the userName and
		// userID keys exist. A stored "-1", or no stored name, leaves a guest and rewrites the
		// prefs to match. The tally fetch runs even for the guest ID. The state then becomes main,
		// so this block runs once per entry into initial.
		if(curState == TitleState.initial){
			
			gameSettingsObject.userID = "-1";
			
			//make sure all of our profile preferences are built correctly.
			//and if we're not logged in, create an anon guest profile.
			if(gameSettingsObject.userID == "-1"){
				if(PlayerPrefs.HasKey("userName")){
					gameSettingsObject.userName = PlayerPrefs.GetString("userName");
					if(PlayerPrefs.HasKey("userID")){
						gameSettingsObject.userID = PlayerPrefs.GetString("userID");
						gameSettingsObject.userName = PlayerPrefs.GetString("userName");
						gameSettingsObject.userPass = PlayerPrefs.GetString("userPass");
					}
					if(gameSettingsObject.userID == "-1"){
						gameSettingsObject.userName = string.Empty;
						gameSettingsObject.userID = "-1";
						PlayerPrefs.SetString("userID", "-1");
						PlayerPrefs.SetString("userName", "player");
					}
				} else {
					PlayerPrefs.SetString("userID", "-1");
					PlayerPrefs.SetString("userName", "player");
				}
			}
			
			
			if(gameSettingsObject.userID == "-1"){
				userLabel.text = "Welcome Player!";
				notYouButton.SetActive(false);
			} else {
				userLabel.text = "Welcome Back,\n" + gameSettingsObject.userName;
				notYouButton.SetActive(true);
			}
			
			teethLabel.text = "0";
			storeTeethLabel.text = "0";
			
			StartCoroutine(GetTeethTally(gameSettingsObject.userID));
			
			curState = TitleState.main;
		}
	
		//WATER
		Water1.Update(Time.deltaTime);
		Water2.Update(Time.deltaTime);
		WaterLayer1.position = Water1.pos;
		WaterLayer2.position = Water2.pos;

		
		//STARSSSS
		foreach(GameObject g in StarFabs){
			if(!g.GetComponent<StarScript>().IsAlive()){
				g.GetComponent<SpriteRenderer>().sprite = starSprites[(int)helpers.RandomBetween(0, (starSprites.Length - 1))];
				g.transform.position = new Vector3(helpers.RandomBetween(-6.7f, 6.7f), helpers.RandomBetween(-0.5f, 3.7f), 3.75f);
				g.GetComponent<StarScript>().ResetStar();
				totalStars++;
			}
		}
		
		//Rain 
		rainTimer += Time.deltaTime;
		if(raining){
			rainSystem.enableEmission = true;
			hazeSystem.enableEmission = true;
		} else {
			rainSystem.enableEmission = false;
			hazeSystem.enableEmission = false;
		}
		// After rainDelay has passed, each frame draws a value from 0 to 200 and toggles the rain
		// when it is above 195. Starting rain sets the next delay to 30 to 45 s, stopping it sets
		// 10 to 15 s.
		if(rainTimer > rainDelay){
			float rainChance = helpers.RandomBetween(0f, 200f);
			if(rainChance > 195){
				raining = !raining;
				rainTimer = 0f;
				if(!raining){
					rainDelay = helpers.RandomBetween(10f, 15f);
				} else {
					rainDelay = helpers.RandomBetween(30f, 45f);
				}
			}
		}

		//Clouds
		
		cloud0.gameObject.GetComponent<Rigidbody2D>().AddForce(new Vector2(-0.35f, 0f));
		cloud1.gameObject.GetComponent<Rigidbody2D>().AddForce(new Vector2(-0.35f, 0f));
		
		if(cloud0.position.x < -14){
			Vector3 t = cloud0.position;
			t.x = 14.5f;
			cloud0.position = t;
		}
		if(cloud1.position.x < -14){
			Vector3 t = cloud1.position;
			t.x = 14.5f;
			cloud1.position = t;
		}
		
		//LIGHTNING
		if(raining){
		lightningtimer += Time.deltaTime;
		if(lightningtimer > lightningDelay && lightningDir == -999){
			
			//thunder/lightning
			if(lightningplayTimer > 1.3f){
				lightningplayTimer = 0f;
				
					// Picks a lightning object at random: below 33 gives object 0, below 67 object
					// 1, otherwise object 2. It then places it at a random x from -6.2 to 6.2 and
					// y from 1.95 to 3, with a fade rate from 3 to 5 per second.
					int lChance = (int)helpers.RandomBetween(0f, 100f);
					if(lChance < 33){
						curlightningObject = 0;
					} else if(lChance < 67){
						curlightningObject = 1;
					} else {
						curlightningObject = 2;
					}
				
					lightningflashVariance = helpers.RandomBetween(3f, 5f);
					lightningPosition = lightning[curlightningObject].transform.localPosition;
					lightningPosition.x = helpers.RandomBetween(-6.2f, 6.2f);
					lightningPosition.y = helpers.RandomBetween(1.95f, 3f);
					lightningDir = 1;
					lightningstayTimer = 0f;
					lightning[curlightningObject].SetActive(true);
					lightning[curlightningObject].transform.localPosition = lightningPosition;
				} else {
					lightningplayTimer += Time.deltaTime;
					if(!lightningaudioPlayed){
						if(!gameSettingsObject.IsFXMuted()){
							// Picks a thunder clip at random: below 25 gives clip 0, below 55 clip
							// 1, otherwise clip 2. lightningaudioPlayed keeps it to one play per
							// wait.
							int lChance = (int)helpers.RandomBetween(0f, 100f);
							if(lChance < 25){
								fxSource.PlayOneShot(thunderClips[0]);
							} else if(lChance < 55){
								fxSource.PlayOneShot(thunderClips[1]);
							} else {
								fxSource.PlayOneShot(thunderClips[2]);
							}
						}
						lightningaudioPlayed = true;
					}
				}
				
			
			
		
		}
		
		// Alpha rises at lightningflashVariance per second, so a rate of 4 reaches 1 in 0.25 s. It
		// then holds 0.1 s, falls at twice the rate, and returns to idle with a new delay of 1.6
		// to 3 s.
		if(lightningDir == 1){
			lightningAlpha += lightningflashVariance * Time.deltaTime;
			if(lightningAlpha > 1f){
				lightningAlpha = 1f;
				lightningDir = 0;
				
			}
			lightning[curlightningObject].GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, lightningAlpha);
		} 
		
		if(lightningDir == 0){
			lightningstayTimer += Time.deltaTime;
			if(lightningstayTimer > 0.1f){
				lightningDir = -1;
			}
		}
		
		if (lightningDir == -1) {
			lightningAlpha -= ((lightningflashVariance*Time.deltaTime)*2f);
			lightning[curlightningObject].GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, lightningAlpha);
			if(lightningAlpha < 0){
				lightningAlpha = 0;
				lightningDir = -999;
				lightningDelay = helpers.RandomBetween(1.6f, 3f);
				lightningtimer = 0;
				lightningaudioPlayed = false;
				lightning[curlightningObject].SetActive(false);
				
			}
		}
		}
		
		
		//Help Tabs
		if(curState == TitleState.credhelp){
		// Keeps the tab sprites in step with whichever panel is visible and routes Escape to Back.
		if(newHelpPanel.gameObject.activeInHierarchy){
			creditsTabButton.GetComponent<UI2DSprite>().sprite2D = inactiveTab;
			helpTabButton.GetComponent<UI2DSprite>().sprite2D = activeTab;
			if(Input.GetKeyDown(KeyCode.Escape)){
				onCredHelpBack(gameObject);
			}
		}
		}
		//TEXT CREDITS
		if(curState == TitleState.credhelp){
			if(textCreditPanel.gameObject.activeInHierarchy){
				creditsTabButton.GetComponent<UI2DSprite>().sprite2D = activeTab;
				helpTabButton.GetComponent<UI2DSprite>().sprite2D = inactiveTab;
				if(Input.GetKeyDown(KeyCode.Escape)){
					onCredHelpBack(gameObject);
				}
				// Each credit passes through five phases: set the text, fade in over about 1 s,
				// hold for creditDelay (1.35 s), fade out at 2 per second (about 0.5 s), then
				// pause for half the delay (0.675 s) before advancing and wrapping. That is
				// roughly 3.5 s per credit.
				if(textPass == 0){
					creditsLine1.text = textCreditsList[curCredit,0];
					creditsLine2.text = textCreditsList[curCredit,1];
					creditsLine3.text = textCreditsList[curCredit,2];
					textPass++;
				}
				
				if(textPass == 1){
					creditAlpha +=  Time.deltaTime;
					if(creditAlpha > 1f){
						creditAlpha = 1f;
						textPass++;
					}
					textCreditPanel.alpha = creditAlpha;
				}
				
				if(textPass == 2){
					creditTimer += Time.deltaTime;
					if(creditTimer > creditDelay){
						creditTimer = 0f;
						textPass++;
					}
				}
				
				if(textPass == 3){
					creditAlpha -= Time.deltaTime * 2;
					if(creditAlpha < 0f){
						creditAlpha = 0f;
						textPass++;
					}
					textCreditPanel.alpha = creditAlpha;
				}
				
				if(textPass == 4){
					creditTimer += Time.deltaTime;
					if(creditTimer > (creditDelay/2)){
						curCredit++;
						if(curCredit > (textNumCredits-1) ){ curCredit = 0; }
						creditTimer = 0f;
						textPass = 0;
					}
				}
			}
		}
		
		//Scores
		if(curState == TitleState.scores){
			
			if(Input.GetKeyDown(KeyCode.Escape)){
				onScoresBack(gameObject);
			}
			
			// On entry, shows the row set for the current list type, clears both sets, resets
			// offsets and loaded flags, hides paging, and starts both loads. The local list loads
			// at once, while the global list arrives later from the request.
			if(!scoresInit){
				if(curScoreType == ScoreType.Local){
					for(int x = 0; x < 10; x++){
						localscoreContainers[x].gameObject.SetActive(true);
						globalscoreContainers[x].gameObject.SetActive(false);
					}
				}
				if(curScoreType == ScoreType.Global){
					for(int x = 0; x < 10; x++){
						localscoreContainers[x].gameObject.SetActive(false);
						globalscoreContainers[x].gameObject.SetActive(true);
					}
				}
				ClearGlobals();
				ClearLocals();
				globalStart = 0;
				localStart = 0;
				globalScoresLoaded = false;
				localScoresLoaded = false;
				scoreNext.SetActive(false);
				scorePrev.SetActive(false);
				scoresInit = true;
				
				
				LoadScores();
				LoadLocalScores();
			}
			// Draws rows localStart up to the smaller of start + 10 and the count into rows 0
			// onward, with 1-based ranks. Example: 23 scores at start 20 fill three rows ranked 21
			// to 23, show Prev (20 > 9) and hide Next (30 is not below 23). With an empty list the
			// refresh flag stays set, and the rows are cleared every frame.
			if(curScoreType == ScoreType.Local && localScoresLoaded && needLocalScoreRefresh){
				ClearLocals();
				if(localScoreList.Count > 0){
					needLocalScoreRefresh = false;
					scoreNext.SetActive(false);
					scorePrev.SetActive(false);
				int totalScoresFromString = localScoreList.Count;
				foreach(UIWidget w in localscoreContainers){
					int endVal = localStart + 10;
					if(endVal > totalScoresFromString){ endVal = totalScoresFromString; }
					int id = 0;	
					for(int x = localStart; x < endVal; x++){
						int displayNum = x + 1;
						localscoreContainers[id].GetComponentsInChildren<UILabel>(true)[0].text = (displayNum).ToString();
						localscoreContainers[id].GetComponentsInChildren<UILabel>(true)[1].text = localScoreList[x].name;
						localscoreContainers[id].GetComponentsInChildren<UILabel>(true)[2].text = localScoreList[x].level.ToString();
						localscoreContainers[id].GetComponentsInChildren<UILabel>(true)[3].text = localScoreList[x].score.ToString("N0", CultureInfo.InvariantCulture);
						
						id++;
					}
				}
				if(localScoreList.Count > 10){
					if(localStart > 9){ scorePrev.SetActive(true); }
					if((localStart + 10) < totalScoresFromString){ scoreNext.SetActive(true); }
				}
				}
			}
			
			// Same paging as the local list. Only a non-empty list clears the refresh flag, so the
			// error words below are rewritten on every frame until one arrives.
			if(curScoreType == ScoreType.Global && globalScoresLoaded && needGlobalScoreRefresh){
				
				if(globalScoreList.Count > 0){
					needGlobalScoreRefresh = false;
				ClearGlobals();
				scoreNext.SetActive(false);
				scorePrev.SetActive(false);
				int totalScoresFromString = globalScoreList.Count;
				foreach(UIWidget w in globalscoreContainers){
					int endVal = globalStart + 10;
					if(endVal > totalScoresFromString){ endVal = totalScoresFromString; }
					int id = 0;	
					for(int x = globalStart; x < endVal; x++){
						int displayNum = x + 1;
						globalscoreContainers[id].GetComponentsInChildren<UILabel>(true)[0].text = (displayNum).ToString();
						globalscoreContainers[id].GetComponentsInChildren<UILabel>(true)[1].text = globalScoreList[x].name;
						globalscoreContainers[id].GetComponentsInChildren<UILabel>(true)[2].text = globalScoreList[x].level.ToString();
						globalscoreContainers[id].GetComponentsInChildren<UILabel>(true)[3].text = globalScoreList[x].score.ToString("N0", CultureInfo.InvariantCulture);
						
						id++;
					}
				}
				if(globalScoreList.Count > 10){
					if(globalStart > 9){ scorePrev.SetActive(true); }
					if((globalStart + 10) < totalScoresFromString){ scoreNext.SetActive(true); }
				}
				}
				
				//this is gross, but it gets scores to display as errors circa time issue
				if(globalError != string.Empty){
					string[] gsa = globalError.Split(new string[] { " "}, StringSplitOptions.None);
					for(int x = 0; x < gsa.Length; x++){
						globalscoreContainers[x].GetComponentsInChildren<UILabel>(true)[1].text = gsa[x];
					}
					Debug.LogError(globalError);
				}
			}
		}
		
		//Options
		if(curState == TitleState.options){
			
			if(Input.GetKeyDown(KeyCode.Escape)){
				onOptionsBack(gameObject);
			}
			
			// If no fetch has run since the last reset, one starts. Otherwise the earned count (0
			// for a guest) and the total count are shown.
			if(!achievementsFetched){
				achievementsFetched = true;
				sollavoAchievements.FetchAll();
				
				sollavoAchievements.FetchAchievementList(gameSettingsObject.userID);
			} else {
				if(gameSettingsObject.userID == "-1" || gameSettingsObject.userID == string.Empty){
					achieveEarnlabel.text = "0" ;
				} else {
					achieveEarnlabel.text = ( helpers.Achievements.Count ).ToString();
				}
				achieveTotalLabel.text = ( helpers.AllAchievements.Count ).ToString();
			}
		}
		
		//Achievements
		if(curState == TitleState.achievements){
			
			if(Input.GetKeyDown(KeyCode.Escape)){
				onAchievementsBack(gameObject);
			}
			
			// Builds the widgets once per reload, after both loads complete. When nothing is
			// earned, show-all is turned on automatically. Widgets alternate between the two
			// templates, with x at 0 or -5, starting at y 340 and moving 160 lower each time; the
			// third widget, for example, uses template 0 at y 20.
			if(!achievementsCompleted){
				
				if(sollavoAchievements.LoadAllComplete && sollavoAchievements.LoadPlayerComplete){
			
					achievementScreenEarned.text = ( helpers.Achievements.Count ).ToString();
					achievementScreenTotal.text = ( helpers.AllAchievements.Count ).ToString();
					
					if(helpers.Achievements.Count == 0){
						showAllAchievements = true;
						showAllIndicator.sprite2D = enabledSprite;
					}
					
					if(!showAllAchievements){
						int wid = 0;
						Vector3 pos = new Vector3(0f, 340f, 0f);
						foreach(SOLLAVOAchievement a  in helpers.Achievements){
							UIWidget w = Instantiate(achievementContainers[wid]);
							w.transform.parent = achievementScrollView.transform;
							w.gameObject.transform.localPosition = pos;
							w.transform.localScale = new Vector3(1f, 1f, 1f);
							
							
							w.GetComponentsInChildren<UILabel>(true)[0].text = a.Name;
							w.GetComponentsInChildren<UILabel>(true)[1].text = a.Description;
							w.GetComponentsInChildren<UILabel>(true)[2].text = a.Date;
							// Each earned achievement gets the sprite listed for its ActiveIcon
							// key. A key with no match keeps the template's sprite.
							foreach(KeyValuePair<string, int> icon in achievementImages){
								if(icon.Key == a.ActiveIcon){
									w.GetComponentsInChildren<UI2DSprite>(true)[0].sprite2D = achievementSprites[icon.Value];
								}
							}
							wid++;
							if(wid > 1){ wid = 0; }
							if(wid == 0){ pos.x = 0f; }
							if(wid == 1){
								pos.x = -5f;
							}
							pos.y += -160f;
						}
						
					} else {
						
						int wid = 0;
						Vector3 pos = new Vector3(0f, 340f, 0f);
						foreach(SOLLAVOAchievement a  in helpers.AllAchievements){
							UIWidget w = Instantiate(achievementContainers[wid]);
							w.transform.parent = achievementScrollView.transform;
							w.gameObject.transform.localPosition = pos;
							w.transform.localScale = new Vector3(1f, 1f, 1f);
							
							// An achievement counts as earned when one in the player's list has
							// the same name. Earned ones get the active icon, the colour marker,
							// the description and the date. The rest get the inactive icon, no
							// marker, the requirements text and an empty date.
							bool thisAchieveExists = false;
							string dDate = string.Empty;
							
							foreach(SOLLAVOAchievement check in helpers.Achievements){
								if(check.Name == a.Name){
									thisAchieveExists = true;
									dDate = check.Date;
								}
							}
							
							foreach(KeyValuePair<string, int> icon in achievementImages){
								if(thisAchieveExists){
								if(icon.Key == a.ActiveIcon){
									w.GetComponentsInChildren<UI2DSprite>(true)[0].sprite2D = achievementSprites[icon.Value];
									w.GetComponentsInChildren<UI2DSprite>(true)[1].sprite2D = achieveSharkColor;
								}
								} else {
									if(icon.Key == a.InactiveIcon){
									w.GetComponentsInChildren<UI2DSprite>(true)[0].sprite2D = achievementSprites[icon.Value];
									w.GetComponentsInChildren<UI2DSprite>(true)[1].sprite2D = null;
								}
								}
							}
							w.GetComponentsInChildren<UILabel>(true)[0].text = a.Name;
							if(thisAchieveExists){
								w.GetComponentsInChildren<UILabel>(true)[1].text = a.Description;
							} else {
								w.GetComponentsInChildren<UILabel>(true)[1].text = a.Requirements;
							}
							w.GetComponentsInChildren<UILabel>(true)[2].text = dDate;
							
							wid++;
							if(wid > 1){ wid = 0; }
							if(wid == 0){ pos.x = 0f; }
							if(wid == 1){
								pos.x = -5f;
							}
							pos.y += -160f;
						}
						
					}
					
					achievementsCompleted = true;
				}
			}
		}
		
		if(curState == TitleState.store){
			if(Input.GetKeyDown(KeyCode.Escape)){
				onStoreBack(gameObject);
			}
			// Refreshes the balance labels and the owned counts every frame. Items with other IDs
			// show 0.
			int t = CryptoPlayerPrefs.GetInt("teeth");
			teethLabel.text = t.ToString("N0", CultureInfo.InvariantCulture);
			storeTeethLabel.text = t.ToString("N0", CultureInfo.InvariantCulture);
			
			foreach(GameObject g in StoreItemObjects){
				int itmID = g.GetComponent<storeItem>().itemID;
				int amount = 0;
				
				if(itmID == 101){ amount = CryptoPlayerPrefs.GetInt("pu_doubler"); }
				if(itmID == 102){ amount = CryptoPlayerPrefs.GetInt("pu_respawner"); }
				if(itmID == 103){ amount = CryptoPlayerPrefs.GetInt("pu_nullifier"); }
				if(itmID == 104){ amount = CryptoPlayerPrefs.GetInt("pu_needle"); }
				if(itmID == 105){ amount = CryptoPlayerPrefs.GetInt("pu_piranha"); }
				if(itmID == 106){ amount = CryptoPlayerPrefs.GetInt("pu_chem"); }
				if(itmID == 107){ amount = CryptoPlayerPrefs.GetInt("pu_nuke"); }
				
				g.GetComponent<storeItem>().UpdateAmount(amount);
			}
		}
		// Escape closes the confirmation with its back sound.
		if(curState == TitleState.storeConfirm){
			if(Input.GetKeyDown(KeyCode.Escape)){
				StartCoroutine(CloseStoreConfirmPanel());
				curState = TitleState.store;
			}
		}
		if(curState == TitleState.storeInfo){
			if(Input.GetKeyDown(KeyCode.Escape)){
				OnItemInfoBack(gameObject);
			}
		}
		if(curState == TitleState.storeNotEnuf){
			if(Input.GetKeyDown(KeyCode.Escape)){
				OnNotEnufBack(gameObject);
			}
		}
		
		
		
		// The store button works only for a logged-in user, meaning an ID that is neither "-1" nor
		// empty.
		if(gameSettingsObject.userID == "-1" || gameSettingsObject.userID == string.Empty){
			cartButtonImage.sprite2D = cartDisable;
			storeButton.GetComponent<UIButton>().isEnabled = false;
		} else {
			cartButtonImage.sprite2D = cartEnable;
			storeButton.GetComponent<UIButton>().isEnabled = true;
		}

	}//end of update
	
	
	/// <summary>
	/// Returns the part of the file name before the first underscore, skipping empty parts, so
	/// "fin01_profile.dat" gives "fin01". A missing file gives an empty string, and errors are only
	/// logged.
	/// </summary>
	private string GetProfileNameFromFile(string file){
		string profileName = string.Empty;
		try{
			string dataFile = helpers._FileLocation + helpers._FileFolder + file;
			if(File.Exists(dataFile)){
				string[] items = file.Split(new string[] {"_"}, StringSplitOptions.RemoveEmptyEntries);
				
				profileName = items[0];
			}
		} catch(Exception e){
			Debug.LogError(e.Message);
		}
		return profileName;
	}

	
	
	
	
}
