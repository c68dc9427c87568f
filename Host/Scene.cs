// Builds in code the scene that Unity would load: the objects the scripts find by name, the panels,
// popups and prefabs they use, their inspector fields and the animation events.
using System;
using System.Reflection;
using Packages;
using PlayFab;
using Shop;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	/// <summary>
	/// Builds the scene inside inactive roots, fills each component's references, and switches on
	/// four roots only at the end.
	/// </summary>
	public static class Scene
	{
		public static void Build(SystemLanguage language, bool offline)
		{
			// Clears state left by any earlier build, so Build can run again in the same process.
			PlayerLoop.Reset();
			PlayFabClientAPI.Reset();
			// TestPays, language and reachability are set before any component exists, so every
			// component sees them from the start.
			PackageControl.TestPays = false;
			Application.systemLanguage = language;
			Application.internetReachability = offline ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;

			// This root is never activated, so its children reach the scene only through the
			// prefab fields that controllers receive below.
			GameObject prefabs = Root("prefabs");
			GameObject sdk = Root("_sdk_playfab");
			GameObject game = Root("canvas_game_2");
			GameObject menu = Root("canvas_ui_menu");
			GameObject fps = Root("fps");

			// prefabs, kept out of the scene
			GameObject modeBlock = Child(prefabs, "game_mode_block");
			Add<GameModeController>(modeBlock);
			Add<Text>(modeBlock);
			GameObject mission = Child(prefabs, "mission");
			Add<Animator>(mission);
			Tagged(mission, "description", "MissionDescription").AddComponent<Text>();
			Tagged(mission, "counter", "MissionCounter").AddComponent<Text>();
			Tagged(mission, "jauge", "MissionJauge").AddComponent<Image>();
			Tagged(mission, "iconState", "MissionIconState").AddComponent<Image>();
			GameObject cost = Child(mission, "cost");
			// These fields are set in setup, so Add keeps them and only fills the remaining public
			// engine fields with new children.
			Add<MissionController>(mission, m =>
			{
				m.check = Child(mission, "check");
				m.cost = cost;
				m.costTitle = Child(cost, "costTitle").AddComponent<Text>();
				m.costValue = Child(cost, "costValue").AddComponent<Text>();
				m.soundMissionUI = new[] { Clip("mission1"), Clip("mission2"), Clip("mission3") };
			});
			GameObject custoItem = Child(prefabs, "custo_item");
			Add<Text>(custoItem);
			Child(custoItem, "lock");
			GameObject freeCoinsItem = Child(prefabs, "free_coins_item", false);
			Add<Animator>(freeCoinsItem).enabled = false;
			Add<FreeCoinsItemController>(freeCoinsItem);

			// services
			Add<HelperPlayFab>(sdk, h => h.titleID = "TANOO");
			Add<GameLoader>(sdk);
			Add<HelperTune>(sdk);
			Add<HelperNotifications>(sdk);
			Add<HelperLeaderboard>(sdk);
			Add<PackageControl>(sdk);
			// Set here because Add fills only GameObject, Component and AudioClip fields, so a
			// GUIStyle field would stay null.
			Add<HelperFPS>(fps, f => f.fpsLabelStyle = new GUIStyle());

			// the menu
			GameObject navigation = Child(menu, "navigation");
			Add<Animator>(navigation);
			// The Text goes on first, so CoinsCounterController finds a Text on its own object
			// when it writes the coin count.
			CoinsCounterController coinsCounter = Add<Text>(Child(navigation, "coins")).gameObject.AddComponent<CoinsCounterController>();
			// The panels start inactive. Of the popups only popup_prompt starts active, and its
			// panel child is created inactive further down.
			GameObject home = Child(menu, "home", false);
			GameObject options = Child(menu, "options", false);
			GameObject missions = Child(menu, "missions", false);
			GameObject shop = Child(menu, "shop", false);
			GameObject pause = Child(menu, "pause", false);
			GameObject end = Child(menu, "end", false);
			GameObject hud = Child(menu, "game", false);
			GameObject popupNoCoin = Child(menu, "popup_no_coin", false);
			GameObject popupNoInternet = Child(menu, "popup_no_internet", false);
			GameObject popupQuit = Child(menu, "popup_quit", false);
			GameObject popupUnlock = Child(menu, "popup_unlock", false);
			GameObject popupMissions = Child(menu, "popup_missions", false);
			GameObject popupPrompt = Child(menu, "popup_prompt");

			// For each of Options, Missions and Shop, the Open trigger calls MenuAnimLastFrame
			// with delay 0.4 and the Close trigger calls MenuAnimFirstFrame with delay 0.2, six
			// events in all.
			Animator menuAnimator = Add<Animator>(menu);
			foreach (string panel in new[] { "Options", "Missions", "Shop" })
			{
				menuAnimator.AddEvent(panel + "Open", "MenuAnimLastFrame", 0.4f);
				menuAnimator.AddEvent(panel + "Close", "MenuAnimFirstFrame", 0.2f);
			}
			MenuController menuController = Add<MenuController>(menu, m =>
			{
				m.navigation = navigation;
				m.home = home;
				m.options = options;
				m.missions = missions;
				m.shop = shop;
				m.pause = pause;
				m.end = end;
				m.game = hud;
				// Each of the six navigation buttons gets an icon and a badge child, and the badge
				// object goes into the matching notif field.
				m.btOptions = NavButton(navigation, "btOptions", out m.notifOptions, "notifOptions");
				m.btMissions = NavButton(navigation, "btMissions", out m.notifMissions, "notifMissions");
				m.btShop = NavButton(navigation, "btShop", out m.notifShop, "notifShop");
				m.btUpgrades = NavButton(navigation, "btUpgrades", out m.notifUpgrades, "notifUpgrades");
				m.btCoins = NavButton(navigation, "btCoins", out m.notifCoins, "notifCoins");
				m.btGifts = NavButton(navigation, "btGifts", out m.notifGifts, "notifGifts");
			});

			GameObject gameModes = Child(home, "game_modes");
			Add<ScrollRectSnap>(gameModes);
			// The modes object receives the inactive game_mode_block as its prefab.
			Add<HomeGameModeController>(Child(gameModes, "modes"), h => h.prefab = modeBlock);
			GameObject adsPanel = Child(home, "ads_panel", false);
			// AdsPanelController is created inside HomeController's setup on the inactive
			// ads_panel, so that field is already set when Add's fill-in pass runs.
			Add<HomeController>(home, h => h.adsPanelController = Add<AdsPanelController>(adsPanel));

			Add<HelperConfig>(options, h => h.configIds = new[] { "default", "configA", "configB" });

			GameObject customization = Child(shop, "shop_panel_customization");
			ShopCustomizationController custo = Add<ShopCustomizationController>(customization, c => c.prefab = custoItem);
			GameObject upgrades = Child(shop, "shop_panel_upgrades");
			Add<ShopUpgradesController>(upgrades);
			GameObject coins = Child(shop, "shop_panel_coins");
			GameObject gifts = Child(shop, "shop_panel_gifts");
			Add<ShopFreeCoinsController>(gifts, s =>
			{
				s.prefab = freeCoinsItem;
				s.popupNoInternet = popupNoInternet;
			});
			// The pages are given in this order, so indexes 0 to 3 are customization, upgrades,
			// coins and gifts.
			Add<ShopController>(shop, s => s.pages = new[] { customization, upgrades, coins, gifts });

			Add<EndGameController>(end);
			GameObject endHome = Child(end, "end_btn_home");
			GameObject endPlay = Child(end, "end_btn_play");
			GameObject endShop = Child(end, "end_btn_shop");
			// The home and shop buttons call the start and the finish of a transition back to
			// back; the play button calls only the finish.
			Add<Button>(endHome).onClick.AddListener(() => { menuController.QuitEndToHomeStart(); menuController.QuitEndToHomeFinish(); });
			Add<Button>(endPlay).onClick.AddListener(menuController.QuitEndToReplayGameFinish);
			Add<Button>(endShop).onClick.AddListener(() => { menuController.QuitEndToShopStart(0); menuController.QuitEndToShopFinish(); });

			Add<Text>(Child(missions, "level")).gameObject.AddComponent<MissionsLevelController>();
			Add<HelperTexts>(missions);
			GameObject earning = Child(missions, "buttonEarning", false);
			Add<Animator>(earning);
			Add<Text>(Child(earning, "reward"));
			Add<Text>(Child(earning, "label"));
			Add<Text>(Child(earning, "level")).gameObject.AddComponent<MissionsLevelController>();
			GameObject animEarning = Child(missions, "animMissionsEarning", false);
			Add<Animator>(animEarning);
			// MissionsController receives the same three end-screen buttons created above.
			MissionsController missionsController = Add<MissionsController>(missions, m =>
			{
				m.prefab = mission;
				m.areMissionsUnlockable = true;
				m.buttonEarning = earning;
				m.earningCoin = WithIcon(earning, "earningCoin");
				m.earningUpgrade = WithIcon(earning, "earningUpgrade");
				m.earningCustomization = WithIcon(earning, "earningCustomization");
				m.animMissionsEarning = animEarning;
				m.popupNoCoin = popupNoCoin;
				m.coinsCounter = coinsCounter;
				m.shopCustomizationController = custo;
				m._home = endHome;
				m._play = endPlay;
				m._shop = endShop;
			});

			// Each popup's close trigger calls its first-frame method with the default delay of
			// 0.3.
			Animated(popupNoCoin, "PopupNotEnoughCoinsClose", "PopupNoCoinFirstFrame");
			Add<PopupNoCoin>(popupNoCoin, p => p.menuController = menuController);
			Animated(popupNoInternet, "PopupQuitConfirmClose", "PopupQuitFirstFrame");
			Add<PopupNoInternet>(popupNoInternet);
			Animated(popupQuit, "PopupQuitConfirmClose", "PopupQuitFirstFrame");
			Add<PopupQuit>(popupQuit);
			Animated(popupUnlock, "PopupUnlockClose", "PopupUnlockFirstFrame");
			// EndGameController was added to end earlier, so this lookup finds it.
			Add<PopupUnlock>(popupUnlock, p => p.endGameController = end.GetComponent<EndGameController>());
			Animated(popupMissions, "PopupMissionsClose", "PopupUnlockFirstFrame");
			Add<Button>(Child(popupMissions, "doublecoinPackage"));
			Add<PopupMissions>(popupMissions, p =>
			{
				p.missionsController = missionsController;
				p.menuController = menuController;
				// btn_skip is created and given its Button here, so Add does not make a second
				// object for that field.
				p.btn_skip = Child(popupMissions, "btn_skip");
				p.btn_skip.AddComponent<Button>();
				p.transitionImage = Child(popupMissions, "transition", false).AddComponent<Image>();
			});
			GameObject promptPanel = Child(popupPrompt, "panel", false);
			Add<ProupPromptManager>(popupPrompt, p =>
			{
				p.panel = promptPanel;
				p.message = Child(promptPanel, "message").AddComponent<Text>();
			});

			// the game
			GameObject popupRevive = Child(game, "popup_revive", false);
			Animated(popupRevive, "PopupReviveClose", "PopupReviveFirstFrame");
			Add<Button>(Child(popupRevive, "back_img_yes_confirmPackage"));
			Add<Button>(Child(popupRevive, "back_img_yes_revivePackage"));
			Add<Button>(Child(popupRevive, "back_img_yes_reviveProp"));
			Add<Text>(Child(popupRevive, "propCount"));
			Add<PopupRevive>(popupRevive);
			GameObject missionHud = Child(game, "hud_mission_completed");
			// Uses a delay of 2 instead of the default.
			Animated(missionHud, "MissionNotifOpen", "EndAnimNotif", 2f);
			Add<MissionNotifController>(missionHud);
			Add<PlayerController>(Child(game, "player"));
			// The tutorial sits under the menu's game panel, not under the game root.
			Add<HelperTutorial>(Child(hud, "tutorial", false));
			// GameController is added last, after popupRevive and missionsController exist, so
			// both fields get the built objects.
			Add<GameController>(game, g =>
			{
				g.popupRevive = popupRevive;
				g.missionsController = missionsController;
			});

			foreach (GameObject root in new[] { sdk, game, menu, fps })
			{
				root.SetActive(true);
			}
		}

		private static GameObject Root(string name)
		{
			var go = new GameObject(name);
			go.SetActive(false);
			return go;
		}

		/// <summary>
		/// This sets only the child's own flag; whether the child counts as active also depends on
		/// its parents.
		/// </summary>
		private static GameObject Child(GameObject parent, string name, bool active = true)
		{
			var go = new GameObject(name);
			go.transform.SetParent(parent.transform);
			go.SetActive(active);
			return go;
		}

		private static GameObject Tagged(GameObject parent, string name, string tag)
		{
			GameObject go = Child(parent, name);
			go.tag = tag;
			return go;
		}

		private static AudioClip Clip(string name)
		{
			return new AudioClip { name = name };
		}

		private static GameObject WithIcon(GameObject parent, string name)
		{
			GameObject go = Child(parent, name, false);
			Add<Image>(Child(go, "icon"));
			return go;
		}

		private static Button NavButton(GameObject navigation, string name, out GameObject badge, string badgeName)
		{
			GameObject go = Child(navigation, name);
			Add<Image>(Child(go, "icon"));
			badge = Child(go, badgeName);
			Add<Text>(badge).text = "!";
			return Add<Button>(go);
		}

		private static void Animated(GameObject go, string trigger, string method, float delay = 0.3f)
		{
			// Adds a new Animator carrying one event for the trigger and method, with delay 0.3
			// unless another delay is given.
			Add<Animator>(go).AddEvent(trigger, method, delay);
		}

		// adds a component, sets its fields, then gives each public engine field still unset a child of its own
		private static T Add<T>(GameObject go, Action<T> setup = null) where T : Component
		{
			T component = go.AddComponent<T>();
			// Setup runs before the fill-in pass, so anything it assigns is kept.
			setup?.Invoke(component);
			foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				Type type = field.FieldType;
				// Skips fields that are already set and types outside namespaces beginning with
				// UnityEngine, which still includes UnityEngine.UI. For example,
				// EndGameController's fields score, bestScore and coins each get a child of that
				// name holding a Text.
				if (field.GetValue(component) != null || type.Namespace == null || !type.Namespace.StartsWith("UnityEngine"))
				{
					continue;
				}
				// A GameObject field gets an active child named after the field.
				if (type == typeof(GameObject))
				{
					field.SetValue(component, Child(go, field.Name));
				}
				else if (typeof(Component).IsAssignableFrom(type))
				{
					// A component field gets a child carrying a new component of exactly the
					// field's type.
					field.SetValue(component, Child(go, field.Name).AddComponent(type));
				}
				else if (type == typeof(AudioClip))
				{
					// An AudioClip field gets a clip named after the field; other engine types,
					// arrays among them, are left null.
					field.SetValue(component, Clip(field.Name));
				}
			}
			return component;
		}
	}
}
