/*
 * Runs one gameplay scene: Start pools mines, dynamite, decoys, tooth awards, stop markers, stars,
 * jumpers, ripples and three player sharks off screen, then wires the NGUI click handlers. Update
 * drives a state machine each frame: power-up selection, then the plane intro camera pan, then a
 * reset in newgame, then playing, with paused and gameOver branching from playing. Alongside it,
 * Update runs the weather, moon, stars, lightning, hunger bar and shark indicators. Other scripts
 * call the public methods to add score, count eaten jumpers, drop plane hazards and play sounds,
 * and these feed the level-up and game-over checks. Power-up stock and the teeth currency are kept
 * in CryptoPlayerPrefs, and tallies, achievements and final scores are posted as WWW forms.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class gamePlayScript : MonoBehaviour {
	/// <summary>
	/// Indexes into sharkDisposedSprites; SetSharkDisposedLabel picks the sickShark, ghostShark or
	/// loveShark sprite by these values.
	/// </summary>
	private const int sickShark = 1;
	private const int ghostShark = 2;
	private const int normalShark = 0;
	private const int loveShark = 3;
	
	/// <summary>
	/// Sent as the Key or newUserKey field of every form this class posts.
	/// </summary>
	private const string SECRET_KEY = "YOUR_SECRET_KEY";
	/// <summary>
	/// Separator between the thirteen counters that UpdateAchievementDatabase joins into one
	/// string.
	/// </summary>
	private const string PIPE = "|";
	
	/// <summary>
	/// Order of play: powerUps, or plane when no power-up is in stock, then nil while BeginNewGame
	/// pans the camera, then newgame for one frame of resets, then playing, with paused and
	/// gameOver reached from playing. In nil, Update runs none of the state branches, so the pan
	/// coroutine is started only once.
	/// </summary>
	private enum GameState {nil, title, playing, paused, gameOver, newgame, powerUps, plane};
	private GameState curGameState = GameState.powerUps;
	
	private enum ScoreType {Local, Global};
	private ScoreType curScoreType;
	
	public GameObject  coptor;
	
	#region Audio
	public AudioClip airPlaneExplode;
	public AudioClip screams;
	public AudioClip screams2;
	public AudioClip sting;
	public AudioClip grunt1;
	public AudioClip grunt2;
	public AudioClip grunt3;
	public AudioClip spearWhoosh;
	public AudioClip spearHit;
	public AudioClip ufoLaser;
	#endregion
	
	#region Powerup Fabs
	public GameObject ToothAwardFab;
	#endregion
	
	#region Other GameObjects
	public GameObject extraSharkObject;
	/// <summary>
	/// Found by name in Awake; its GameSettings component holds the mute flags and the ad
	/// permission read all through this class.
	/// </summary>
	private GameObject GameSettingsGO;
	public GameObject UFO;
	#endregion
	#region NGUI Objects
	public UIPanel gameOverPanel;
	public UILabel goScore;
	public UILabel goLevel;
	public UILabel goHigh;
	public UILabel goBonus;
	public UILabel teethLabel;
	public GameObject goRewardObject;
	public GameObject goContinueButton;
	public GameSettings gameSettingsObject;
	#endregion
	#region Core stuff	
	public Camera mainCam;
	public GameObject airlinerObject;
	/// <summary>
	/// Raised each time a star is placed or respawned and lowered by RemoveAStar.
	/// </summary>
	private int totalStars;
	public GameObject chompObject;
	#endregion
	#region Power Ups

	public GameObject powerUpPanel;
	
	public GameObject pausePanel;
	public GameObject pause_continue;
	public GameObject pause_quit;
	public GameObject pause_restart;
	public GameObject pause_muteSfx;
	public GameObject pause_muteMusic;
	
	public Sprite btn_checked;
	public Sprite btn_unchecked;
	
	public UI2DSprite sfxCheck;
	public UI2DSprite musicCheck;
	
	public UIGrid powerUpGrid;
	public GameObject powerUp1;
	public GameObject powerUp2;
	public GameObject powerUp3;
	public GameObject powerUp4;
	public GameObject powerUpStart;
	public UILabel powerUp1Label;
	public UILabel powerUp2Label;
	public UILabel powerUp3Label;
	public UILabel powerUp4Label;
	public UI2DSprite powerUp1Check;
	public UI2DSprite powerUp2Check;
	public UI2DSprite powerUp3Check;
	public UI2DSprite powerUp4Check;
	public Sprite pUpChecked;
	public Sprite pUpUnchecked;
	
	/// <summary>
	/// Makes sure the second camera pan of the plane intro starts only once; newgame clears it.
	/// </summary>
	private bool smallPanStarted;
	private bool dontJump;
	
	#endregion
	
	#region Achievements Stuff
	public UILabel d1;
	public UILabel d2;
	public UILabel d3;
	public UILabel d4;
	public UILabel d5;
	public UILabel d6;
	public SOLLAVOAchieveMentSystem sollavoAchievements;
	public UILabel amountLabel;
	public UILabel textLabel;
	
	public UIWidget achievementAwardPanel;
	
	#endregion
	
	#region New Audio clips for update

	#region punish sounds
	public AudioClip[] fireWorkSounds;
	public AudioClip[] cageHits;
	public AudioClip[] cageBreaks;
	public AudioClip menuSelect;
	public AudioClip menuCancel;
    #endregion
	#endregion

	#region New GameObjects for update
	public GameObject[] fireWorksPrefabs;
	public GameObject CageDebrisSystem;
	
		#region Hunger Bar
	public UISprite hungerBar;
	public GameObject BiPlane;	
	public GameObject maxShark1;
	public GameObject maxShark2;
	public GameObject maxShark3;
	#endregion
	
		#region disposal triggers
	public UILabel[] sharkIndicatorLabels;
	public Sprite[] sharkDisposedSprites;
	public UI2DSprite[] sharkIndicatorSprites;
	#endregion
	#endregion

	#region New feature game objects, etc.
	/// <summary>
	/// Start takes these from the second and third AudioSource on this object. The first source,
	/// reached through GetComponent&lt;AudioSource&gt;(), plays the landing, saved-jumper and combo
	/// one-shots.
	/// </summary>
	private AudioSource explodeAudio;
	private AudioSource GenericPanningAudio;
	
	/// <summary>
	/// One flag per player shark, set each frame while that shark is indigested, exploded or
	/// infatuated; it drives the fade of its indicator panel.
	/// </summary>
	private bool[] sIndicatorPlaying = new bool[3];	
	/// <summary>
	/// Pulse direction per indicator: 1 while the alpha climbs toward 0.95, -1 while it falls
	/// toward 0.8.
	/// </summary>
	private int[] sAlphaDir = new int[3];
	
	public GameObject[] PlaneMines;
	public GameObject[] PlaneDynamites;
	public GameObject[] PlaneDecoys;
	public GameObject minePrefab;
	public GameObject dynPreFab;
	public GameObject decoyPreFab;
	public GameObject StopXPreFab;
	public UIPanel[] sharkIndicatorPanels;
	
	public GameObject pauseButton;
	public GameObject muteFxButton;
	public GameObject muteMusicButton;
	
	public GameObject pauseObject;
	
	public GameObject batCloud;
	public GameObject debugtext;
	
	public GameObject bgMusic;
	#endregion

	#region Prefabs and Instantiated GameObjects
	public Transform WaterLayer1;
	public Transform WaterLayer2;
	public Transform moonTransform;
	public Transform cloud0;
	public Transform cloud1;
	
	public Sprite[] starSprites;

	public GameObject[] StarFabs;
	public GameObject[] JumperFabs;
	public GameObject[] SwimmerFabs;
	public GameObject[] guiJumpers;
	public GameObject[] playerSharks;
	public GameObject[] screenBloodSplatters;
	public GameObject[] Ripples;
	/// <summary>
	/// Pool of twenty tooth-reward animations filled in Start; PlayToothReward launches the first
	/// ready one.
	/// </summary>
	private GameObject[] toothAwards = new GameObject[20];
	
	public GameObject ripplePreFab;
	public GameObject starPreFab;
	public GameObject miscParentObject;
	public GameObject jumperPreFab;
	public GameObject sharkJumpSplash;
	public GameObject playerSharkPrefab;
	public GameObject ScoreBubblePrefab;
	#endregion
	#region Environment stuff
	private WaterPos Water1;
	private WaterPos Water2;
	/// <summary>
	/// The moon moves only along x, between -5.75 and 5.75, at one twentieth of a unit per second,
	/// so one crossing takes about 230 seconds.
	/// </summary>
	private Vector3 moonPos = new Vector3(0.0f, 2.5f, 3.5f);
	private int moonDir = -1;
	public ParticleSystem rainSystem;
	public ParticleSystem hazeSystem;
	public bool raining;
	public float rainTimer;
	public float rainDelay = 5;
	#endregion
	#region IslandGuy Stuff
	private int maxSafeJumpers;	
	private int curIslandGuy;	
	#endregion
	
	#region NGUI stuff
	public UILabel ngui_score;
	public UILabel ngui_level;
	public UILabel ngui_safe;
	
	public GameObject[] islandGuys;
	#endregion
	#region Audio stuff
	public AudioClip addJumperSound;
	public AudioClip jumperSavedSound;
	public AudioClip sharkJumpSound;
	public AudioClip sharkUpSplash;
	public AudioClip sharkLandingSplash;	
	public AudioClip levelUpSfx;
	public AudioClip comboSfx;
	
	public AudioClip[] munches;
	public AudioClip[] booms;
	public AudioClip[] squishes; 
	
	public GameObject SharkJumpAudioSource;
	
	/// <summary>
	/// Stands in as the sound position for clips that have no place in the scene; PlayUFOLaser
	/// replaces only its x.
	/// </summary>
	private Vector3 centerPan = new Vector3(2.2f, 0.67f, 0.0f);
	#endregion
	#region Powerups
	/// <summary>
	/// Jumpers still to be eaten before the next level-up; SubtractJumper counts it down and Update
	/// refills it at each level-up.
	/// </summary>
	private int jumpersNeeded = 5;
	private float addJumpertimer;
	private int baseJumpers = 3;
	private float minTimer;
	private float maxTimer;
	/// <summary>
	/// Seconds until the next jumper spawns; each time it runs out it is redrawn between minTimer
	/// and maxTimer.
	/// </summary>
	private float jumpTimer = 1.0f;
	/// <summary>
	/// Stays true from a level-up until LevelUpPlayed is called, so a level-up cannot fire twice in
	/// a row.
	/// </summary>
	private bool playLevelUp;
	private int guiJumperID;
	private int curPlayerCount;
	/// <summary>
	/// How many of the three pooled sharks InitiateJump may use at once: 1, then 2 from level 4,
	/// then 3 from level 9.
	/// </summary>
	private int maxPlayers = 1;
	/// <summary>
	/// Swimmers that reached the island this level; once it goes past maxSafeJumpers the run ends.
	/// </summary>
	private int safeJumpers;
	private int allowedPlayers = 2;
	private int gameLevel = 1;
	private int score;
	
	public GameObject levelLabel;
	public GameObject levelUpImage;
	public GameObject comboImage;	
	private float goTimer;
	
	public GameObject[] lightning;
	
	private float lightningAlpha;
	private float lightningflashVariance;
	/// <summary>
	/// Lightning phase: -999 idle, 1 fading in, 0 holding at full alpha, -1 fading out.
	/// </summary>
	private int lightningDir = -999;
	private float lightningDelay;
	private float lightningtimer;
	private float lightningstayTimer;
	private Vector3 lightningPosition = new Vector3(0.0f, 0.0f, 4.0f);
	private int curlightningObject;
	private float lightningplayTimer;
	private bool lightningaudioPlayed;
	public AudioClip[] thunderClips;
	
	private int totalJumpersInUse;
	private float batTimer;
	private float batDelay;
	private float turnOffBats;
		
	private float diff = 0f;	
	/// <summary>
	/// True while EmptyHungerBar drains the bar; Update adds no pending fill during that time.
	/// </summary>
	private bool emptying;
	public GameObject[] StopX;
	/// <summary>
	/// Fill owed to the hunger bar but not yet shown; AddToHungerBar adds to it and Update pours it
	/// in gradually.
	/// </summary>
	private float delayAmount = 0f;
	private float curAddValue = 0f;
	
	private float databaseUpdateTimer = 0.0f;
	/// <summary>
	/// The achievement tallies are pushed every 60 seconds of play, and again on each achievement
	/// award.
	/// </summary>
	private float databaseUpdateDelay = 60.0f;
	
	public GameObject chemButton;
	public GameObject nukeButton;
	public GameObject piranhaButton;
	public UILabel chemLabel;
	public UILabel nukeLabel;
	public UILabel pirahnaLabel;
	
	public GameObject lowerpUpPanel;
	public UILabel chemTimer;
	public GameObject nukePrefab;
	public GameObject piranhaFab;
	public GameObject bloodSplatterFab;
	public GameObject bloodSplatterAddFab;
	#endregion
	#region init methods
	/// <summary>
	/// Start-of-run power-up choices: pUp1 goes with the pu_doubler stock and doubles score, pUp2
	/// with pu_respawner and instant respawns, pUp3 with pu_nullifier and jumps on mine arc fields,
	/// and pUp4 with pu_needle and popping decoys.
	/// </summary>
	private bool pUp1 = false;
	private bool pUp2 = false;
	private bool pUp3 = false;
	private bool pUp4 = false;
	/// <summary>
	/// Free respawns left in this run; set to 5 when the respawner is picked and used up by
	/// InstantRespawn.
	/// </summary>
	private int respawnerUses = 0;
	public List<ScoreEntry> localScoreList = new List<ScoreEntry>();
	/// <summary>
	/// Blocks a second press of the start button from taking power-up stock twice; ShowPowerUpPanel
	/// clears it.
	/// </summary>
	private bool powerCloseStarted;
	
	public void PlayAirPlaneBoom()
	{
		PlayAudioClip(airPlaneExplode, centerPan);
	}
	
	public void PlayScreams()
	{
		PlayAudioClip(screams, centerPan);
	}
	
	public void PlayScreams2()
	{
		PlayAudioClip(screams2, centerPan);
	}
	
	public void PlaySting()
	{
		PlayAudioClip(sting, centerPan);
	}
	
	/// <summary>
	/// False until the first frame of the plane state, which starts the airliner and the first
	/// camera pan.
	/// </summary>
	private bool planeRun = false;
	
	/// <summary>
	/// Every other method relies on gameSettingsObject, so a scene opened without the _GameSettings
	/// object goes back to the title scene instead of running.
	/// </summary>
	void Awake () 
	{
		GameSettingsGO = GameObject.Find("_GameSettings");
		if (GameSettingsGO == null)
		{
			Debug.LogError("Game settings null - loading title screen");
			Application.LoadLevel("title_scene");
		}
		else
		{
			gameSettingsObject = GameSettingsGO.GetComponent<GameSettings>();
		}
	}
	// Use this for initialization
	void Start () 
	{				
		extraSharkObject.SetActive(false);
		gameOverPanel.alpha = 0;
		gameOverPanel.transform.localScale = Vector3.zero;
		gameOverPanel.gameObject.SetActive(false);		
		
		mainCam.transform.position = new Vector3(0.0f, 56.0f, -30.0f);
		
		rainSystem.enableEmission = false;
		hazeSystem.enableEmission = false;
		rainDelay = 15.0f;	
		
		// The panel is switched on only long enough for a zero-length TweenAlpha to set its alpha
		// to 0; it is switched off again below, and Update later turns it back on and fades it in.
		powerUpPanel.SetActive(true);
		TweenAlpha.Begin(powerUpPanel, 0.0f, 0.0f);
		
		powerUp1.GetComponent<UIButton>().isEnabled = false;
		powerUp2.GetComponent<UIButton>().isEnabled = false;
		powerUp3.GetComponent<UIButton>().isEnabled = false;
		powerUp4.GetComponent<UIButton>().isEnabled = false;
		
		powerUp1Check.gameObject.SetActive(false);
		powerUp2Check.gameObject.SetActive(false);
		powerUp3Check.gameObject.SetActive(false);
		powerUp4Check.gameObject.SetActive(false);
		
		chompObject.SetActive(true);
		TweenAlpha.Begin(chompObject, 0.0f,0.0f);
		chompObject.SetActive(false);
		
		// Each power-up that has stock enables its button, shows its count and shows its
		// checkmark. If none has stock, the selection screen is skipped and the intro starts at
		// once.
		bool powersAvailable = false;
		if (CryptoPlayerPrefs.GetInt("pu_needle") > 0)
		{
			powerUp4.GetComponent<UIButton>().isEnabled = true;
			powerUp4Label.text = "Available: " + CryptoPlayerPrefs.GetInt("pu_needle");
			powerUp4Check.gameObject.SetActive(true);
			powersAvailable = true;
		}
		if (CryptoPlayerPrefs.GetInt("pu_nullifier") > 0)
		{
			powerUp3.GetComponent<UIButton>().isEnabled = true;
			powerUp3Label.text = "Available: " + CryptoPlayerPrefs.GetInt("pu_nullifier");
			powerUp3Check.gameObject.SetActive(true);
			powersAvailable = true;
		}
		if (CryptoPlayerPrefs.GetInt("pu_respawner") > 0)
		{
			powerUp2.GetComponent<UIButton>().isEnabled = true;
			powerUp2Label.text = "Available: " + CryptoPlayerPrefs.GetInt("pu_respawner");
			powerUp2Check.gameObject.SetActive(true);
			powersAvailable = true;
		}
		if (CryptoPlayerPrefs.GetInt("pu_doubler") > 0)
		{
			powerUp1.GetComponent<UIButton>().isEnabled = true;
			powerUp1Label.text = "Available: " + CryptoPlayerPrefs.GetInt("pu_doubler");
			powerUp1Check.gameObject.SetActive(true);
			powersAvailable = true;
		}
		
		powerUpPanel.SetActive(false);
		if (powersAvailable == true)
		{
			curGameState = GameState.powerUps;
		}
		else
		{
			curGameState = GameState.plane;
		}
		MuteMusic();
		
		#region achievements stuff

		sollavoAchievements = FindObjectOfType<SOLLAVOAchieveMentSystem>();
		// The achievement list is fetched only while the helpers cache is empty, but the player's
		// tallies are requested on every scene start.
		if (helpers.Achievements.Count <= 0)
		{
			string userId = PlayerPrefs.GetString("userID");
			sollavoAchievements.FetchAchievementList(userId);
		}
		sollavoAchievements.GetAchievementTallies(PlayerPrefs.GetString("userID"));	    
		#endregion
		
		#region audiosources
		// The object needs at least three AudioSources; index 1 becomes the explosion source and
		// index 2 the generic one used by PlayAudioClip.
		AudioSource[] audioSources = GetComponents<AudioSource>();
		explodeAudio = audioSources[1];
		GenericPanningAudio = audioSources[2];
		#endregion
		#region instantiate mines
		// Hazard pools are created once and parked at x = -15, off screen. The inspector arrays
		// must hold at least 3 mines, 10 dynamites, 10 stop markers and 5 decoys; the tooth pool
		// is sized here.
		for (int i=0; i<3; i++)
		{
			GameObject tmp = Instantiate(minePrefab);
			tmp.transform.parent = miscParentObject.transform;
            Vector3 tmpPos = tmp.transform.position;
			tmpPos.x = -15.0f;
			tmp.transform.position = tmpPos;
			PlaneMines[i] = tmp;
		}
		
		for (int i=0; i<10; i++)
		{
			GameObject tmp = Instantiate(dynPreFab);
			tmp.transform.parent = miscParentObject.transform;
            Vector3 tmpPos = tmp.transform.position;
			tmpPos.x = -15.0f;
			tmp.transform.position = tmpPos;
			PlaneDynamites[i] = tmp;
		}
		
		for (int i=0; i<20; i++)
		{
			GameObject tmp = Instantiate(ToothAwardFab);
			tmp.transform.parent = miscParentObject.transform;
            Vector3 tmpPos = tmp.transform.position;
			tmpPos.x = -15.0f;
			tmp.transform.position = tmpPos;
			toothAwards[i] = tmp;
		}
		
		for (int i=0; i<10; i++)
		{
			GameObject tmp = Instantiate(StopXPreFab);
			tmp.transform.parent = miscParentObject.transform;
            Vector3 tmpPos = tmp.transform.position;
			tmpPos.x = -15.0f;
			tmp.transform.position = tmpPos;
			StopX[i] = tmp;
		}
		
		for (int i=0; i<5; i++)
		{
			GameObject tmp = Instantiate(decoyPreFab);		
            Vector3 tmpPos = tmp.transform.position;
			tmpPos.x = -15.0f;
			tmp.transform.position = tmpPos;
			tmp.transform.parent = miscParentObject.transform;
			PlaneDecoys[i] = tmp;
		}
		#endregion
		
		#region initialize bats
		batDelay = helpers.RandomBetween(5.0f, 12.0f);
		batCloud.gameObject.SetActive(false);
		#endregion
		#region init shark indicators
		for (int i=0; i<3; i++)
		{
			TweenAlpha.Begin(sharkIndicatorPanels[i].gameObject, 0.0f, 0.0f);
			sIndicatorPlaying[i] = false;
			sAlphaDir[i] = 1;		
		}
		#endregion
		#region init lightning
		lightningDelay = helpers.RandomBetween(0.5f, 1.0f);
		#endregion
					
		// Seeds Unity's random generator from the current tick count, cast down to int, so each
		// run differs.
		UnityEngine.Random.seed = (int)DateTime.Now.Ticks;

		Water1 = new WaterPos(new Vector3(-0.15f, -2.6f, 4.5f), 0.075f, 1);
		Water2 = new WaterPos(new Vector3(0.15f, -2.6f, 4.25f), 0.15f, -1);

		#region init stars
		// Eighty stars are placed at random in the sky band x ±6.7, y -0.5 to 3.7, just behind the
		// water layer at z 4.55; Update respawns them in the same band.
		for (int i=0; i<80; i++)
		{
			GameObject tmp = Instantiate(starPreFab);
			tmp.GetComponent<SpriteRenderer>().sprite = starSprites[(int)helpers.RandomBetween(0.0f, starSprites.Length-1)];
			tmp.transform.position = new Vector3(helpers.RandomBetween(-6.7f, 6.7f),helpers.RandomBetween(-0.5f, 3.7f), 4.5f+0.05f);
			tmp.transform.parent = miscParentObject.transform;
			StarFabs[i] = tmp;
			StarFabs[i].SetActive(true);
			totalStars++;
		}
		#endregion
		
		#region init jumpers (100 max)

		// A fixed pool of 100 jumpers; AddNewJumper reuses the first idle one and KillSwimmers
		// walks all of them.
		for (int i=0; i<100; i++)
		{
			GameObject tmp = Instantiate(jumperPreFab);
			tmp.transform.parent = miscParentObject.transform;
			JumperFabs[i] = tmp;
		}

		#endregion
		
		#region Ripples
		for (int i=0; i<50; i++)
		{
			GameObject tmp = Instantiate(ripplePreFab);
			tmp.transform.parent = miscParentObject.transform;
			Ripples[i] = tmp;
		}
		#endregion
		#region init islands
		// All 32 island figures start hidden; AddSwimmerToIsland reveals them in order as swimmers
		// arrive.
		for (int i=0; i<32; i++)
		{
			islandGuys[i].SetActive(false);
		}
		#endregion
		#region init game timing/speed
		minTimer = 2.5f;
		maxTimer = 5.0f;
		
		jumpersNeeded = baseJumpers;
		#endregion
		#region turn off guis		
		foreach (GameObject g in guiJumpers)
		{
			g.SetActive(false);
		}
		#endregion
		#region init player sharks
		// Three sharks are always created, but InitiateJump searches only the first maxPlayers of
		// them.
		for (int i=0; i<3; i++)
		{
			GameObject shark = Instantiate(playerSharkPrefab);
			shark.GetComponent<PlayerSharkScript>().inUse = false;
			playerSharks[i] = shark;
		}
		#endregion
		
		TweenAlpha.Begin(achievementAwardPanel.gameObject, 0.0f, 0.0f);
		TweenPosition.Begin(achievementAwardPanel.gameObject, 0.0f, new Vector3(0.0f, -100.0f, 0.0f));
		
		// Start runs once per scene load, so each NGUI handler is registered exactly once.
		UIEventListener.Get(pauseButton).onClick += this.onPause; 
		UIEventListener.Get(chemButton).onClick += this.OnChemClick;
		UIEventListener.Get(nukeButton).onClick += this.OnNukeClick;
		UIEventListener.Get(piranhaButton).onClick += this.OnPiranhaClick;
		
		UIEventListener.Get(powerUp1).onClick += this.OnPowerUp1;
		UIEventListener.Get(powerUp2).onClick += this.OnPowerUp2;
		UIEventListener.Get(powerUp3).onClick += this.OnPowerUp3;
		UIEventListener.Get(powerUp4).onClick += this.OnPowerUp4;
		UIEventListener.Get(powerUpStart).onClick += this.OnPowerUpStart;
		
		UIEventListener.Get(pause_continue).onClick += this.OnPauseContinue;
		UIEventListener.Get(pause_restart).onClick += this.OnPauseRestart;
		UIEventListener.Get(pause_quit).onClick += this.OnPauseQuit;
		UIEventListener.Get(pause_muteMusic).onClick += this.OnPauseMuteMusic;
		UIEventListener.Get(pause_muteSfx).onClick += this.OnPauseMuteSfx;
		
		UIEventListener.Get(goContinueButton).onClick += this.OnGameOverContinue;
		
		TweenAlpha.Begin(pausePanel, 0.0f, 0.0f);
		pausePanel.SetActive(false);
	}
	
	private void OnGameOverContinue(GameObject g)
	{
		PlayMenuSelect();
		Application.LoadLevel("title_scene");
	}
	
	private void OnPauseContinue(GameObject g)
	{
		PlayAudioClip(menuSelect, centerPan);
		StartCoroutine(FadePause());
	}
	
	private void OnPauseRestart(GameObject g)
	{
		PlayAudioClip(menuSelect, centerPan);
		// Pausing sets Time.timeScale to 0, and that value is global, so it is put back to 1
		// before the reload or the new scene would start frozen.
		Time.timeScale = 1.0f;
		Application.LoadLevel("restart_scene");
	}
	
	private void OnPauseQuit(GameObject g)
	{
		PlayAudioClip(menuCancel, centerPan);
		Application.LoadLevel("title_scene");
	}
	
	private void OnPauseMuteMusic(GameObject g)
	{
		// Flips the stored music flag and lets GameSettings apply it; the checkbox shows checked
		// while music is on.
		gameSettingsObject.musicMuted = !gameSettingsObject.musicMuted;
		gameSettingsObject.SetMusicMute();
		if (gameSettingsObject.musicMuted)
		{
			musicCheck.sprite2D = btn_unchecked;
		}
		else
		{
			musicCheck.sprite2D = btn_checked;
		}
		MuteMusic();
	}
	
	private void OnPauseMuteSfx(GameObject g)
	{
		gameSettingsObject.fxMuted = !gameSettingsObject.fxMuted;
		gameSettingsObject.SetFxMute();
		if (gameSettingsObject.fxMuted)
		{
			sfxCheck.sprite2D = btn_unchecked;
		}
		else
		{
			sfxCheck.sprite2D = btn_checked;		
		}
	}
	
	/// <summary>
	/// Works as a toggle only from playing or paused: playing freezes time and shows the panel with
	/// its checkboxes matched to the stored mute flags, paused resumes through FadePause, and other
	/// states are left as they are.
	/// </summary>
	private void onPause(GameObject g)
	{
		if (!IsMuted())
		{
			PlayMenuCancel();
		}
		if (curGameState == GameState.paused || curGameState == GameState.playing)
		{
			if (curGameState == GameState.paused)
			{
				StartCoroutine(FadePause());
			}
			else
			{
				curGameState = GameState.paused;
				pausePanel.SetActive(true);
				if (gameSettingsObject.fxMuted)
				{
					sfxCheck.sprite2D = btn_unchecked;
				}
				else
				{
					sfxCheck.sprite2D = btn_checked;
				}
				if (gameSettingsObject.musicMuted)
				{
					musicCheck.sprite2D = btn_unchecked;
				}
				else
				{
					musicCheck.sprite2D = btn_checked;
				}
				TweenAlpha.Begin(pausePanel, 0.25f, 1.0f);
				Time.timeScale = 0f;
			}
		}		
	}
	
	/// <summary>
	/// Time.timeScale goes back to 1 before the wait because WaitForSeconds counts scaled time and
	/// would never end at 0. The state returns to playing only after the 0.15 second fade.
	/// </summary>
	IEnumerator FadePause()
	{
		Time.timeScale = 1.0f;
		TweenAlpha.Begin(pausePanel, 0.15f, 0.0f);
		yield return new WaitForSeconds(0.15f);
		pausePanel.SetActive(false);
		curGameState = GameState.playing;
	}
	
	/// <summary>
	/// Play is called on every unmute, so the music track starts again from its beginning each time
	/// it is switched back on.
	/// </summary>
	private void MuteMusic()
	{
		if (gameSettingsObject.musicMuted)
		{
			bgMusic.GetComponent<AudioSource>().mute = true;
		}
		else
		{
			bgMusic.GetComponent<AudioSource>().mute = false;
			bgMusic.GetComponent<AudioSource>().Play();
		}
	}
	
	private void OnPowerUp1(GameObject g)
	{
		// Only toggles the selection and plays feedback; the checkmark is redrawn each frame in
		// Update, and stock is taken only when the start button is pressed.
		pUp1 = !pUp1;
		if (pUp1)
		{
			PlayMenuSelect();
		}
		else
		{
			PlayMenuCancel();
		}
	}	
	
	private void OnPowerUp2(GameObject g)
	{
		// Picking the respawner gives five uses in this run; unpicking it takes them all away
		// again.
		pUp2 = !pUp2;
		if (pUp2)
		{
			PlayMenuSelect();
			respawnerUses = 5;
		}
		else
		{
			PlayMenuCancel();
			respawnerUses = 0;
		}
	}
	
	private void OnPowerUp3(GameObject g)
	{
		pUp3 = !pUp3;
		if (pUp3)
		{
			PlayMenuSelect();
		}
		else
		{
			PlayMenuCancel();
		}
	}

	private void OnPowerUp4(GameObject g)
	{
		pUp4 = !pUp4;
		if (pUp4)
		{
			PlayMenuSelect();
		}
		else
		{
			PlayMenuCancel();
		}
	}
	
	private void OnPowerUpStart(GameObject g)
	{
		if (!powerCloseStarted)
		{
			powerCloseStarted = true;
			PlayAudioClip(menuSelect, centerPan);
			StartCoroutine(ClosePowerUpWindow());
		}
	}
	
	private void PlayMenuSelect()
	{
		PlayAudioClip(menuSelect, centerPan);		
	}
	
	private void PlayMenuCancel()
	{
		PlayAudioClip(menuCancel, centerPan);		
	}

	/// <summary>
	/// Pushes the tallies at once and restarts the 60-second timer, so the next periodic push is a
	/// full minute away. Every achievement whose AID matches adds its award to the teeth tally.
	/// With no match the panel shows "+ 0" and empty text; with several matches each award is added
	/// and the last one's amount and text are shown.
	/// </summary>
	public void AwardAchievement(int achievementID)
	{
		UpdateAchievementDatabase();
		databaseUpdateTimer = 0.0f;
		int amt = 0;		
		string text = string.Empty;
		for (int i=0; i<helpers.AllAchievements.Count; i++)
		{
			if (helpers.AllAchievements[i].AID == achievementID)
			{
				amt = helpers.AllAchievements[i].AwardAmount;
				UpdateTally(amt);
				text = helpers.AllAchievements[i].Description ;
			}
		}
		amountLabel.text = "+ " + amt.ToString();
		textLabel.text = text;
		TweenAlpha.Begin(achievementAwardPanel.gameObject,0.1f, 1.0f);
		TweenPosition.Begin(achievementAwardPanel.gameObject, 0.1f, new Vector3(0.0f, 0.0f, 0.0f));
		StartCoroutine(FadeAchievementPanel());
	}
		
	/// <summary>
	/// The panel stays visible for 1.25 seconds, then fades while rising to y 700, and is finally
	/// snapped back to y -100 while invisible so the next award slides in from the same place.
	/// </summary>
	IEnumerator FadeAchievementPanel()
	{
		yield return new WaitForSeconds(1.25f);
		TweenAlpha.Begin(achievementAwardPanel.gameObject, 0.75f, 0.0f);
		TweenPosition.Begin(achievementAwardPanel.gameObject, 1.0f, new Vector3(0.0f, 700.0f, 0.0f));
		yield return new WaitForSeconds(1.0f);
		TweenPosition.Begin(achievementAwardPanel.gameObject, 0.0f, new Vector3(0.0f, -100.0f, 0.0f));
	}
	
	/// <summary>
	/// Uses one chem charge and mutates all three sharks, whatever maxPlayers is; Update shows the
	/// mutation countdown taken from shark 0.
	/// </summary>
	private void OnChemClick(GameObject g)
	{
		if (CryptoPlayerPrefs.GetInt("pu_chem") > 0)
		{
			int chemCount = CryptoPlayerPrefs.GetInt("pu_chem");
			chemCount--;
			CryptoPlayerPrefs.SetInt("pu_chem", chemCount);				
			for (int i=0; i<3; i++)
			{
				playerSharks[i].GetComponent<PlayerSharkScript>().MutateDNA();
			}
		}
	}
	
	private void OnNukeClick(GameObject g)
	{
		if (CryptoPlayerPrefs.GetInt("pu_nuke") > 0)
		{
			int nukeCount = CryptoPlayerPrefs.GetInt("pu_nuke");
			nukeCount--;
			CryptoPlayerPrefs.SetInt("pu_nuke", nukeCount);			
			StartCoroutine(KillIslandGuys());
		}
	}
	
	/// <summary>
	/// The nuke effect plays for 0.25 seconds before every island figure is disabled. safeJumpers
	/// and curIslandGuy return to 0, so the loss count for the level starts over and new arrivals
	/// fill from the first figure.
	/// </summary>
	IEnumerator KillIslandGuys()
	{
		GameObject tmp = Instantiate(nukePrefab);
		tmp.transform.position = new Vector3(0f, -0.6f, -4f);
		yield return new WaitForSeconds(0.25f);
		foreach (GameObject g in islandGuys)
		{
			g.GetComponent<IslandGuyScript>().Disable();
		}
		safeJumpers = 0;
		curIslandGuy = 0;
	}
	
	private void OnPiranhaClick(GameObject g)
	{
		if (CryptoPlayerPrefs.GetInt("pu_piranha") > 0)
		{
			int piranhaCount = CryptoPlayerPrefs.GetInt("pu_piranha");
			piranhaCount--;
			CryptoPlayerPrefs.SetInt("pu_piranha", piranhaCount);			
			StartCoroutine(Swarm());
		}
	}
	
	/// <summary>
	/// Spawns 65 piranhas, one per frame, on alternating sides of x 0 at random depths between -1.3
	/// and -3.0. cnt reaches 6 after every sixth spawn, which clears every swimming jumper; that
	/// gives ten sweeps inside the loop and one more after it.
	/// </summary>
	IEnumerator Swarm()
	{
		int dir = 1;
		int cnt = 0;
		
		for (int i = 0; i<65; i++)
		{			
			GameObject tmp = Instantiate(piranhaFab);
			float x = helpers.RandomBetween(0.0f, 5.5f) * dir;
			float y = helpers.RandomBetween(-1.3f, -3.0f);
			tmp.transform.position = new Vector3(x, y, 0f);
			tmp.GetComponent<piranhaScript>().Jump();
			dir*=-1;
			cnt++;
			if (cnt > 5)
			{
				cnt = 0;
				KillSwimmers();
			}
			yield return new WaitForEndOfFrame();
		}
		KillSwimmers();
	}
	
	/// <summary>
	/// Checks all 100 pooled jumpers and kills only those that report swimming.
	/// </summary>
	private void KillSwimmers()
	{
		 foreach (GameObject g in JumperFabs)
            {
                bool swim = g.GetComponent<JumperScript>().IsJumperSwimming();
                if (swim)
                {
                    g.GetComponent<JumperScript>().KillSwimmer();
                }
            }
	}
	
	public void BloodSplatterByPiranha(Vector3 position)
	{
		StartCoroutine(PiranhaSplatter(position));
	}
	
	/// <summary>
	/// Setting z to -10 puts the splatters in front of the scene. Two splatters land 0.05 either
	/// side of the hit, then 0.1 seconds later an extra one lands at the centre.
	/// </summary>
	IEnumerator PiranhaSplatter(Vector3 position)
	{
		position.z = -10f;
		GameObject tmp = Instantiate(bloodSplatterFab);
		tmp.transform.position = position + new Vector3(0.05f, 0f, 0f);
		GameObject tmp2 = Instantiate(bloodSplatterFab);
		tmp2.transform.position = position + new Vector3(-0.05f, 0f, 0f);
		yield return new WaitForSeconds(0.1f);
		GameObject tmp3 = Instantiate(bloodSplatterAddFab);
		tmp3.transform.position = position;
	}
	
	/// <summary>
	/// Builds the thirteen counters into one pipe-separated string, with the position of each
	/// counter fixed by this order, as the trailing comments number it. For example, 12 jumpers, 0
	/// dynamite and 3 veggies start the string as "12|0|3|".
	/// </summary>
	private void UpdateAchievementDatabase()
	{
		string _tallies = string.Empty;	
		_tallies += sollavoAchievements.GetJumpersEaten().ToString(); //0
		_tallies += PIPE;
		_tallies += sollavoAchievements.GetDynamiteEaten().ToString(); //1
		_tallies += PIPE;
		_tallies += sollavoAchievements.GetVeggiesEaten().ToString(); //2
		_tallies += PIPE;
		_tallies += sollavoAchievements.GetMedicsEaten().ToString(); //3
		_tallies += PIPE;
		_tallies += sollavoAchievements.GetPriestsEaten().ToString(); //4
		_tallies += PIPE;
		_tallies += sollavoAchievements.GetStarsEaten().ToString(); //5
		_tallies += PIPE;
		_tallies += sollavoAchievements.GetCrewEaten().ToString(); //6
		_tallies += PIPE;
		_tallies += sollavoAchievements.GetHarpoonersEaten().ToString(); //7
		_tallies += PIPE;
		_tallies += sollavoAchievements.GetTotalJumps().ToString(); //8
		_tallies += PIPE;
		_tallies += sollavoAchievements.GetTotalBadJumps().ToString(); //9
		_tallies += PIPE;
		_tallies += sollavoAchievements.GetTotalCombos().ToString(); //10
		_tallies += PIPE;
		_tallies += sollavoAchievements.GetTotalCagesBroke().ToString(); //11
		_tallies += PIPE;
		_tallies += sollavoAchievements.GetTotalCagesBrokenByNose().ToString(); //12
		
		string userId = PlayerPrefs.GetString("userID");
		
		StartCoroutine(UpdateAchievementDB(userId, _tallies));
	}

	/// <summary>
	/// Waits until the form post finishes; a failure is only logged, and nothing here acts on the
	/// reply.
	/// </summary>
	IEnumerator UpdateAchievementDB(string uid, string tallies)
    {
        string returnedData = string.Empty;
        string dn = "http://scores.example/asnsachud.php";
        WWWForm form = new WWWForm();
        form.AddField("Key",SECRET_KEY);
		form.AddField("un", uid);
		form.AddField("tallies", tallies);
        WWW www = new WWW(dn, form);
        yield return www;
        if (www.error == null)
        {
            returnedData = www.text;
        }
        else
        {
            Debug.LogError("Invalid Query - " + www.error + " // " + www.text);
        }
    }
	
	
	/// <summary>
	/// Clears powerCloseStarted so the start button works, then waits 0.25 seconds before fading
	/// the selection panel in.
	/// </summary>
	IEnumerator ShowPowerUpPanel()
	{
		powerCloseStarted = false;
		yield return new WaitForSeconds(0.25f);
		TweenAlpha.Begin(powerUpPanel, 0.25f, 1.0f);
	}
	
	/// <summary>
	/// Takes one unit of stock for each picked power-up only now, when play starts, so toggling in
	/// the panel costs nothing. The state changes to plane after the 0.2 second fade.
	/// </summary>
	IEnumerator ClosePowerUpWindow()
	{
		if (pUp1)
		{
			int doublerCount = CryptoPlayerPrefs.GetInt("pu_doubler");
			doublerCount--;
			CryptoPlayerPrefs.SetInt("pu_doubler", doublerCount);
		}
		if (pUp2)
		{
			int respawnerCount = CryptoPlayerPrefs.GetInt("pu_respawner");
			respawnerCount--;
			CryptoPlayerPrefs.SetInt("pu_respawner", respawnerCount);
		}
		if (pUp3)
		{
			int nullifierCount = CryptoPlayerPrefs.GetInt("pu_nullifier");
			nullifierCount--;
			CryptoPlayerPrefs.SetInt("pu_nullifier", nullifierCount);
		}
		if (pUp4)
		{
			int needleCount = CryptoPlayerPrefs.GetInt("pu_needle");
			needleCount--;
			CryptoPlayerPrefs.SetInt("pu_needle", needleCount);
		}
		
		TweenAlpha.Begin(powerUpPanel, 0.2f, 0.0f);
		yield return new WaitForSeconds(0.2f);
		powerUpPanel.SetActive(false);
		curGameState = GameState.plane;
	}
	
	/// <summary>
	/// After a 0.4 second pause the camera drops from the sky to y 0 over 1.35 seconds. Only then
	/// does the state become newgame, and the chomp title shows for 3 seconds before fading out.
	/// </summary>
	IEnumerator BeginNewGame()
	{
		yield return new WaitForSeconds(0.4f);
		TweenPosition.Begin(mainCam.gameObject, 1.35f, new Vector3(0.0f, 0.0f, -30.0f));		
		yield return new WaitForSeconds(1.35f);
		curGameState = GameState.newgame;
		chompObject.SetActive(true);
		TweenAlpha.Begin(chompObject, 0.35f, 1.0f);
		yield return new WaitForSeconds(3.0f);
		TweenAlpha.Begin(chompObject,0.2f,0.0f);
	}
	#endregion
	
	/// <summary>
	/// The extra-shark badge pops in at full size, shrinks to 0.35 while fading, and is hidden
	/// after about a second, marking the levels where maxPlayers rises.
	/// </summary>
	IEnumerator PlayExtraShark()
	{
		yield return new WaitForSeconds(1.0f);
		extraSharkObject.SetActive(true);
		TweenAlpha.Begin(extraSharkObject, 0.0f, 1.0f);
		TweenScale.Begin(extraSharkObject, 0.0f, new Vector3(1.0f,1.0f,1.0f));
		yield return new WaitForSeconds(0.1f);		
		TweenScale.Begin(extraSharkObject, 0.25f, new Vector3(0.35f,0.35f,0.35f));
		yield return new WaitForSeconds(0.125f);
		TweenAlpha.Begin(extraSharkObject, 0.2f, 0.0f);
		yield return new WaitForSeconds(0.5f);
		extraSharkObject.SetActive(false);
		yield return null;
	}

	
	#region Loop and Update
	// Update is called once per frame
	void Update () 
	{		
		// This timer runs in every state, including the intro and game over.
		databaseUpdateTimer += Time.deltaTime;
		if (databaseUpdateTimer > databaseUpdateDelay)
		{
			databaseUpdateTimer = 0.0f;			
			UpdateAchievementDatabase();
		}
		// Escape quits the application while paused. In any other state it goes through onPause
		// and ends this frame's update early.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (curGameState == GameState.paused)
			{
				Application.Quit();
			}
			else
			{
				onPause(this.gameObject);
				return;
			}
		}		
		
		// Counts and button states for the three in-play power-ups are read from storage every
		// frame, so a purchase or a use shows up at once; a button is enabled only while its count
		// is above zero.
		chemLabel.text = CryptoPlayerPrefs.GetInt("pu_chem").ToString();
		nukeLabel.text = CryptoPlayerPrefs.GetInt("pu_nuke").ToString();
		pirahnaLabel.text = CryptoPlayerPrefs.GetInt("pu_piranha").ToString();
		if (CryptoPlayerPrefs.GetInt("pu_chem") > 0)
		{
			chemButton.GetComponent<UIButton>().isEnabled = true;
		}
		else
		{
			chemButton.GetComponent<UIButton>().isEnabled = false;
		}
		if (CryptoPlayerPrefs.GetInt("pu_nuke") > 0)
		{
			nukeButton.GetComponent<UIButton>().isEnabled = true;
		}
		else
		{
			nukeButton.GetComponent<UIButton>().isEnabled = false;
		}
		if (CryptoPlayerPrefs.GetInt("pu_piranha") > 0)
		{
			piranhaButton.GetComponent<UIButton>().isEnabled = true;
		}
		else
		{
			piranhaButton.GetComponent<UIButton>().isEnabled = false;
		}
		
		if (playerSharks[0].GetComponent<PlayerSharkScript>().IsMutated())
		{
			chemTimer.gameObject.SetActive(true);
			chemTimer.text = playerSharks[0].GetComponent<PlayerSharkScript>().GetMutateTimeLeft().ToString();
		}
		else
		{
			chemTimer.gameObject.SetActive(false);
		}
		
		#region powerups
		// Turns the selection panel back on once after Start has hidden it, then keeps the
		// checkmarks in step with the pUp flags.
		if (curGameState == GameState.powerUps)
		{
			if(!powerUpPanel.activeInHierarchy)
			{
				powerUpPanel.SetActive(true);
				StartCoroutine(ShowPowerUpPanel());
			}
				
			if (pUp1)
			{
				powerUp1Check.sprite2D = pUpChecked;
			}
			else
			{
				powerUp1Check.sprite2D = pUpUnchecked;
			}
			if (pUp2)
			{
				powerUp2Check.sprite2D = pUpChecked;
			}
			else
			{
				powerUp2Check.sprite2D = pUpUnchecked;
			}
			if (pUp3)
			{
				powerUp3Check.sprite2D = pUpChecked;
			}
			else
			{
				powerUp3Check.sprite2D = pUpUnchecked;
			}
			if (pUp4)
			{
				powerUp4Check.sprite2D = pUpChecked;
			}
			else
			{
				powerUp4Check.sprite2D = pUpUnchecked;
			}
		}
		#endregion
		
		#region plane stuff
		if (curGameState == GameState.plane)
		{
			// The first plane frame resets the camera to y 56, pans it to y 60.15 over 3 seconds
			// and starts the airliner. Later frames poll the airliner: PanCamReady moves to nil so
			// BeginNewGame starts once, and SmallPanReady starts a single 4.3 second pan down to y
			// 52.
			if (!planeRun)
			{
				planeRun = true;
				mainCam.transform.position = new Vector3(0.0f, 56.0f, -30.0f);
				TweenPosition.Begin(mainCam.gameObject, 3.0f, new Vector3(0.0f, 60.15f, -30.0f));
				airlinerObject.GetComponent<airlinerScript>().Play();
			}
			else
			{			
				if (airlinerObject.GetComponent<airlinerScript>().PanCamReady())
				{
					curGameState = GameState.nil;
					StartCoroutine(BeginNewGame());
				}
				if (airlinerObject.GetComponent<airlinerScript>().SmallPanReady() && !smallPanStarted)
				{
					smallPanStarted = true;
					TweenPosition.Begin(mainCam.gameObject, 4.3f, new Vector3(0.0f, 52.0f, -30.0f));
				}
			}
		}
		#endregion

		if (curGameState == GameState.newgame)
		{			
			#region newgame, reset score, etc
			// Resets the run's counters and difficulty, then switches to playing, so this block
			// runs for exactly one frame.
			gameLevel = 1;
			
			minTimer = 2.0f;
			maxTimer = 4.0f;
				
			guiJumperID = 0;            
			baseJumpers = 3;
			jumpersNeeded = 3;
			addJumpertimer = 2.0f;
			playLevelUp = false;
			safeJumpers = 0;
			maxSafeJumpers = 3;
			score = 0;
			curGameState = GameState.playing;				
			levelLabel.GetComponent<EasyFontTextMesh>().Text = gameLevel.ToString();			
			BiPlane.SetActive(false);
			UFO.SetActive(false);
			maxShark1.SetActive(true);
			maxShark2.SetActive(false);
			maxShark3.SetActive(false);
			smallPanStarted = false;
			#endregion
		}
		else if (curGameState == GameState.playing)
		{

			// Every 10 to 20 seconds the bat cloud appears at a random x between -5 and 5 and is
			// hidden again 4 seconds later.
			batTimer += Time.deltaTime;
			if (batTimer > batDelay)
			{
				batTimer = 0.0f;
				batDelay = helpers.RandomBetween(10.0f, 20.0f);
				Vector3 cPos = batCloud.transform.position;
				cPos.x = helpers.RandomBetween(-5.0f, 5.0f);
				batCloud.transform.position = cPos;
				batCloud.gameObject.SetActive(true);
				turnOffBats = 4.0f;
			}
			
			if (turnOffBats > 0.0f)
			{
				turnOffBats -= Time.deltaTime;
				if (turnOffBats <= 0.0f)
				{
					batCloud.gameObject.SetActive(false);
				}
			}
						
			if (Input.GetMouseButtonDown(0))
			{
				// A downward ray from the click point picks the collider under the cursor, and
				// clicks over NGUI widgets are ignored. A click with no collider under it, or on a
				// decoyCollider, starts a jump. A cage is marked broken, a mine arc field allows a
				// jump only with pUp3, and a decoy pop collider is popped only with pUp4. Any
				// other tagged collider does nothing.
				RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), -Vector2.up);
				if (!UICamera.isOverUI)
				{
					if (hit.collider != null && hit.collider.tag != "decoyCollider")
					{						
						Debug.LogError("Tag: " + hit.collider.tag);
						if (hit.collider.tag == "cage")
						{
							hit.collider.transform.tag = "cageBroken";
						}
						if (hit.collider.tag == "mineArcField" && pUp3)
						{
							Vector2 mPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
							InitJump(mPos);
						}
						
						if (hit.collider.tag == "decoyPopCollider" && pUp4)
						{
							hit.collider.gameObject.transform.parent.gameObject.GetComponent<decoyScript>().NeedlePopDecoy();
							hit.collider.gameObject.transform.parent.gameObject.GetComponent<decoyScript>().PlayPop();
						}
					}
					else
					{
						Vector2 mPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
						InitJump(mPos);
					}
				}
			}

			jumpTimer -= Time.deltaTime;
			if (jumpTimer < 0.0f)
			{
				jumpTimer = helpers.RandomBetween(minTimer, maxTimer);
				AddNewJumper();
			}
			
			// Fires once jumpersNeeded reaches 0. Going to level 2 sets jumpersNeeded to 3 + 1 =
			// 4, raises maxSafeJumpers to 4 and lowers the spawn range from 2.0–4.0 to 1.65–3.65
			// seconds. Each bound is clamped at 0.55, which minTimer hits at level 6 and maxTimer
			// at level 11. Any fill still owed to the hunger bar is dropped while it empties.
			if (jumpersNeeded <= 0 && !playLevelUp)
			{
				if (!playLevelUp)
				{
					PlayAudioClip(levelUpSfx, centerPan);
					levelUpImage.GetComponent<levelUpScript>().Play();
					StartCoroutine(EmptyHungerBar());
					emptying = true;
					delayAmount = 0.0f;
				}
				playLevelUp = true;
				gameLevel++;
				levelLabel.GetComponent<EasyFontTextMesh>().Text = gameLevel.ToString();
				maxSafeJumpers++;			
				minTimer -= 0.35f;
				maxTimer -= 0.35f;
				
				// Grows by one per level and stops at 25.
				jumpersNeeded = baseJumpers + (gameLevel - 1);
				if (jumpersNeeded > 25)
				{
					jumpersNeeded = 25;
				}
				
				safeJumpers = 0;
				guiJumperID = 0;
				maxPlayers = 1;
				
				if (gameLevel >= 4)
				{
					maxPlayers = 2;
				}
				if (gameLevel >= 9)
				{
					maxPlayers = 3;
				}
				#region rewards
				if (gameLevel == 4 || gameLevel == 9)
				{
					StartCoroutine(PlayExtraShark());
				}
				
				// The biplane is switched on from level 3 and the UFO from level 5; island figures
				// are cleared because safeJumpers starts again at 0 each level.
				if (gameLevel > 2)
				{
					BiPlane.SetActive(true);
				}
				
				if (gameLevel > 4)
				{
					UFO.SetActive(true);
				}
				#endregion
				for (int i=0; i<32; i++)
				{
					islandGuys[i].SetActive(false);
				}
				curIslandGuy = 0;
				
				if (jumpersNeeded > 40)
				{
					jumpersNeeded = 40;
				}
				minTimer = Mathf.Clamp(minTimer, 0.55f, 10.0f);
				maxTimer = Mathf.Clamp(maxTimer, 0.55f, 10.0f);
				
				if (maxSafeJumpers > 10)
				{
					maxSafeJumpers = 10;
				}
			}
			
			// The run ends on the first swimmer beyond the limit; with a limit of 4, the label
			// reads "5 / 4" at that moment.
			if (safeJumpers > maxSafeJumpers)
			{
				goTimer = 0.0f;
				curGameState = GameState.gameOver;
				
				coptor.GetComponent<coptorScript>().Run();
				StartCoroutine(ShowGameOver());
			}
		}
		else if (curGameState == GameState.paused)
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				OnPauseContinue(this.gameObject);
			}
		}
		#region WaterStuff
		// The water layers, moon, stars, weather and lightning below run in every state, so the
		// backdrop keeps moving during the intro, the pause and game over.
		Water1.Update(Time.deltaTime);
		Water2.Update(Time.deltaTime);
		WaterLayer1.position = Water1.pos;
		WaterLayer2.position = Water2.pos;
		#endregion
		#region MoonStuff
		moonPos.x += (Time.deltaTime/20.0f) * moonDir;
		if (moonDir == -1 && moonPos.x < -5.75f)
		{
			moonDir = 1;
		}
		if (moonDir == 1 && moonPos.x > 5.75f)
		{
			moonDir = -1;
		}
		moonTransform.position = moonPos;
		#endregion
		#region StarStuff
		// A star that reports itself dead is given a new random sprite and position in the same
		// band and revived, so the sky keeps its eighty stars.
		foreach (GameObject g in StarFabs)
		{
			if (!g.GetComponent<StarScript>().IsAlive())
			{
				g.GetComponent<SpriteRenderer>().sprite = starSprites[(int)helpers.RandomBetween(0.0f, starSprites.Length-1)];
				g.transform.position = new Vector3(helpers.RandomBetween(-6.7f, 6.7f), helpers.RandomBetween(-0.5f, 3.7f), 4.5f+0.05f);
				g.GetComponent<StarScript>().ResetStar();
				totalStars++;
			}
		}
		#endregion
				
		rainTimer += Time.deltaTime;
		if (raining)
		{
			rainSystem.enableEmission = true;
			hazeSystem.enableEmission = true;
		}
		else
		{
			rainSystem.enableEmission = false;
			hazeSystem.enableEmission = false;
		}
		
		// Once rainDelay has passed, each frame draws from 0 to 200 and toggles the rain on a
		// result above 195. A dry spell lasts at least 10 to 15 seconds and a shower at least 30
		// to 45 seconds before the next toggle can happen.
		if (rainTimer > rainDelay)
		{
			float rainChance = helpers.RandomBetween(0.0f, 200.0f);
			if (rainChance > 195.0f)
			{
				raining = !raining;
				rainTimer = 0.0f;	
				if (!raining)
				{
					rainDelay = helpers.RandomBetween(10.0f, 15.0f);
				}
				else
				{
					rainDelay = helpers.RandomBetween(30.0f, 45.0f);
				}
			}
		}
		
		// From 1.25 seconds into a shower, each frame starts the first idle ripple among the
		// fifty, if there is one.
		if (raining && rainTimer > 1.25f)
		{
			bool foundOne = false;
			for (int i=0; i<50; i++)
			{
				if (Ripples[i].GetComponent<RippleScript>().inUse == false && foundOne == false)
				{
					foundOne = true;
					Ripples[i].GetComponent<RippleScript>().Enable();
				}
			}
		}
		#region lightning
		// The clouds drift left under the force added in FixedUpdate and wrap from x -14 back to
		// 14.5.
		if (cloud0.position.x < -14.0f)
		{
			Vector3 tmp = cloud0.position;
			tmp.x = 14.5f;
			cloud0.position = tmp;
		}
		if (cloud1.position.x < -14.0f)
		{
			Vector3 tmp = cloud1.position;
			tmp.x = 14.5f;
			cloud1.position = tmp;
		}
		if (raining)
		{
			lightningtimer += Time.deltaTime;
			// After the random delay, an idle cycle first plays one thunder clip, then about 1.3
			// seconds later shows one of the three bolts. A draw below 33 picks bolt 0, below 67
			// bolt 1, and otherwise bolt 2, placed at a random x of ±6.2 and y of 1.95 to 3.0.
			if (lightningtimer > lightningDelay && lightningDir == -999)
			{
				if (lightningplayTimer > 1.3f)
				{
					lightningplayTimer = 0f;
					int lChance = (int)helpers.RandomBetween(0.0f, 100.0f);
					if (lChance < 33)
					{
						curlightningObject = 0;
					}
					else if (lChance < 67)
					{
						curlightningObject = 1;
					}
					else
					{
						curlightningObject = 2;
					}
					lightningflashVariance = helpers.RandomBetween(3.0f, 5.0f);
					lightningPosition.x = helpers.RandomBetween(-6.2f, 6.2f);
					lightningPosition.y = helpers.RandomBetween(1.95f, 3.0f);
					lightningPosition.z = 3.5f;
					lightningDir = 1;				
					lightningstayTimer = 0.0f;
					lightning[curlightningObject].SetActive(true);
					lightning[curlightningObject].transform.localPosition = lightningPosition;
				}
				else
				{
					lightningplayTimer += Time.deltaTime;
					if (!lightningaudioPlayed)
					{
						int lChance = (int)helpers.RandomBetween(0.0f, 100.0f);
						if (lChance < 25)
						{
							PlayAudioClip(thunderClips[0], centerPan);						
						}
						else if (lChance < 55)
						{
							PlayAudioClip(thunderClips[1], centerPan);						
						}
						else
						{
							PlayAudioClip(thunderClips[2], centerPan);						
						}
						lightningaudioPlayed = true;
					}
				}
				
			}

			// The fade-in rate is 3 to 5 alpha per second, so a flash reaches full in 0.2 to 0.33
			// seconds. It holds for 0.1 seconds and fades out twice as fast, then the bolt is
			// hidden and a 1.6 to 3 second delay is drawn.
			if (lightningDir == 1)
			{
				lightningAlpha += (lightningflashVariance * Time.deltaTime);
				if (lightningAlpha > 1.0f)
				{
					lightningAlpha = 1.0f;
					lightningDir = 0;
				}
				lightning[curlightningObject].GetComponent<Renderer>().material.color = new Color(1.0f, 1.0f, 1.0f, lightningAlpha);
			}
			if (lightningDir == 0)
			{
				lightningstayTimer += Time.deltaTime;
				if (lightningstayTimer > 0.1f)
				{
					lightningDir = -1;
				}
			}
			if (lightningDir == -1)
			{
				lightningAlpha -= (lightningflashVariance * Time.deltaTime) * 2.0f;
				lightning[curlightningObject].GetComponent<Renderer>().material.color = new Color(1.0f, 1.0f, 1.0f, lightningAlpha);
				if (lightningAlpha < 0.0f)
				{
					lightningAlpha = 0.0f;
					lightningDir = -999;
					lightningDelay = helpers.RandomBetween(1.6f, 3.0f);
					lightningtimer = 0.0f;
					lightningaudioPlayed = false;
					lightning[curlightningObject].SetActive(false);
				}
			}
		}
		#endregion
		
		#region gui
		ngui_safe.text = safeJumpers.ToString() + " / " + maxSafeJumpers.ToString() + "  Max";
		// N0 with the invariant culture adds thousands separators whatever the device locale, so
		// 12345 shows as "12,345".
		ngui_score.text = score.ToString("N0", System.Globalization.CultureInfo.InvariantCulture);
		#endregion
		#region jumpers counting
		totalJumpersInUse = 0;
		foreach (GameObject g in JumperFabs)
		{
			if (g.GetComponent<JumperScript>().jumperInUse)
			{
				totalJumpersInUse++;
			}
		}
		#endregion
		#region Shark IndicatorCheck
		// Reveals one indicator per usable shark; nothing here hides them, and newgame resets them
		// to one.
		if (maxPlayers >= 1)
		{
			maxShark1.SetActive(true);
		}
		if (maxPlayers >= 2)
		{
			maxShark2.SetActive(true);
		}
		if (maxPlayers == 3)
		{
			maxShark3.SetActive(true);
		}		
		
		// GetSharkDisposedStatus also rewrites the indicator label and sprite whenever it returns
		// true.
		for (int i=0; i<3; i++)
		{
			if (GetSharkDisposedStatus(i))
			{
				sIndicatorPlaying[i] = true;
			}
			else
			{	
				sIndicatorPlaying[i] = false;
			}
		}
		
		// An indicator for a disposed shark fades in at 2 alpha per second up to 0.8, then pulses
		// between 0.8 and 0.95 at a third of an alpha per second. Once the shark recovers it fades
		// out at 2 per second, and its direction is reset to rising.
		for (int i=0; i<3; i++)
		{
			if (sIndicatorPlaying[i])
			{
				if (sharkIndicatorPanels[i].alpha < 0.8f)
				{
					float x = sharkIndicatorPanels[i].alpha;
					x += Time.deltaTime * 2.0f;
					sharkIndicatorPanels[i].alpha = x;
				}
				else
				{
					if (sAlphaDir[i] == 1)
					{
						float x = sharkIndicatorPanels[i].alpha;
						x += Time.deltaTime/3.0f;
						if (x > 0.95f)
						{
							x = 0.95f;
							sAlphaDir[i]*=-1;
						}
						sharkIndicatorPanels[i].alpha = x;
					}
					if (sAlphaDir[i] == -1)
					{
						float x = sharkIndicatorPanels[i].alpha;
						x -= Time.deltaTime/3.0f;
						if (x < 0.8f)
						{
							x = 0.8f;
							sAlphaDir[i]*=-1;
						}
						sharkIndicatorPanels[i].alpha = x;
					}
				}
			}
			else
			{
				if (sharkIndicatorPanels[i].alpha > 0.0f)
				{
					float x = sharkIndicatorPanels[i].alpha;
					x -= Time.deltaTime * 2.0f;
					if (x < 0.0f)
					{
						x = 0.0f;
						sAlphaDir[i] = 1;
					}
					sharkIndicatorPanels[i].alpha = x;
				}
			}
		}
		#endregion
		#region hunger bar
		// Pours pending fill into the bar at no more than 0.0125 per frame. At level 1 each eaten
		// jumper owes one third, which takes about 27 frames to show.
		if (!emptying)
		{
			if (delayAmount > 0.0f)
			{
				curAddValue = 0.0125f;
				if (curAddValue > delayAmount)
				{
					curAddValue = delayAmount;
				}
				delayAmount -= curAddValue;
				hungerBar.fillAmount += curAddValue;
			}
		}
		#endregion
		
	}
	#endregion
	#region FixedUpdate
	/// <summary>
	/// Pushes the clouds left at a constant force except while paused; the teeth label is refreshed
	/// from storage here as well.
	/// </summary>
	void FixedUpdate() 
	{
		if (curGameState != GameState.paused)
		{
			cloud0.gameObject.GetComponent<Rigidbody2D>().AddForce(new Vector2(-0.35f, 0.0f));
			cloud1.gameObject.GetComponent<Rigidbody2D>().AddForce(new Vector2(-0.35f, 0.0f));
		}
		teethLabel.text = CryptoPlayerPrefs.GetInt("teeth").ToString("N0", System.Globalization.CultureInfo.InvariantCulture);
	}
	#endregion
	#region GameOver coroutine
	IEnumerator ShowGameOver()
	{
		// This wait counts scaled time and gives the helicopter run started in Update two seconds
		// before the panel opens.
		yield return new WaitForSeconds(2.0f);
				
		int numFinishes = 0;
		// The finish count is stored between sessions; it decides which runs show a video ad.
		if (CryptoPlayerPrefs.HasKey("numFinishes"))
		{
			numFinishes = CryptoPlayerPrefs.GetInt("numFinishes");
		}
		numFinishes++;
		CryptoPlayerPrefs.SetInt("numFinishes", numFinishes);
				
		goContinueButton.SetActive(false);

		// The cast applies to the random draw before the multiply, and gameLevel/2 is integer
		// division. A draw of 3.7 at level 7 gives 3*5 + 3*5 = 30 teeth, paid only from level 5
		// on.
		int reward = (int)helpers.RandomBetween(1, 5)*5 + ((gameLevel/2)*5);
		
        goScore.text = "Score: " + score.ToString("N0", System.Globalization.CultureInfo.InvariantCulture);
        
		goLevel.text = "Level: " + gameLevel.ToString();		
		
		goRewardObject.SetActive(false);
		if (gameLevel >= 5)
		{						
			goRewardObject.SetActive(true);
			goBonus.text = "+ "+reward.ToString();
			UpdateTally(reward);						
		}
	
		goHigh.gameObject.SetActive(false);

		gameOverPanel.gameObject.SetActive(true);
		gameOverPanel.GetComponent<Tweener>().Play("openPanel");
		
		yield return new WaitForSeconds(0.5f);
		
		// With ads allowed, every sixth finished run, counted across sessions, tries to show a
		// video.
		if (gameSettingsObject.AdsAllowed() && numFinishes % 6 == 0)
		{
			ShowVideoAd();
		}
				
		// The new score is stored locally only if it beats at least one saved entry; with no saved
		// entries nothing is added. The high-score label shows on the first beaten entry.
		LoadLocalScores();
		bool higher = false;
		foreach (ScoreEntry se in localScoreList)
		{
			if (!higher && score > se.score)
			{
				higher = true;
				goHigh.gameObject.SetActive(true);
			}
		}
		
		if (higher)
		{
			ScoreEntry newEntry = new ScoreEntry();
			newEntry.level = gameLevel;
			newEntry.name = PlayerPrefs.GetString("userName");
			newEntry.score = score;
			localScoreList.Add(newEntry);

			string newScoreList = EncodeLocalScoresToString();
			PlayerPrefs.SetString("localScores", newScoreList);
		}
		
		// Posts the final score, name and level, and shows the continue button only after the
		// request ends, whether it succeeded or not.
		string val = string.Empty;
		string dn = "http://scores.example/asns.php";
        WWWForm form = new WWWForm();
        form.AddField("Key", SECRET_KEY);
        form.AddField("type", "All");
        form.AddField("func", "SET");
        form.AddField("sc", score);
        form.AddField("nm", PlayerPrefs.GetString("userName"));
        form.AddField("lv", gameLevel);
        WWW www = new WWW(dn, form);
        yield return www;
        if (www.error == null)
        {
            val = www.text;
        }
        else
        {
            Debug.LogError("Invalid Query - " + www.text);
        }
		goContinueButton.SetActive(true);
	}
	
	/// <summary>
	/// Shows the default placement only when an ad is ready; otherwise nothing happens and no
	/// result comes back.
	/// </summary>
	void ShowVideoAd()
	{
		ShowOptions options = new ShowOptions();
		options.resultCallback = HandleShowResult;
		if (Advertisement.IsReady())
		{
			Advertisement.Show(null, options);
		}
	}

	/// <summary>
	/// The result of the ad is only logged; no reward is given here.
	/// </summary>
	private void HandleShowResult(ShowResult result)
	{
		switch (result)
		{
			case ShowResult.Finished:
				Debug.Log("Video completed. User rewarded XXX credits.");
				break;
			case ShowResult.Skipped:
				Debug.LogWarning("Video was skipped.");
				break;
			case ShowResult.Failed:
				Debug.LogError("Video failed to show.");
				break;
		}
	}
	#endregion
	
	#region "Coins"
	
	/// <summary>
	/// Adds one tooth and starts a reward animation whenever the truncated draw is above zero.
	/// </summary>
	public void AwardTooth()
	{
		int chance = (int)helpers.RandomBetween(0f,100f);
		if (chance > 0)
		{
			UpdateTally(1);
			PlayToothReward();
		}
	}
	
	/// <summary>
	/// Launches the first ready animation of the twenty; if none is ready, no animation plays but
	/// the tooth is still counted.
	/// </summary>
	private void PlayToothReward()
	{
		int selToothAward = -1;
		for (int i=0; i<20; i++)
		{
			if (selToothAward == -1)
			{
				if(toothAwards[i].GetComponent<toothAwardScript>().IsReady())
				{
					selToothAward = i;
				}
			}
		}
		if (selToothAward != -1)
		{
			toothAwards[selToothAward].GetComponent<toothAwardScript>().Launch();
		}
	}
	
	/// <summary>
	/// Reads, adjusts and writes back the teeth total, so a negative value spends teeth; the new
	/// total, not the change, is then sent to the server.
	/// </summary>
	public void UpdateTally(int val)
    {
        int teethCount = CryptoPlayerPrefs.GetInt("teeth");
        teethCount += val;
        CryptoPlayerPrefs.SetInt("teeth", teethCount);        
        StartCoroutine(UpdateDBTally(teethCount));
    }

    /// <summary>
    /// Posts the user ID, the whole teeth total and the seconds since the Unix epoch as an Int32.
    /// CryptoPlayerPrefs is saved after the request, whether it succeeded or failed.
    /// </summary>
    IEnumerator UpdateDBTally(int val)
    {
        string syncError = string.Empty;
        TimeSpan t = (DateTime.UtcNow - new DateTime(1970, 1, 1));
        string uploadURL = "http://scores.example/updTly.php";
        string uid = PlayerPrefs.GetString("userID");

        WWWForm postForm = new WWWForm();
        postForm.AddField("newUserKey", SECRET_KEY);
        postForm.AddField("profileName", uid);
        postForm.AddField("seconds", System.Convert.ToInt32(t.TotalSeconds));
        postForm.AddField("appName", "asns");
        postForm.AddField("tly", val);

        WWW cr_post = new WWW(uploadURL, postForm);
        yield return cr_post;

        if (cr_post.error != null)
        {
            print("Error during sync: " + cr_post.error);
            syncError = cr_post.error;
        }
        else
        {
            if (cr_post.text.StartsWith("success"))
            {
            }
        }
        CryptoPlayerPrefs.Save();
    }
    
	#endregion
	#region play jumpers	
	/// <summary>
	/// Logs maxSafeJumpers every half second for as long as it runs.
	/// </summary>
	IEnumerator ShowMaxSafe()
	{
		while (true)
		{
			print("max safe: " + maxSafeJumpers.ToString());
			yield return new WaitForSeconds(0.5f);
		}		
	}
	#endregion
	#region shark
	void InitJump(Vector2 clickPos)
	{	
		// Only clicks inside the water band start a jump: x between -6.7 and 6.7 and y between
		// -3.75 and -0.875. A click at (2, -1.5) jumps; a click at (2, 0) is ignored.
		if (clickPos.x > -6.7f && clickPos.x < 6.7f && clickPos.y < -0.875f && clickPos.y > -3.75f)
		{
			InitiateJump(clickPos);
		}		
	}	
	
	/// <summary>
	/// An intact cage plays one of three hit clips, with a 0–100 draw split at 33 and 66. A
	/// shattered cage spawns debris at its position and plays one of two break clips, split at 50.
	/// </summary>
	public void PlayCageHit(bool isShattered, Vector3 cagePos)
	{
		if (!isShattered)
		{
			int index = (int)helpers.RandomBetween(0.0f, 100.0f);
			if (index < 33)
			{
				PlayAudioClip(cageHits[0], centerPan);			
			}
			else if (index < 66)
			{
				PlayAudioClip(cageHits[1], centerPan);	
			}
			else
			{
				PlayAudioClip(cageHits[2], centerPan);					
			}
		}
		else
		{			
			GameObject tmpDebris = Instantiate(CageDebrisSystem);
			tmpDebris.transform.position = cagePos;
			int index = (int)helpers.RandomBetween(0.0f, 100.0f);
			if (index < 50)
			{
				PlayAudioClip(cageBreaks[0], centerPan);
			}
			else
			{
				PlayAudioClip(cageBreaks[1], centerPan);
			}
		}
	}
	
	/// <summary>
	/// Each eaten jumper owes 1/(baseJumpers + gameLevel) of the bar, with level 1 fixed at one
	/// third. Since a level needs gameLevel + 2 jumpers, level 2 needs 4 at 1/5 each, so the bar
	/// reaches 0.8 when it levels up.
	/// </summary>
	private void AddToHungerBar()
	{
		float to = baseJumpers + gameLevel;
		if (gameLevel == 1)
		{
			to = 3;
		}
		float x = 1 / to ;
		delayAmount += x;
	}
	
	/// <summary>
	/// Drains the bar in steps of 0.05 roughly every 0.01 seconds. Once it is at or below 0.1 it is
	/// set to zero and emptying is cleared, which lets Update start pouring owed fill again.
	/// </summary>
	public IEnumerator EmptyHungerBar()
	{
		float x = 0.0f;
		while (x < 1.0f)
		{
			hungerBar.fillAmount = 1.0f-x;
			if (hungerBar.fillAmount <= 0.1f)
			{
				emptying = false;
				hungerBar.fillAmount = 0.0f;
				yield return null;
			}
			yield return new WaitForSeconds(0.01f);
			x += 0.05f;
		}
	}
		
	private bool GetSharkDisposedStatus(int x)
	{		
		// A shark counts as disposed while it is indigested, exploded or infatuated, and its label
		// is refreshed as a side effect.
		if (playerSharks[x].GetComponent<PlayerSharkScript>().IsIndigested() || playerSharks[x].GetComponent<PlayerSharkScript>().IsExploded() || playerSharks[x].GetComponent<PlayerSharkScript>().IsInfatuated())
		{
			SetSharkDisposedLabel(x);			
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// When several states hold at once, indigestion wins over exploded, and exploded wins over
	/// infatuated.
	/// </summary>
	private void SetSharkDisposedLabel(int x)
	{
		if (playerSharks[x].GetComponent<PlayerSharkScript>().IsIndigested())
		{
			sharkIndicatorLabels[x].text = "Indigestion";
			sharkIndicatorLabels[x].color = new Color(0.0f, 0.74f, 0.0f);
			sharkIndicatorLabels[x].effectColor = new Color(0.0f, 0.164f, 0.0f);
			sharkIndicatorSprites[x].sprite2D = sharkDisposedSprites[sickShark];
		}
		else if (playerSharks[x].GetComponent<PlayerSharkScript>().IsExploded())
		{
			sharkIndicatorLabels[x].text = "Respawning";
			sharkIndicatorLabels[x].color = new Color(0.815f, 0.0f, 0.0f);
			sharkIndicatorLabels[x].effectColor = new Color(0.2f, 0.0f, 0.0f);
			sharkIndicatorSprites[x].sprite2D = sharkDisposedSprites[ghostShark];
		}
		else if (playerSharks[x].GetComponent<PlayerSharkScript>().IsInfatuated())
		{
			sharkIndicatorLabels[x].text = "Infatuated";
			sharkIndicatorLabels[x].color = new Color(1.0f, 0.576f, 1.0f);
			sharkIndicatorLabels[x].effectColor = new Color(0.329f, 0.0f, 0.329f);
			sharkIndicatorSprites[x].sprite2D = sharkDisposedSprites[loveShark];
		}		
	}
	
	/// <summary>
	/// Shows the first of the ten stop markers not in use; if all are busy, no marker appears.
	/// </summary>
	public void DrawStopX(Vector3 pos)
	{
		int selStopX = -1;
		for (int i=0; i<10; i++)
		{
			if (!StopX[i].GetComponent<stopXScript>().IsInUse() && selStopX == -1)
			{
				selStopX = i;
			}
		}
		if (selStopX != -1)
		{
			StopX[selStopX].GetComponent<stopXScript>().Display(pos);
		}
	}
	
	/// <summary>
	/// Drops the first of the three pooled mines that is not in use.
	/// </summary>
	public void DropPlaneBomb(Vector3 pos)
	{
		int selMine = -1;
		for (int i=0; i<3; i++)
		{
			if (!PlaneMines[i].GetComponent<mineScript>().IsInUse() && selMine == -1)
			{
				selMine = i;
			}
		}
		PlaneMines[selMine].GetComponent<mineScript>().DropMine(pos);

	}
	
	/// <summary>
	/// Drops the first of the ten pooled dynamites that is not in use.
	/// </summary>
	public void DropPlaneDynamite(Vector3 pos)
	{
		int selDyn = -1;
		for (int i=0; i<10; i++)
		{
			if (!PlaneDynamites[i].GetComponent<dynamiteScript>().IsInUse() && selDyn == -1)
			{
				selDyn = i;
			}
		}
		PlaneDynamites[selDyn].GetComponent<dynamiteScript>().Drop(pos);
	}
	
	/// <summary>
	/// Drops the first idle decoy of the five; if all are in use, nothing is dropped.
	/// </summary>
	public void DropPlaneDecoy(Vector3 pos)
	{
		int selDec = -1;
		for (int i=0; i<5; i++)
		{
			if (!PlaneDecoys[i].GetComponent<decoyScript>().IsInUse() && selDec == -1)
			{
				selDec = i;
			}
		}		
		if (selDec != -1)
		{
			PlaneDecoys[selDec].GetComponent<decoyScript>().DropDecoy(pos);
		}
	}
	
	/// <summary>
	/// The stereo pan is the x of the normalised position, so z counts too: (3, 0, 4) pans to 0.6,
	/// while (3, 0, 0) pans fully right at 1.0.
	/// </summary>
	public void PlayKaboom(Vector3 pos)
	{
		if (gameSettingsObject.fxMuted == false)
		{
			explodeAudio.panStereo = pos.normalized.x;
			explodeAudio.Play();
		}
	}
	
	/// <summary>
	/// Picks a boom clip by truncating a 0 to 3 draw and pans it the same way as PlayKaboom. Play
	/// on GenericPanningAudio replaces whatever clip that source had set.
	/// </summary>
	public void PlayExplosion(Vector3 pos)
	{
		if (gameSettingsObject.fxMuted == false)
		{
			GenericPanningAudio.panStereo = pos.normalized.x;
			GenericPanningAudio.clip = booms[(int)helpers.RandomBetween(0.0f, 3.0f)];
			GenericPanningAudio.Play();
		}
	}
	
	public void PlaySquish(Vector3 pos)
	{
		if (gameSettingsObject.fxMuted == false)
		{
			GenericPanningAudio.panStereo = pos.normalized.x;
			GenericPanningAudio.clip = squishes[(int)helpers.RandomBetween(0.0f, 3.0f)];		
			GenericPanningAudio.Play();
		}
	}
	
	/// <summary>
	/// Clears playLevelUp so the next level-up in Update can fire.
	/// </summary>
	public void LevelUpPlayed()
	{
		playLevelUp = false;
	}
	
	public void PlayMunch()
	{
		int cnt = (int)helpers.RandomBetween(0.0f, 4.0f);
		PlayAudioClip(munches[cnt], centerPan);
	}
	
	/// <summary>
	/// Uses the first idle shark among the first maxPlayers and starts it at z 2 with a randomly
	/// pitched jump sound and a splash. When every allowed shark is busy, a stop marker shows at
	/// the click instead.
	/// </summary>
	private void InitiateJump(Vector2 pos)
	{
		int selShark = -1;
		for (int i=0; i<maxPlayers; i++)
		{
			if (selShark == -1 && !playerSharks[i].GetComponent<PlayerSharkScript>().inUse)
			{
				selShark = i;
			}
		}
		
		if (selShark != -1)
		{
			playerSharks[selShark].GetComponent<PlayerSharkScript>().InitShark(new Vector3(pos.x, pos.y ,2.0f));
			
			if (!gameSettingsObject.fxMuted)
			{
				SharkJumpAudioSource.GetComponent<AudioSource>().pitch = helpers.RandomBetween(0.8f, 1.0f);
				SharkJumpAudioSource.GetComponent<AudioSource>().PlayOneShot(sharkJumpSound);
				SharkJumpAudioSource.GetComponent<AudioSource>().pitch = 1.0f;				
				SharkJumpAudioSource.GetComponent<AudioSource>().PlayOneShot(sharkUpSplash);
			}
			GameObject tmpJS = Instantiate(sharkJumpSplash);
			tmpJS.transform.position = pos;
		}
		else
		{
			DrawStopX(new Vector3(pos.x, pos.y ,2.0f));
		}
	}
	
	/// <summary>
	/// Each call uses one of the respawner's uses and says whether a free respawn is granted; it is
	/// always false without the respawner.
	/// </summary>
	public bool InstantRespawn()
	{
		if (pUp2 && respawnerUses > 0)
		{
			respawnerUses--;
			print("Respawns left: " + respawnerUses.ToString());
			return true;
		}
		return false;
	}
	#endregion
	#region environment
	public void PlayLandingSplash()
	{
		if (!gameSettingsObject.fxMuted)
		{
			GetComponent<AudioSource>().PlayOneShot(sharkLandingSplash);
		}
	}
	/// <summary>
	/// The swimmer chance grows with level through integer division: level 1 needs a draw above 98,
	/// and level 10 a draw above 93. Only the first idle jumper of the pool is reset, so when all
	/// 100 are busy no jumper spawns.
	/// </summary>
	private void AddNewJumper()
	{
		bool isSwimming = false;
		int chance = (int)helpers.RandomBetween(0.0f, 100.0f);
		if (chance > 98 - (gameLevel/2))
		{
			isSwimming = true;
		}
		bool foundOne = false;
		foreach (GameObject g in JumperFabs)
		{
			if (g != null && g.GetComponent<JumperScript>().jumperInUse == false && foundOne == false)
			{
				foundOne = true;
				g.GetComponent<JumperScript>().ResetJumper(isSwimming);
			}
		}
	}
	#endregion
	#region island guy and syncing
	/// <summary>
	/// safeJumpers always goes up, so the loss check counts every arrival. Only the first 32
	/// arrivals show a figure, play the saved sound and start fireworks.
	/// </summary>
	public void AddSwimmerToIsland(int hcolor)
	{
		safeJumpers++;
		if (curIslandGuy < 32)
		{
			islandGuys[curIslandGuy].GetComponent<IslandGuyScript>().headColor = hcolor;
			islandGuys[curIslandGuy].GetComponent<IslandGuyScript>().Init();	
			if (!gameSettingsObject.fxMuted)
			{
				GetComponent<AudioSource>().PlayOneShot(jumperSavedSound);		
			}
			curIslandGuy++;
			StartCoroutine(DoFireworks());
		}		
	}
	
	public void RemoveAStar()
	{
		totalStars--;
	}
	#endregion
	#region scoring
	public int GetGameLevel()
	{
		return gameLevel;
	}
	
	/// <summary>
	/// The doubler is applied before adding, and the total never drops below zero. A score of 30
	/// with -50 added, or -25 doubled, ends at 0.
	/// </summary>
	public void AddScore(int sc)
	{
		if (pUp1)
		{
			sc *= 2;
		}
		score += sc;
		if (score < 0)
		{
			score = 0;
		}
	}
	
	/// <summary>
	/// Counts only while jumpers are still needed, so jumpers eaten after the quota is met neither
	/// count nor fill the hunger bar.
	/// </summary>
	public void SubtractJumper()
	{
		if (jumpersNeeded > 0)
		{
			jumpersNeeded--;
			jumpersNeeded = Mathf.Clamp(jumpersNeeded, 0, 100);
			AddToHungerBar();
		}
	}
	
	/// <summary>
	/// Same as AddScore, and the bubble shows the already doubled value.
	/// </summary>
	public void AddScoreBubble(int sc, Vector3 pos)
	{
		if (pUp1)
		{
			sc *= 2;
		}
		GameObject scObj = Instantiate(ScoreBubblePrefab);
		scObj.GetComponent<ScoreBubbleScript>().SetScoreBubble(sc, pos);
		score += sc;
		if (score < 0)
		{
			score = 0;
		}
	}
	
	/// <summary>
	/// Above 85 on a 0 to 100 draw, one of the first three screen splatters is spawned.
	/// </summary>
	public void SplatterBlood()
	{
		int bSplat = (int)helpers.RandomBetween(0.0f, 100.0f);
		if (bSplat > 85)
		{
			int rd = (int)helpers.RandomBetween(0.0f, 3.0f);
			Instantiate(screenBloodSplatters[rd]);
		}
	}
	
	public void SplatterVomit()
	{
		int vSplat = (int)helpers.RandomBetween(0.0f, 100.0f);
		if (vSplat > 85)
		{
			// Vomit splatters follow the three blood ones in screenBloodSplatters, so the index
			// starts at 3.
			int rd = 3 + (int)helpers.RandomBetween(0.0f, 2.0f);
			Instantiate(screenBloodSplatters[rd]);
		}
	}
	#endregion
	#region combo
	public void PlayComboMunch(int numberEaten)
	{
		if (!gameSettingsObject.fxMuted)
		{
			GetComponent<AudioSource>().PlayOneShot(comboSfx);
		}
		// A combo already on screen is not restarted; only the sound plays again.
		if (!comboImage.GetComponent<comboScript>().IsInUse())
		{
			comboImage.GetComponent<comboScript>().Play();
		}
	}
	#endregion
	#region Pause Game
	public bool IsPlaying()
	{
		if (curGameState == GameState.playing)
		{
			return true;
		}
		return false;
	}
	#endregion
	#region FireWorks
	/// <summary>
	/// Launches three random fireworks 0.45 and 0.25 seconds apart, each with a random sound. The
	/// positions always have z 0, so each sound is panned to the centre.
	/// </summary>
	public IEnumerator DoFireworks()
	{
		int fw = (int)helpers.RandomBetween(0.0f, 11.0f);
		GameObject tempFirework = Instantiate(fireWorksPrefabs[fw]);
		tempFirework.transform.position = GetFireWorkPosition();
		if (!gameSettingsObject.fxMuted)
		{
			GenericPanningAudio.clip = fireWorkSounds[(int)helpers.RandomBetween(0.0f, 2.9f)];
			GenericPanningAudio.panStereo = tempFirework.transform.position.z;
			GenericPanningAudio.Play();
		}
		yield return new WaitForSeconds(0.45f);
		fw = (int)helpers.RandomBetween(0.0f, 11.0f);
		GameObject tempFirework1 = Instantiate(fireWorksPrefabs[fw]);
		tempFirework1.transform.position = GetFireWorkPosition();
		if (!gameSettingsObject.fxMuted)
		{
			GenericPanningAudio.clip = fireWorkSounds[(int)helpers.RandomBetween(0.0f, 2.9f)];
			GenericPanningAudio.panStereo = tempFirework1.transform.position.z;
			GenericPanningAudio.Play();
		}
		yield return new WaitForSeconds(0.25f);
		fw = (int)helpers.RandomBetween(0.0f, 11.0f);
		GameObject tempFirework2 = Instantiate(fireWorksPrefabs[fw]);
		tempFirework2.transform.position = GetFireWorkPosition();
		if (!gameSettingsObject.fxMuted)
		{
			GenericPanningAudio.clip = fireWorkSounds[(int)helpers.RandomBetween(0.0f, 2.9f)];
			GenericPanningAudio.panStereo = tempFirework2.transform.position.z;
			GenericPanningAudio.Play();
		}
		yield return null;
	}
	
	/// <summary>
	/// Fireworks burst within x ±2.4 and between y 2.4 and 3.2.
	/// </summary>
	private Vector3 GetFireWorkPosition()
	{
		float x = helpers.RandomBetween(-2.4f, 2.4f);
		float y = helpers.RandomBetween(3.2f - 0.8f, 3.2f);
		return new Vector3(x, y, 0.0f);
	}
	#endregion
	#region Audio management
	/// <summary>
	/// Moves the generic source to pos and plays the clip once at full volume. Both overloads
	/// respect the sound-effect mute, which is why the Play helpers need no check of their own.
	/// </summary>
	private void PlayAudioClip(AudioClip clip, Vector3 pos)
	{
		if (gameSettingsObject.fxMuted == false)
		{
			GenericPanningAudio.transform.position = pos;
			GenericPanningAudio.PlayOneShot(clip, 1.0f);
			GenericPanningAudio.volume = 1.0f;
		}
	}
	
	/// <summary>
	/// Plays at the given volume from the centre position; PlayGrunt uses 0.5.
	/// </summary>
	private void PlayAudioClip(AudioClip clip, float vol)
	{
		if (gameSettingsObject.fxMuted == false)
		{
			GenericPanningAudio.transform.position = centerPan;
			GenericPanningAudio.PlayOneShot(clip, vol);
		}
	}
	
	public void PlaySpearSplash()
	{
		PlayAudioClip(sharkUpSplash, centerPan);
	}
	
	public void PlaySpearWhoosh()
	{
		PlayAudioClip(spearWhoosh, centerPan);
	}
	
	public void PlaySpearHit()
	{
		PlayAudioClip(spearHit, centerPan);
	}
	
	/// <summary>
	/// Draws from 0 to 100 and plays grunt1 below 33, grunt2 below 66, and grunt3 otherwise, all at
	/// half volume.
	/// </summary>
	public void PlayGrunt()
	{
		float x = helpers.RandomBetween(0.0f, 100.0f);
		if (x < 33.0f)
		{
			PlayAudioClip(grunt1, 0.5f);
		}
		else if (x < 66.0f)
		{
			PlayAudioClip(grunt2, 0.5f);
		}
		else
		{
			PlayAudioClip(grunt3, 0.5f);
		}
	}
	
	public void PlayUFOLaser(float pan)
	{
		Vector3 tmpPan = centerPan;
		tmpPan.x = pan;
		PlayAudioClip(ufoLaser, tmpPan);
	}
	
	#endregion
	#region Generic Get
	/// <summary>
	/// Reports only the sound-effect mute; the music mute is not checked.
	/// </summary>
	public bool IsMuted()
	{
		if(gameSettingsObject.fxMuted)
		{
			return true;
		}
		return false;
	}
	#region Local Score Loading/Saving
	/// <summary>
	/// The saved string holds entries separated by "[&gt;&gt;]", each with five fields separated by
	/// "[-]": name, score, mode, time and level. For example, "Ann[-]1200[-][-]0[-]5[&gt;&gt;]"
	/// loads as Ann, 1200, an empty mode, time 0 and level 5. Newlines, tabs and carriage returns
	/// are removed first, and an entry with fewer than five fields, or with a number that does not
	/// parse, throws.
	/// </summary>
	private void LoadLocalScores()
	{
		string highs = string.Empty;
		highs = PlayerPrefs.GetString("localScores");
		string cleanHighs = highs.Replace("\n", string.Empty).Replace("\t", string.Empty).Replace("\r", string.Empty);		
		localScoreList.Clear();
		string[] splits = cleanHighs.Split(new string[] { "[>>]" }, StringSplitOptions.RemoveEmptyEntries);		
		foreach (string s in splits)
		{
			string[] extraSplits = s.Split(new string[] { "[-]" }, StringSplitOptions.None);
			ScoreEntry entry = new ScoreEntry();
			entry.name = extraSplits[0];
			entry.score = Convert.ToInt32(extraSplits[1]);
			entry.mode = extraSplits[2];
			entry.time = Convert.ToInt32(extraSplits[3]);
			entry.level = Convert.ToInt32(extraSplits[4]);
			localScoreList.Add( entry );
		}
		localScoreList = helpers.SortHighToLow(localScoreList);
	}

	/// <summary>
	/// Writes the list back in the format LoadLocalScores reads. Only the first 99 entries after
	/// sorting are kept, and fields never set, such as mode on a new entry, are written as empty.
	/// </summary>
	private string EncodeLocalScoresToString()
	{
		string ret = string.Empty;
		localScoreList = helpers.SortHighToLow(localScoreList);
		int cnt = 0;
		foreach (ScoreEntry se in localScoreList)
		{
			if (cnt < 99)
			{
				ret += se.name;
				ret += "[-]";
				ret += se.score.ToString();
				ret += "[-]";
				ret += se.mode;
				ret += "[-]";
				ret += se.time;
				ret += "[-]";
				ret += se.level;
				ret += "[>>]";
				cnt++;
			}
		}
		return ret;
	}
	#endregion
	#endregion
}
