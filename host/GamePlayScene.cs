// gamePlay_scene and restart_scene as their scene files would hold them: gamePlayScript with the prefabs,
// panels and objects it is given (jumpers, sharks, mines, dynamite, decoys, planes, UFO, helicopter...),
// the achievement system and the award panel's test button (awardAchieveScript). Physics values (drag,
// gravity scale, radii) are plain ones that make falling, swimming and the shark's leap playable.
using System.Collections.Generic;
using UnityEngine;
using static Sharks.Build;

namespace Sharks
{
	/// <summary>
	/// Builds the gameplay scenes in code and wires every object into the fields of the scripts
	/// that use it.
	/// </summary>
	static class GamePlayScene
	{
		/// <summary>
		/// The restart scene holds a single object carrying restartScript.
		/// </summary>
		public static void BuildRestart() => Obj("restartScript", null, typeof(restartScript));

		/// <summary>
		/// Fields are set explicitly first and Fill(game, ...) runs near the end, so only the
		/// public fields still null get generated objects, sprites or clips.
		/// </summary>
		public static void Build()
		{
			var cam = Make<Camera>("mainCam");
			Obj("SOLLAVOAchieveMentSystem", null, typeof(SOLLAVOAchieveMentSystem));
			// The script's object carries three AudioSources before gamePlayScript is added.
			var game = Obj("gamePlayScript", null, typeof(AudioSource), typeof(AudioSource), typeof(AudioSource)).AddComponent<gamePlayScript>();
			var gs = Obj("world").transform; // not the script's own object, which PlayAudioClip moves to pan its sound
			game.mainCam = cam;
			game.miscParentObject = Obj("miscParentObject");
			var ui = Obj("uiRoot", null, typeof(UIPanel)).transform;

			// panels and HUD
			game.powerUpPanel = Obj("powerUpPanel", ui, typeof(UIPanel));
			var pp = game.powerUpPanel.transform;
			game.powerUpGrid = Make<UIGrid>("powerUpGrid", pp);
			// Buttons 1 to 4 each get a label and a check sprite under the button.
			for (int i = 1; i <= 4; i++)
			{
				var b = Button("powerUp" + i, pp);
				// Fields are looked up by built name, so renaming a field in gamePlayScript makes
				// GetField return null and SetValue throw at run time, not at compile time.
				typeof(gamePlayScript).GetField("powerUp" + i).SetValue(game, b);
				typeof(gamePlayScript).GetField("powerUp" + i + "Label").SetValue(game, Make<UILabel>("powerUp" + i + "Label", b.transform));
				typeof(gamePlayScript).GetField("powerUp" + i + "Check").SetValue(game, Make<UI2DSprite>("powerUp" + i + "Check", b.transform));
			}
			game.powerUpStart = Button("powerUpStart", pp);

			game.pausePanel = Obj("pausePanel", ui, typeof(UIPanel));
			var pa = game.pausePanel.transform;
			// Each button is stored in the gamePlayScript field of the same name.
			foreach (var name in new[] { "pause_continue", "pause_quit", "pause_restart", "pause_muteSfx", "pause_muteMusic" })
				typeof(gamePlayScript).GetField(name).SetValue(game, Button(name, pa));
			// These lines rely on the loop above having already set pause_muteSfx and
			// pause_muteMusic.
			game.sfxCheck = Make<UI2DSprite>("sfxCheck", game.pause_muteSfx.transform);
			game.musicCheck = Make<UI2DSprite>("musicCheck", game.pause_muteMusic.transform);

			game.gameOverPanel = Make<UIPanel>("gameOverPanel", ui);
			var go = game.gameOverPanel.transform;
			// The "openPanel" tween scales the panel to one and fades it to full alpha, both over
			// 0.25 s.
			Tweens(game.gameOverPanel.gameObject, ("openPanel", g => { TweenScale.Begin(g, 0.25f, Vector3.one); TweenAlpha.Begin(g, 0.25f, 1f); }));
			foreach (var name in new[] { "goScore", "goLevel", "goHigh", "goBonus" })
				typeof(gamePlayScript).GetField(name).SetValue(game, Make<UILabel>(name, go));
			game.goRewardObject = Obj("goRewardObject", go);
			game.goContinueButton = Button("goContinueButton", go);

			foreach (var name in new[] { "pauseButton", "muteFxButton", "muteMusicButton", "chemButton", "nukeButton", "piranhaButton" })
				typeof(gamePlayScript).GetField(name).SetValue(game, Button(name, ui));
			game.achievementAwardPanel = Make<UIWidget>("achievementAwardPanel", ui);
			game.amountLabel = Make<UILabel>("amountLabel", game.achievementAwardPanel.transform);
			game.textLabel = Make<UILabel>("textLabel", game.achievementAwardPanel.transform);
			game.hungerBar = Make<UISprite>("hungerBar", ui);
			// A fill amount of 0 starts the hunger bar empty.
			game.hungerBar.fillAmount = 0f;
			game.sharkIndicatorPanels = Makes<UIPanel>("sharkIndicatorPanels", 3, ui);
			game.sharkIndicatorLabels = new UILabel[3];
			game.sharkIndicatorSprites = new UI2DSprite[3];
			// Label i and sprite i sit under panel i, so the three arrays share indices.
			for (int i = 0; i < 3; i++)
			{
				game.sharkIndicatorLabels[i] = Make<UILabel>("sharkIndicatorLabels[" + i + "]", game.sharkIndicatorPanels[i].transform);
				game.sharkIndicatorSprites[i] = Make<UI2DSprite>("sharkIndicatorSprites[" + i + "]", game.sharkIndicatorPanels[i].transform);
			}
			game.sharkDisposedSprites = Sprites("sharkDisposedSprites", 4);
			game.levelLabel = Obj("levelLabel", gs, typeof(EasyFontTextMesh));
			game.levelUpImage = Obj("levelUpImage", gs, typeof(SpriteRenderer), typeof(levelUpScript));
			game.comboImage = Obj("comboImage", gs, typeof(SpriteRenderer), typeof(comboScript));
			// Both images start hidden until the script shows them.
			game.comboImage.SetActive(false);
			game.levelUpImage.SetActive(false);

			// the world
			game.airlinerObject = Airliner(gs);
			game.coptor = Obj("coptor", gs, typeof(AudioSource));
			var coptor = game.coptor.AddComponent<coptorScript>();
			// The helicopter's asrc is the AudioSource on its own object.
			coptor.asrc = game.coptor.GetComponent<AudioSource>();
			coptor.transform.position = new Vector3(15f, 0.48f, -5f);
			// Fill gives coptorScript's remaining public fields new objects under the helicopter
			// itself.
			Fill(coptor, coptor.transform);
			game.cloud0 = Cloud("cloud0", gs, -3f, 2.8f);
			game.cloud1 = Cloud("cloud1", gs, 6f, 3.1f);
			game.lightning = Objs("lightning", 3, gs, typeof(SpriteRenderer));
			game.bgMusic = Obj("bgMusic", gs, typeof(AudioSource));
			game.SharkJumpAudioSource = Obj("SharkJumpAudioSource", gs, typeof(AudioSource));
			// The 32 figures are laid out in 8 columns and 4 rows.
			game.islandGuys = new GameObject[32];
			var island = Obj("island").transform;
			for (int i = 0; i < 32; i++)
			{
				var guy = Obj("islandGuys[" + i + "]", island, typeof(SpriteRenderer)).AddComponent<IslandGuyScript>();
				// The column is i % 8 and the row is i / 8; for example, i = 10 is column 2 and
				// row 1, placed at x = -0.8 + 0.4 = -0.4 and y = -0.9 + 0.1 = -0.8.
				guy.transform.position = new Vector3(-0.8f + (i % 8) * 0.2f, -0.9f + (i / 8) * 0.1f, 3f);
				// Each figure gets its own array of 17 head sprites, which IslandGuyScript.Init
				// indexes by headColor.
				guy.swimmerHeads = Sprites("swimmerHeads", 17);
				guy.headSR = Make<SpriteRenderer>("head", guy.transform);
				game.islandGuys[i] = guy.gameObject;
			}
			game.BiPlane = Plane(gs);
			game.UFO = Ufo(gs);
			game.BiPlane.SetActive(false); // gamePlayScript turns them on from levels 3 and 5
			game.UFO.SetActive(false);

			// prefabs
			game.starPreFab = Prefab("starPreFab", typeof(SpriteRenderer), typeof(StarScript));
			game.ripplePreFab = Prefab("ripplePreFab", typeof(SpriteRenderer), typeof(RippleScript));
			game.ToothAwardFab = Prefab("ToothAwardFab", typeof(SpriteRenderer), typeof(toothAwardScript));
			game.StopXPreFab = Prefab("StopXPreFab", typeof(SpriteRenderer), typeof(stopXScript));
			game.ScoreBubblePrefab = Prefab("ScoreBubblePrefab", typeof(EasyFontTextMesh), typeof(ScoreBubbleScript));
			// Gravity scale 0 and drag 8 make the score bubble slow down fast without falling.
			Body(game.ScoreBubblePrefab, 0f, 8f);
			game.jumperPreFab = Jumper();
			game.playerSharkPrefab = Shark();
			game.minePrefab = Mine();
			game.dynPreFab = Dynamite();
			game.decoyPreFab = Decoy();
			var piranha = Prefab("piranhaFab", typeof(SpriteRenderer)).AddComponent<piranhaScript>();
			// The splash prefab is stored on the piranha script rather than on gamePlayScript.
			piranha.splash = Prefab("splash", typeof(ParticleSystem));
			game.piranhaFab = piranha.gameObject;
			foreach (var name in new[] { "sharkJumpSplash", "CageDebrisSystem", "nukePrefab", "bloodSplatterFab", "bloodSplatterAddFab" })
				typeof(gamePlayScript).GetField(name).SetValue(game, Prefab(name, typeof(ParticleSystem)));
			// There are 11 firework prefabs and 5 screen splatters, each a separate prefab.
			game.fireWorksPrefabs = new GameObject[11];
			for (int i = 0; i < 11; i++) game.fireWorksPrefabs[i] = Prefab("fireWorksPrefabs[" + i + "]", typeof(ParticleSystem));
			game.screenBloodSplatters = new GameObject[5];
			for (int i = 0; i < 5; i++) game.screenBloodSplatters[i] = Prefab("screenBloodSplatters[" + i + "]", typeof(SpriteRenderer));

			// arrays the script fills
			game.PlaneMines = new GameObject[3];
			game.PlaneDynamites = new GameObject[10];
			game.PlaneDecoys = new GameObject[5];
			game.StopX = new GameObject[10];
			game.StarFabs = new GameObject[80];
			game.JumperFabs = new GameObject[100];
			// SwimmerFabs has length 0.
			game.SwimmerFabs = new GameObject[0];
			game.playerSharks = new GameObject[3];
			game.Ripples = new GameObject[50];

			game.rainSystem = Make<ParticleSystem>("rainSystem", gs);
			game.hazeSystem = Make<ParticleSystem>("hazeSystem", gs);
			game.batCloud = Obj("batCloud", gs, typeof(SpriteRenderer));
			game.batCloud.transform.position = new Vector3(0f, 2.5f, 3f);
			// Only the arrays named here get these lengths; every other array Fill makes has 3
			// elements.
			Fill(game, gs, new Dictionary<string, int> { ["guiJumpers"] = 5, ["munches"] = 4, ["starSprites"] = 5, ["cageBreaks"] = 2 });

			// The award test button has its own panel and labels, separate from gamePlayScript's
			// achievementAwardPanel.
			var award = Obj("awardAchieveScript", ui).AddComponent<awardAchieveScript>();
			award.awardButton = Button("awardButton", ui);
			award.achievementAwardPanel = Make<UIWidget>("testAwardPanel", ui);
			award.amountLabel = Make<UILabel>("testAmountLabel", award.achievementAwardPanel.transform);
			award.textLabel = Make<UILabel>("testTextLabel", award.achievementAwardPanel.transform);
		}

		static GameObject Airliner(Transform parent)
		{
			var air = Obj("airlinerObject", parent, typeof(AudioSource)).AddComponent<airlinerScript>();
			// The airliner starts at y = 56.
			air.transform.position = new Vector3(0f, 56f, 0f);
			air.planeAudio = air.GetComponent<AudioSource>();
			air.al_plane = Obj("al_plane", air.transform, typeof(SpriteRenderer));
			foreach (var name in new[] { "al_boom", "al_smoke1", "al_smoke2" })
				typeof(airlinerScript).GetField(name).SetValue(air, Obj(name, air.al_plane.transform, typeof(ParticleSystem)));
			// beside the plane but not under it: step 3 tweens their local position to their world position 3 lower
			air.jumpers = Objs("jumpers", 6, parent, typeof(SpriteRenderer));
			// The jumpers are spread at x = -1.5 + 0.6·i, so i = 0 gives -1.5 and i = 5 gives 1.5,
			// all at y = 60.
			for (int i = 0; i < 6; i++) air.jumpers[i].transform.position = new Vector3(-1.5f + i * 0.6f, 60f, 0f);
			return air.gameObject;
		}

		static GameObject Plane(Transform parent)
		{
			// The biplane's sr is the SpriteRenderer on its own object.
			var plane = Obj("BiPlane", parent, typeof(AudioSource), typeof(SpriteRenderer)).AddComponent<PlaneScript>();
			plane.sr = plane.GetComponent<SpriteRenderer>();
			plane.planeSprites = Sprites("planeSprites", 5);
			// Gravity scale 0 and drag 1 let the plane move without falling.
			Body(plane.gameObject, 0f, 1f);
			return plane.gameObject;
		}

		static GameObject Ufo(Transform parent)
		{
			var ufo = Obj("UFO", parent, typeof(AudioSource), typeof(SpriteRenderer)).AddComponent<ufoScript>();
			ufo.sr = ufo.GetComponent<SpriteRenderer>();
			ufo.ufoSprites = Sprites("ufoSprites", 6);
			// The UFO has no gravity and a drag of 0.5.
			Body(ufo.gameObject, 0f, 0.5f);
			ufo.laserPrefab = Prefab("laserPrefab", typeof(SpriteRenderer));
			// The laser is a 0.15 trigger tagged "ufoLaser" on the Ignore Raycast layer.
			Circle(ufo.laserPrefab, 0.15f, true, "ufoLaser");
			ufo.laserPrefab.AddComponent<ufoLaserScript>();
			return ufo.gameObject;
		}

		static GameObject Jumper()
		{
			var j = Prefab("jumperPreFab").AddComponent<JumperScript>();
			var g = j.gameObject;
			// Gravity scale 1 with drag 5 gives a slow parachute fall, and the solid collider is
			// tagged "Jumper" but ignored by raycasts.
			Body(g, 1f, 5f);
			Circle(g, 0.35f, false, "Jumper");
			j.jChute = Obj("jChute", g.transform, typeof(SpriteRenderer));
			j.jBody = Obj("jBody", g.transform, typeof(SpriteRenderer));
			j.sharkCage = Obj("sharkCage", g.transform);
			// The cage has its own body with no gravity or drag, and it is a raycastable trigger
			// tagged "cage" so it can be hit.
			Body(j.sharkCage, 0f, 0f);
			Circle(j.sharkCage, 0.4f, true, "cage", raycastable: true);
			foreach (var name in new[] { "sparkObjects", "starObjects", "crossObjects", "veggieObjects" })
				typeof(JumperScript).GetField(name).SetValue(j, Obj(name, g.transform, typeof(ParticleSystem)));
			j.jumperChutes = Sprites("jumperChutes", 3);
			j.jumperBodies = Sprites("jumperBodies", 17);
			j.swimmerHeads = Sprites("swimmerHeads", 17);
			j.shadowPreFab = Prefab("shadowPreFab", typeof(SpriteRenderer));
			// The swimmer prefab gets body and head children, six body sprites and a body that
			// does not fall.
			var swimmer = Prefab("swimmerPreFab").AddComponent<SwimmerScript>();
			Obj("swimmerBody", swimmer.transform, typeof(SpriteRenderer));
			Obj("swimmerHead", swimmer.transform, typeof(SpriteRenderer));
			swimmer.swimmerBodies = Sprites("swimmerBodies", 6);
			Body(swimmer.gameObject, 0f, 1f);
			j.swimmerPreFab = swimmer.gameObject;
			var spear = Prefab("spearFab", typeof(SpriteRenderer), typeof(spearScript));
			// The spear uses a gravity scale of 0.6 and no drag, so it arcs down, and it is a
			// trigger tagged "spear".
			Body(spear, 0.6f, 0f);
			Circle(spear, 0.15f, true, "spear");
			j.spearFab = spear;
			foreach (var name in new[] { "jumperExplodePreFab", "vegExplodePreFab", "jumperSplashPreFab", "bloodSplatter", "veggieVomit", "heavyBlood1", "heavyBlood2", "heavyBlood3", "vomit1", "vomit2" })
				typeof(JumperScript).GetField(name).SetValue(j, Prefab(name, typeof(ParticleSystem)));
			return g;
		}

		static GameObject Shark()
		{
			var s = Prefab("playerSharkPrefab", typeof(SpriteRenderer)).AddComponent<PlayerSharkScript>();
			var g = s.gameObject;
			// A kinematic body is not moved by physics.
			Body(g, 0f, 0f).isKinematic = true;
			// The shark's 0.45 collider is solid, has no tag and sits on the Ignore Raycast layer.
			Circle(g, 0.45f, false);
			s.indigestionEffect = Obj("indigestionEffect", g.transform, typeof(ParticleSystem));
			s.sharkInfatuatedObject = Obj("sharkInfatuatedObject", g.transform, typeof(SpriteRenderer));
			s.sharkEmotes = Obj("sharkEmotes", g.transform, typeof(ParticleSystem));
			s.sharkExplosionSystem = Prefab("sharkExplosionSystem", typeof(ParticleSystem));
			s.sharkSplash = Prefab("sharkSplash", typeof(ParticleSystem));
			s.sharkSprites = Sprites("sharkSprites", 24);
			s.snubShark = Sprites("snubShark", 6);
			return g;
		}

		static GameObject Mine()
		{
			var m = Prefab("minePrefab", typeof(SpriteRenderer), typeof(AudioSource), typeof(AudioSource), typeof(AudioSource)).AddComponent<mineScript>();
			var g = m.gameObject;
			Body(g, 0f, 2f); // mineScript sets the gravity when a mine drops and turns the field on when it floats
			// The raycastable 0.6 trigger starts disabled.
			Circle(g, 0.6f, true, "mineArcField", raycastable: true).enabled = false;
			foreach (var name in new[] { "electricalSystem", "explodeSystem", "splashSystem", "splashSystem2" })
				typeof(mineScript).GetField(name).SetValue(m, Obj(name, g.transform, typeof(ParticleSystem)));
			m.sparks = Objs("sparks", 5, g.transform, typeof(ParticleSystem));
			// sparkSounds and fallingSounds get 2 clips each; other arrays get 3.
			Fill(m, g.transform, new Dictionary<string, int> { ["sparkSounds"] = 2, ["fallingSounds"] = 2 });
			return g;
		}

		static GameObject Dynamite()
		{
			var d = Prefab("dynPreFab", typeof(SpriteRenderer), typeof(AudioSource), typeof(AudioSource)).AddComponent<dynamiteScript>();
			var g = d.gameObject;
			// Gravity scale 1 with drag 1.5 makes the dynamite fall faster than a jumper, and its
			// 0.25 trigger is tagged "dynamiteCollider".
			Body(g, 1f, 1.5f);
			Circle(g, 0.25f, true, "dynamiteCollider");
			d.explodeSystem = Obj("explodeSystem", g.transform, typeof(ParticleSystem));
			d.sparkSystem = Obj("sparkSystem", g.transform, typeof(ParticleSystem));
			Fill(d, g.transform, new Dictionary<string, int> { ["fallingSounds"] = 2 });
			return g;
		}

		static GameObject Decoy()
		{
			var d = Prefab("decoyPreFab", typeof(SpriteRenderer), typeof(AudioSource)).AddComponent<decoyScript>();
			var g = d.gameObject;
			Body(g, 1f, 1f);
			Circle(g, 0.4f, true, "decoyCollider");
			// The child's larger 0.6 trigger is raycastable, unlike the decoy's own 0.4 trigger,
			// and is tagged "decoyPopCollider".
			d.secondaryCollider = Obj("secondaryCollider", g.transform);
			Circle(d.secondaryCollider, 0.6f, true, "decoyPopCollider", raycastable: true);
			d.splashSystem = Obj("splashSystem", g.transform, typeof(ParticleSystem));
			d.heartSystem = Obj("heartSystem", g.transform, typeof(ParticleSystem));
			d.popSystem1 = Prefab("popSystem1", typeof(ParticleSystem));
			d.popSystem2 = Prefab("popSystem2", typeof(ParticleSystem));
			// Without a lengths table, every array Fill makes for the decoy has 3 elements.
			Fill(d, g.transform);
			return g;
		}
	}
}
