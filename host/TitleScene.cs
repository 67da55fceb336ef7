// title_scene as its scene file would hold it: TitleScript and the objects, panels and buttons it is given,
// the "_GameSettings" object, the bonus-time manager, the achievement system, GlobalAdMgr and IAP.
using System.Collections.Generic;
using ExaGames.Common;
using UnityEngine;
using static Sharks.Build;

namespace Sharks
{
	/// <summary>
	/// Builds title_scene's objects in code. Game.Start registers Build under the name title_scene,
	/// so loading that scene runs it.
	/// </summary>
	static class TitleScene
	{
		// the store's items: id, price, currency (2 = teeth), tab, title
		static readonly (int id, float price, int currency, int tab, string title)[] items =
		{
			(0, 0.99f, 1, 0, "20 Teeth"), (1, 2.99f, 1, 0, "70 Teeth"), (2, 4.99f, 1, 0, "125 Teeth"), (3, 9.99f, 1, 0, "270 Teeth"),
			(4, 19.99f, 1, 0, "700 Teeth"), (5, 39.99f, 1, 0, "1,500 Teeth"), (6, 79.99f, 1, 0, "3,500 Teeth"),
			(7, 2.99f, 1, 2, "Remove Ads"), (8, 3500, 2, 2, "Remove Ads - 3,500 Teeth"),
			(101, 75, 2, 1, "The Score Doubler"), (102, 300, 2, 1, "Instant Respawner"), (103, 150, 2, 1, "Electrical Nullifier"),
			(104, 200, 2, 1, "Needle Nose"), (105, 250, 2, 1, "Piranha Swarm"), (106, 350, 2, 1, "Chemical Spill"),
			(107, 400, 2, 1, "Island Annihilator"),
		};

		/// <summary>
		/// Creates the objects in an order that matters. Each parent is made before the children
		/// that take its transform, and every TitleScript field is assigned before Fill runs at the
		/// end.
		/// </summary>
		public static void Build()
		{
			Make<Camera>("Main Camera");
			var settings = Obj("_GameSettings", null, typeof(GameSettings));
			var bonus = Make<BonusTimeManager>("bonusTimerObject");
			// Make returns the BonusTimeManager component, so the tag is set through that
			// component's gameObject.
			bonus.gameObject.tag = "bonusTimerObject";
			Obj("SOLLAVOAchieveMentSystem", null, typeof(SOLLAVOAchieveMentSystem));
			var adMgr = Make<GlobalAdMgr>("GlobalAdMgr");
			adMgr.titleAd = Obj("titleAd");

			// TitleScript's object carries two AudioSources. This relies on GetComponents listing
			// them in the order they were added, so the first becomes bgMusic and the second
			// fxSource.
			var title = Obj("TitleScript", null, typeof(AudioSource), typeof(AudioSource)).AddComponent<TitleScript>();
			var ts = title.transform;
			var sources = title.GetComponents<AudioSource>();
			title.bgMusic = sources[0];
			title.fxSource = sources[1];
			title.GameSettingsGO = settings;
			title.iapScript = Make<IAP>("iapScript");
			title.iapScript.titleScript = title;
			// IAP gets a reference back to TitleScript and to the same GlobalAdMgr instance made
			// above.
			title.iapScript.globalAdManager = adMgr;

			// backdrop
			title.miscParentObject = Obj("miscParentObject");
			title.starPreFab = Prefab("starPreFab", typeof(SpriteRenderer), typeof(StarScript));
			title.ripplePreFab = Prefab("ripplePreFab", typeof(SpriteRenderer), typeof(RippleScript));
			// Both arrays start with 50 null slots, and nothing in Build fills them.
			title.StarFabs = new GameObject[50];
			title.Ripples = new GameObject[50];
			title.cloud0 = Cloud("cloud0", ts, -3f, 2.8f);
			title.cloud1 = Cloud("cloud1", ts, 6f, 3.1f);
			title.lightning = Objs("lightning", 3, ts, typeof(SpriteRenderer));

			// the UI
			var ui = Obj("uiRoot", null, typeof(UIPanel));
			title.uiRoot = ui;
			var u = ui.transform;
			title.mainMenuPanel = Obj("mainMenuPanel", u);
			var menu = title.mainMenuPanel.transform;
			title.buttonPanel = Obj("buttonPanel", menu, typeof(UIPanel));
			var bp = title.buttonPanel.transform;
			title.launchButtonPanel = Obj("launchButtonPanel", bp);
			title.playButton = Button("playButton", title.launchButtonPanel.transform);
			// Reflection assigns each button to the public TitleScript field with the same name.
			// GetField finds public fields only and returns null for an unknown name, so a
			// misspelt or renamed entry throws NullReferenceException when the scene is built. The
			// credit lines, score buttons, options buttons and store tabs below use the same
			// pattern.
			foreach (var name in new[] { "optionsButton", "scoresButton", "helpButton", "creditsButton", "rateButton", "gamesButton", "codeButton", "achieveButton", "notYouButton", "TestButton" })
				typeof(TitleScript).GetField(name).SetValue(title, Button(name, bp));
			title.storeButton = Button("storeButton", bp);
			title.cartButtonImage = Make<UI2DSprite>("cartButtonImage", title.storeButton.transform);
			title.bonusVideoButton = Obj("bonusVideoButton", bp, typeof(UIButton), typeof(UI2DSprite));
			title.bonusTimeLabel = Obj("bonusTimeLabel", bp, typeof(UILabel));
			title.userLabel = Make<UILabel>("userLabel", bp);
			title.teethLabel = Make<UILabel>("teethLabel", bp);
			title.loadingLabel = Obj("loadingLabel", menu, typeof(UILabel));
			title.inetMsg = Obj("inetMsg", menu, typeof(UILabel));
			title.inetMsg.GetComponent<UILabel>().text = "No Internet Connection";

			title.creditsPanel = Obj("creditsPanel", u, typeof(UIPanel));
			title.creditsBack = Button("creditsBack", title.creditsPanel.transform);

			title.credhelpPanel = Make<UIPanel>("credhelpPanel", u);
			var ch = title.credhelpPanel.transform;
			title.creditsTabButton = Obj("creditsTabButton", ch, typeof(UI2DSprite));
			title.helpTabButton = Obj("helpTabButton", ch, typeof(UI2DSprite));
			title.credhelpBackButton = Button("credhelpBackButton", ch);
			title.textCreditPanel = Make<UIPanel>("textCreditPanel", ch);
			foreach (var name in new[] { "creditsLine1", "creditsLine2", "creditsLine3" })
				typeof(TitleScript).GetField(name).SetValue(title, Make<UILabel>(name, title.textCreditPanel.transform));
			title.newHelpPanel = Make<UIPanel>("newHelpPanel", ch);
			title.instructionPanels = Objs("instructionPanels", 4, title.newHelpPanel.transform, typeof(UILabel));
			// Objs was asked for four panels, matching this loop bound. The pages read "Tutorial
			// page 1" to "Tutorial page 4".
			for (int i = 0; i < 4; i++) title.instructionPanels[i].GetComponent<UILabel>().text = "Tutorial page " + (i + 1);
			title.tutNextButton = Button("tutNextButton", title.newHelpPanel.transform);
			title.tutPrevButton = Button("tutPrevButton", title.newHelpPanel.transform);

			title.scorePanel = Make<UIPanel>("scorePanel", u);
			var sp = title.scorePanel.transform;
			foreach (var name in new[] { "scoresBack", "scoreNext", "scorePrev", "scoreSwap", "scoreRefresh" })
				typeof(TitleScript).GetField(name).SetValue(title, Button(name, sp));
			// swapLabel is parented to scoreSwap, so it depends on the reflection loop above
			// having already assigned that field.
			title.swapLabel = Make<UILabel>("swapLabel", title.scoreSwap.transform);
			// The local and global tables each get ten rows from ScoreRows.
			title.localscoreContainers = ScoreRows("localscoreContainers", sp);
			title.globalscoreContainers = ScoreRows("globalscoreContainers", sp);

			title.optionsPanel = Make<UIPanel>("optionsPanel", u);
			var op = title.optionsPanel.transform;
			foreach (var name in new[] { "optionsBack", "privacyButton", "signInButton", "clearScoresbutton" })
				typeof(TitleScript).GetField(name).SetValue(title, Button(name, op));
			title.fxMuteButton = Button("fxMuteButton", op);
			title.fxMuteIndicator = Make<UI2DSprite>("fxMuteIndicator", title.fxMuteButton.transform);
			title.musicMuteButton = Button("musicMuteButton", op);
			title.musicMuteIndicator = Make<UI2DSprite>("musicMuteIndicator", title.musicMuteButton.transform);
			title.optionsLoginDisplayBox = Obj("optionsLoginDisplayBox", op);
			title.optionsUIDlabel = Make<UILabel>("optionsUIDlabel", title.optionsLoginDisplayBox.transform);
			title.optionsUPlabel = Make<UILabel>("optionsUPlabel", title.optionsLoginDisplayBox.transform);
			title.achieveEarnlabel = Make<UILabel>("achieveEarnlabel", op);
			title.achieveTotalLabel = Make<UILabel>("achieveTotalLabel", op);

			title.clearConfirmPanel = Make<UIPanel>("clearConfirmPanel", u);
			title.deleteScoresButton = Button("deleteScoresButton", title.clearConfirmPanel.transform);
			title.cancelScoresButton = Button("cancelScoresButton", title.clearConfirmPanel.transform);

			title.achievePanel = Make<UIPanel>("achievePanel", u);
			var ap = title.achievePanel.transform;
			title.achieveBack = Button("achieveBack", ap);
			title.achievementRefresh = Button("achievementRefresh", ap);
			title.achievementShowAllButton = Button("achievementShowAllButton", ap);
			title.showAllIndicator = Make<UI2DSprite>("showAllIndicator", title.achievementShowAllButton.transform);
			title.achievementScreenEarned = Make<UILabel>("achievementScreenEarned", ap);
			title.achievementScreenTotal = Make<UILabel>("achievementScreenTotal", ap);
			title.achievementScrollView = Obj("achievementScrollView", ap);
			// Two achievement row templates are made with Prefab. Each holds name, text and date
			// labels plus two sprites, and the array keeps each template's UIWidget.
			title.achievementContainers = new UIWidget[2];
			for (int i = 0; i < 2; i++)
			{
				var w = Prefab("achievementContainers[" + i + "]", typeof(UIWidget));
				foreach (var name in new[] { "achieveName", "achieveText", "achieveDate" }) Make<UILabel>(name, w.transform);
				Make<UI2DSprite>("achieveIcon", w.transform);
				Make<UI2DSprite>("achieveShark", w.transform);
				title.achievementContainers[i] = w.GetComponent<UIWidget>();
			}

			// The login and store panels are built in their own methods but hang under the same
			// uiRoot transform u.
			LoginPanel(title, u);
			StorePanels(title, u);

			title.RewardWindow = Obj("RewardWindow");
			// The names OpenPanel and ClosePanel are paired with tweens. The first scales the
			// window to full size in 0.15 s, and the second scales it back to zero in 0.1 s.
			Tweens(title.RewardWindow,
				("OpenPanel", g => TweenScale.Begin(g, 0.15f, Vector3.one)),
				("ClosePanel", g => TweenScale.Begin(g, 0.1f, Vector3.zero)));
			title.rewardObject = Obj("rewardObject", title.RewardWindow.transform, typeof(SpriteRenderer));
			// The host's labels command lists only objects whose lossyScale is not zero. So while
			// RewardWindow is at scale zero, rewardLabel's text does not appear there.
			title.rewardLabel = Obj("rewardLabel", title.RewardWindow.transform, typeof(EasyFontTextMesh));
			title.rewardParticles = Obj("rewardParticles", title.RewardWindow.transform, typeof(ParticleSystem));
			title.RewardWindow.transform.localScale = Vector3.zero; // closed, its children at scale 1
			// These counts fix each array's size: 16 reward images, 26 achievement sprites and 5
			// star sprites.
			title.RewardImages = Sprites("RewardImages", 16);
			title.achievementSprites = Sprites("achievementSprites", 26);
			title.starSprites = Sprites("starSprites", 5);

			// Fill receives TitleScript and its transform last, after every field above has been
			// assigned.
			Fill(title, ts);
		}

		/// <summary>
		/// Returns ten row widgets under parent, each with rank, name, level and score labels as
		/// children. Build calls it once for local scores and once for global scores.
		/// </summary>
		static UIWidget[] ScoreRows(string name, Transform parent)
		{
			var rows = Makes<UIWidget>(name, 10, parent);
			foreach (var row in rows)
				foreach (var col in new[] { "rank", "name", "level", "score" }) Make<UILabel>(col, row.transform);
			return rows;
		}

		/// <summary>
		/// Builds loginPanel and five child panels under uiRoot: the profile picker, two new-user
		/// steps, a delete confirmation and online login. Each panel is stored on TitleScript.
		/// </summary>
		static void LoginPanel(TitleScript title, Transform u)
		{
			title.loginPanel = Make<UIPanel>("loginPanel", u);
			var lp = title.loginPanel.transform;
			title.loginBackButton = Button("loginBackButton", lp);

			title.selectUserPanel = Make<UIPanel>("selectUserPanel", lp);
			var su = title.selectUserPanel.transform;
			title.profilesFoundLabel = Make<UILabel>("profilesFoundLabel", su);
			title.fileItemWidgets = new UIWidget[6];
			title.fileItemDeleteWidgets = new UIWidget[6];
			// Makes six profile slots. The shared index i makes fileItemDeleteWidgets[i] the
			// delete widget nested inside fileItemWidgets[i]. Each slot also carries a fileTag,
			// star and selected sprites, and a profileName label.
			for (int i = 0; i < 6; i++)
			{
				var w = Obj("fileItemWidgets[" + i + "]", su, typeof(UIWidget), typeof(fileTag));
				Make<UI2DSprite>("star", w.transform);
				Make<UI2DSprite>("selected", w.transform);
				Make<UILabel>("profileName", w.transform);
				title.fileItemWidgets[i] = w.GetComponent<UIWidget>();
				title.fileItemDeleteWidgets[i] = Make<UIWidget>("fileItemDeleteWidgets[" + i + "]", w.transform);
			}
			title.leftFileArrow = Button("leftFileArrow", su);
			title.rightFileArrow = Button("rightFileArrow", su);
			title.loadProfileLaunchButton = Button("loadProfileLaunchButton", su);
			title.newPlayerButton = Button("newPlayerButton", su);
			title.onlineLoginButton = Button("onlineLoginButton", su);

			title.createUser1Panel = Make<UIPanel>("createUser1Panel", lp);
			// TitleScript keeps only the label of the input made here, not the input itself.
			title.nameEntryLabel = Input("nameEntryLabel", title.createUser1Panel.transform).label;
			title.createNewButton = Button("createNewButton", title.createUser1Panel.transform);
			title.loginExistingButton = Button("loginExistingButton", title.createUser1Panel.transform);

			title.createUser2Panel = Make<UIPanel>("createUser2Panel", lp);
			var c2 = title.createUser2Panel.transform;
			title.usernameField = Make<UILabel>("usernameField", c2);
			title.userpassField = Make<UILabel>("userpassField", c2);
			title.syncErrorLabel = Make<UILabel>("syncErrorLabel", c2);
			title.loginLaunchButton = Button("loginLaunchButton", c2);

			title.deleteProfilePanel = Make<UIPanel>("deleteProfilePanel", lp);
			title.deleteProfileButton = Button("deleteProfileButton", title.deleteProfilePanel.transform);
			title.cancelDeleteButton = Button("cancelDeleteButton", title.deleteProfilePanel.transform);

			title.onlineLoginPanel = Make<UIPanel>("onlineLoginPanel", lp);
			var ol = title.onlineLoginPanel.transform;
			title.userNameInputField = Input("userNameInputField", ol).label;
			title.userPassInputField = Make<UILabel>("userPassInputField", ol);
			// The password input reuses userPassInputField, so that label must be made on the line
			// before. Only the input's GameObject is kept, as passwordInputBox.
			title.passwordInputBox = Input("passwordInputBox", ol, title.userPassInputField).gameObject;
			title.onlineLoginErrorField = Make<UILabel>("onlineLoginErrorField", ol);
			title.onlineLoginSubmitButton = Button("onlineLoginSubmitButton", ol);
		}

		/// <summary>
		/// Builds the store: three tab sprites and panels, one object per items entry placed on the
		/// panel its tab value selects, and then the purchase confirmation and not-enough panels.
		/// </summary>
		static void StorePanels(TitleScript title, Transform u)
		{
			title.storePanel = Make<UIPanel>("storePanel", u);
			var sp = title.storePanel.transform;
			title.storeBack = Button("storeBack", sp);
			title.storeTeethLabel = Make<UILabel>("storeTeethLabel", sp);
			var tabs = new[] { "store1", "store2", "store3" };
			var panels = new UIPanel[3];
			for (int i = 0; i < 3; i++)
			{
				// For i = 0 this sets the fields store1Tab and store1Panel. The panel is also kept
				// in panels so that items can be placed by tab index.
				typeof(TitleScript).GetField(tabs[i] + "Tab").SetValue(title, Obj(tabs[i] + "Tab", sp, typeof(UI2DSprite)));
				panels[i] = Make<UIPanel>(tabs[i] + "Panel", sp);
				typeof(TitleScript).GetField(tabs[i] + "Panel").SetValue(title, panels[i]);
			}
			// StoreItemObjects keeps the same order as items, so index i in one matches entry i in
			// the other.
			title.StoreItemObjects = new GameObject[items.Length];
			for (int i = 0; i < items.Length; i++)
			{
				// Example: entry (101, 75, 2, 1, "The Score Doubler") goes under store2Panel. It
				// gets an amountLabel because 101 > 100, and its infoText reads "The Score Doubler
				// costs 75 teeth."
				var (id, price, currency, tab, name) = items[i];
				var item = title.StoreItemObjects[i] = Obj("StoreItemObjects[" + i + "]", panels[tab].transform);
				var s = item.AddComponent<storeItem>();
				s.itemID = id; s.price = price;
				s.titleLabel = Make<UILabel>("titleLabel", item.transform);
				s.titleLabel.text = name;
				// Only ids above 100 get an amountLabel. For the others it is null, and
				// storeItem.UpdateAmount then writes nothing.
				s.amountLabel = id > 100 ? Make<UILabel>("amountLabel", item.transform) : null;
				s.infoButton = Button("infoButton[" + i + "]", item.transform);
				// Any currency other than 2 is shown in dollars; for example, entry 0 gives "20
				// Teeth costs $0.99." The price is formatted with the current culture.
				s.infoText = name + (currency == 2 ? " costs " + price + " teeth." : " costs $" + price + ".");
			}

			title.storeConfirmPanel = Obj("storeConfirmPanel", u, typeof(UIPanel));
			var sc = title.storeConfirmPanel.transform;
			title.storeConfirmCancelButton = Button("storeConfirmCancelButton", sc);
			title.storeConfirmPurchaseButton = Button("storeConfirmPurchaseButton", sc);
			title.confirmTitleLabel = Make<UILabel>("confirmTitleLabel", sc);
			title.confirmDescrLabel = Make<UILabel>("confirmDescrLabel", sc);

			title.notEnufPanel = Make<UIPanel>("notEnufPanel", u);
			var ne = title.notEnufPanel.transform;
			title.neTitle = Make<UILabel>("neTitle", ne);
			title.neMessage = Make<UILabel>("neMessage", ne);
			title.neMessage2 = Make<UILabel>("neMessage2", ne);
			title.neBackButton = Button("neBackButton", ne);
		}
	}
}
