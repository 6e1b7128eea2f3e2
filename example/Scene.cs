// The game's scene and prefabs, built in code as the engine would load them: the main camera with the
// controllers, the 24 menus with the widgets the scripts look up, the HUD touch buttons, three drag strips,
// the city loop, and the prefabs Resources.Load asks for (plain boxes, no art). Only fields some code reads.
using System;
using System.Collections.Generic;
using System.Linq;
using CompleteProject;
using UnityEngine;
using UnityStandardAssets.CinematicEffects;

/// <summary>
/// Builds the game's scene in code and keeps the pieces other code reaches for: the camera root,
/// the MainController, the HUD buttons by name and the UI root.
/// </summary>
public class Scene
{
	public GameObject camera;
	public MainController main;
	/// <summary>
	/// Filled by BuildHud and keyed by button name. Car and Touch read it, so BuildHud has to run
	/// before BuildPrefabs, which is the order Make uses.
	/// </summary>
	public readonly Dictionary<string, GameObject> hud = new Dictionary<string, GameObject>();
	/// <summary>
	/// Set by BuildMenus. The menus, the message line, the car characteristics window and the chat
	/// window all hang from it.
	/// </summary>
	Transform ui;

	// The three drag strips: x of the strip, waypoint of the start position, race length.
	public static readonly float[] stripX = { 1000, 2000, 3000 };
	/// <summary>
	/// The number of the waypoint each strip's start position sits on. The stop line goes one
	/// waypoint further on. With Spacing 10, strip 0 (index 3) gets its stop line at z = (3 + 1) *
	/// 10 = 40.
	/// </summary>
	static readonly int[] startIndex = { 3, 9, 1 };
	/// <summary>
	/// Race distance per strip, in metres from the stop line to the Finish trigger.
	/// </summary>
	static readonly float[] raceLength = { 500, 1000, 2000 };
	/// <summary>
	/// Distance between neighbouring waypoints of a strip lane. It is also the unit that turns
	/// startIndex into a z position.
	/// </summary>
	public const float Spacing = 10;

	/// <summary>
	/// Make runs between setting EngineLoop.Loading and calling EndLoading, so every object and
	/// component added while building falls inside that span. If Make throws, EndLoading is not
	/// reached.
	/// </summary>
	public static Scene Build(string highScoreUrl)
	{
		EngineLoop.Loading = true;
		Scene s = new Scene();
		s.Make(highScoreUrl);
		EngineLoop.EndLoading();
		return s;
	}

	/// <summary>
	/// The parent is set before the position, so the position is a world position. With no position
	/// given, the object sits at the origin. The active flag is applied last, after parenting.
	/// </summary>
	static GameObject Obj(string name, Transform parent, Vector3 position = default(Vector3), bool active = true)
	{
		GameObject go = new GameObject(name);
		if (parent)
			go.transform.parent = parent;
		go.transform.position = position;
		go.SetActive(active);
		return go;
	}

	static T Add<T>(string name, Transform parent) where T : Component
	{
		return Obj(name, parent).AddComponent<T>();
	}

	static UILabel Label(string name, Transform parent)
	{
		return Add<UILabel>(name, parent);
	}

	/// <summary>
	/// A box collider of the given size, centred on the object. Passing true for the trigger flag
	/// lets cars pass through while the game's scripts can still detect them.
	/// </summary>
	static GameObject Box(string name, Transform parent, Vector3 position, Vector3 size, bool trigger)
	{
		GameObject go = Obj(name, parent, position);
		BoxCollider c = go.AddComponent<BoxCollider>();
		c.size = size;
		c.isTrigger = trigger;
		return go;
	}

	static Material NewMaterial(Color c)
	{
		Material m = new Material(Shader.Find("Standard"));
		m.color = c;
		return m;
	}

	/// <summary>
	/// Wires the camera's controllers into MainController, then builds, in order, the menus, the
	/// HUD, the strips, the city, the car shop and the prefabs. BuildPrefabs goes last because car
	/// prefabs read the HUD and call into SetCar.
	/// </summary>
	void Make(string highScoreUrl)
	{
		// The screen size is copied into Values once, at build time.
		Values.ScreenWidth = Screen.width;
		Values.ScreenHeight = Screen.height;
		GameObject world = Obj("World", null);

		// the main camera and the controllers, SellCars and SetCar before MainController
		camera = Obj("Main Camera", null, new Vector3(9, 4, -15));
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>().fieldOfView = 60;
		camera.AddComponent<GUILayer>();
		camera.AddComponent<AmbientOcclusion>();
		camera.AddComponent<DashBoard>();
		CarCameras cc = camera.AddComponent<CarCameras>();
		CarCamerasController ccc = camera.AddComponent<CarCamerasController>();
		SellCars sell = camera.AddComponent<SellCars>();
		MenuControl menu = camera.AddComponent<MenuControl>();
		CreatTraffic ct = camera.AddComponent<CreatTraffic>();
		TrafficControl traffic = camera.AddComponent<TrafficControl>();
		HSController hs = camera.AddComponent<HSController>();
		ChatControll chat = camera.AddComponent<ChatControll>();
		mapControl map = camera.AddComponent<mapControl>();
		AdsControl ads = camera.AddComponent<AdsControl>();
		camera.AddComponent<Purchaser>();
		Racing racing = camera.AddComponent<Racing>();
		MultiPlayer multi = camera.AddComponent<MultiPlayer>();
		OnLineRaceMenu online = camera.AddComponent<OnLineRaceMenu>();
		main = camera.AddComponent<MainController>();
		SetCar setCar = camera.AddComponent<SetCar>();
		// The high score controller talks to the URL the caller passes in, so every build of the
		// scene points at the same server.
		hs.url = highScoreUrl;

		main.adsControl = ads;
		main.CT = ct;
		main.CC = cc;
		main.SC = sell;
		main.mapC = map;
		main.racing = racing;
		main.c = camera.GetComponent<Camera>();
		main.setcar = setCar;
		main.CCC = ccc;
		main.chatControll = chat;
		main.menuContral = menu;
		main.multiPlayer = multi;
		main.onLineRaceMenu = online;
		main.guis = camera.GetComponent<GUILayer>();
		main.birds = Obj("birds", world.transform);

		// the garage
		main.mainMenuCarPosGO = new GameObject[Values.cars.Length];
		main.mainMenuCarPos = new Vector3[Values.cars.Length];
		for (int i = 0; i < Values.cars.Length; i++)
			main.mainMenuCarPosGO[i] = Obj("carPlace" + i, world.transform, new Vector3(6 * i, 0, 0));
		main.mainMenuCamPos = new Vector3(9, 0, -15);

		BuildMenus(sell, menu, racing, multi, online, setCar, hs, chat, ads);
		BuildHud();
		BuildStrips(ct, racing, world.transform);
		BuildCity(ct, world.transform);
		BuildShop(sell, world.transform);
		BuildPrefabs(setCar.CarOrder);
	}

	/// <summary>
	/// Creates all 24 menus inactive under the UI root. It then fills the numbered ones with the
	/// widgets the scripts hold by field. Several widget names repeat across menus (nextCar,
	/// previousCar, money, label, pick), so a lookup by name alone has to pick by parent, as
	/// Host.Find does with the open menu.
	/// </summary>
	void BuildMenus(SellCars sell, MenuControl menu, Racing racing, MultiPlayer multi, OnLineRaceMenu online, SetCar setCar, HSController hs, ChatControll chat, AdsControl ads)
	{
		ui = Obj("UI Root", null).transform;
		GameObject[] m = new GameObject[24];
		for (int i = 0; i < m.Length; i++)
			m[i] = Obj("menu" + i, ui, default(Vector3), false);
		main.menues = m;
		// The message label is created inactive. Host.State prints its text only while it is
		// active.
		main.Message = Label("message", ui).gameObject;
		main.Message.SetActive(false);
		main.Message.AddComponent<TypewriterEffect>();
		GameObject characteristics = Obj("carCharacteristics", ui, default(Vector3), false);
		characteristics.AddComponent<UILabel>();
		characteristics.AddComponent<SetText>();
		main.CarCharacteristicsMenu = characteristics;
		menu.CarCharac = characteristics;

		// 0 garage
		main.buttons = new GameObject[6];
		main.buttons[0] = Obj("previousCar", m[0].transform);
		main.buttons[1] = Obj("nextCar", m[0].transform);
		main.buttons[2] = Obj("sellCar", m[0].transform);
		ads.WathAndGetButton = Obj("watchAndGet", m[0].transform);
		main.MoneyLabel = new[] { Label("money", m[0].transform).gameObject, Label("money", m[8].transform).gameObject, Label("money", m[6].transform).gameObject };
		// 1 upgrade
		setCar.DownloadInterier = Obj("downloadInterior", m[1].transform);
		// 2 settings
		main.camDistanceScroll = Add<UIScrollBar>("viewDistance", m[2].transform);
		main.TransparencyBar = Add<UIScrollBar>("transparency", m[2].transform);
		main.SetWheelButton = Add<UIToggle>("wheel", m[2].transform).gameObject;
		main.SetTiltButton = Add<UIToggle>("tilt", m[2].transform).gameObject;
		main.SetAnalogButton = Add<UIToggle>("analog", m[2].transform).gameObject;
		main.SetArowButton = Add<UIToggle>("arrows", m[2].transform).gameObject;
		main.LQ_button = Add<UIToggle>("low", m[2].transform).gameObject;
		main.NQ_button = Add<UIToggle>("normal", m[2].transform).gameObject;
		main.HQ_button = Add<UIToggle>("high", m[2].transform).gameObject;
		main.arcader = Add<UIToggle>("arcade", m[2].transform).gameObject;
		main.dashBoardHide = Add<UIToggle>("hideDash", m[2].transform);
		main.imageEffect = Add<UIToggle>("imageEffect", m[2].transform);
		main.RemoveAdsButton = Obj("removeAds", m[2].transform);
		// 4 gearbox
		string[] gearNames = { "gear1", "gear2", "gear3", "gear4", "gear5", "gear6", "gear7", "gear8", "final" };
		menu.gears = new GameObject[gearNames.Length];
		// Eight gear ratio bars and the final drive bar. Each has a child label named Percent,
		// found through its own bar rather than by a field.
		for (int i = 0; i < gearNames.Length; i++)
		{
			menu.gears[i] = Add<UIScrollBar>(gearNames[i], m[4].transform).gameObject;
			Label("Percent", menu.gears[i].transform);
		}
		menu.awd = Add<UIToggle>("AWD", m[4].transform).gameObject;
		menu.rwd = Add<UIToggle>("RWD", m[4].transform).gameObject;
		menu.fwd = Add<UIToggle>("FWD", m[4].transform).gameObject;
		foreach (GameObject t in new[] { menu.awd, menu.rwd, menu.fwd })
			t.GetComponent<UIToggle>().group = 1; // the drive types are one radio group
		menu.ABS = Add<UIToggle>("ABS", m[4].transform).gameObject;
		menu.TCS = Add<UIToggle>("TCS", m[4].transform).gameObject;
		menu.ESP = Add<UIToggle>("ESP", m[4].transform).gameObject;
		// 5 suspension, and the steering sensitivity bar of the settings
		string[] bars = { "travelFront", "travelRear", "stiffnessFront", "stiffnessRear", "camberFront", "camberRear" };
		// Seven slots for six suspension bars. Slot 6 is the steering sensitivity bar, filled
		// below but placed in the settings menu (2), not in menu 5.
		menu.sBars = new GameObject[7];
		menu.sLabels = new GameObject[6];
		for (int i = 0; i < bars.Length; i++)
		{
			menu.sBars[i] = Add<UIScrollBar>(bars[i], m[5].transform).gameObject;
			menu.sLabels[i] = Label(bars[i] + "Value", m[5].transform).gameObject;
		}
		menu.sBars[6] = Add<UIScrollBar>("sensitivity", m[2].transform).gameObject;
		menu.Forhide = Obj("suspensionHelp", m[5].transform);
		menu.tunning_menu = new GameObject[3];
		menu.labels3 = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			menu.tunning_menu[i] = Obj("suspensionPage" + i, m[5].transform);
			// The three page buttons are named 0, 1 and 2 after their page index.
			menu.labels3[i] = Add<UIButton>(i.ToString(), m[5].transform).gameObject;
		}
		// 6 tuning shop: engines 1-9, gearboxes 10-15, the others 16-28; the buy button passes "0"
		menu.engines = Obj("engines", m[6].transform);
		menu.tranmissions = Obj("transmissions", m[6].transform);
		menu.other = Obj("other", m[6].transform);
		// Each shop row is a sprite named by its item number, with an isBought marker and a price
		// label. Item 12, for example, lands under transmissions because 12 is not below 10 but is
		// below 16.
		for (int item = 1; item <= 28; item++)
		{
			GameObject parent = item < 10 ? menu.engines : item < 16 ? menu.tranmissions : menu.other;
			GameObject row = Add<UISprite>(item.ToString(), parent.transform).gameObject;
			row.AddComponent<isBought>();
			Label("price", row.transform);
		}
		// The buy button is created inactive, so it is not shown until a script turns it on.
		menu.buyButton = Add<UISprite>("0", m[6].transform).gameObject;
		Label("buy label", menu.buyButton.transform);
		menu.buyButton.SetActive(false);
		// 7 OK window, 14 yes / no window
		Label("label", m[7].transform);
		Label("yes_no_label", m[14].transform);
		// 8 car shop: next, previous, back to the garage
		main.buttons[3] = Obj("nextCar", m[8].transform);
		main.buttons[4] = Obj("previousCar", m[8].transform);
		main.buttons[5] = Obj("back", m[8].transform);
		// 9 race list: a row per race and -1, the player's own model
		main.RacingLabels = Obj("races", m[9].transform);
		// Starts at -1, so N car models give N + 1 rows named -1, 0, …, N-1, each with its two
		// money labels and a name label.
		for (int i = -1; i < setCar.CarOrder.Length; i++)
		{
			GameObject row = Add<UISprite>(i.ToString(), main.RacingLabels.transform).gameObject;
			row.AddComponent<RaceMenuItem>();
			Label("+money", row.transform);
			Label("-money", row.transform);
			Label("racingItmeLabel", row.transform);
		}
		main.overAllProgress = Label("progress", m[9].transform).gameObject;
		main.racingScrollBar = Add<UIScrollBar>("racesScroll", m[9].transform);
		// 10 pre-race and race
		main.GObj = new GameObject[3];
		main.GObj[0] = Obj("start", m[10].transform);
		main.GObj[1] = Label("waitingForPlayer", m[10].transform).gameObject;
		main.GObj[1].GetComponent<UILabel>().text = "Waiting for the other player...";
		main.PreRaceCarCharakteristics = Obj("comparison", m[10].transform);
		main.PreRaceCarCharakteristics.AddComponent<UILabel>();
		main.PreRaceCarCharakteristics.AddComponent<SetText>();
		// 11 race result
		racing.FinishLabel = Label("result", m[11].transform).gameObject;
		racing.FinishLabel.AddComponent<SetText>();
		racing.restartButton = Obj("restart", m[11].transform);
		// 15 driving HUD widgets, the shifter, the road race row toggle and the invitation and bet panel
		main.UpDown = Obj("upDown", m[15].transform);
		main.GearTrace = Obj("gearTrace", m[15].transform);
		main.ShifterGUI = Obj("shifter", m[15].transform);
		main.ToRoadRacing = Obj("toRoadRacing", m[15].transform);
		setCar.isFollowOneRowToggle = Add<UIToggle>("followRow", m[15].transform);
		// All 14 slots are filled below: 0 to 2 and 12 are own picks, 3 to 5 and 13 the other
		// player's picks, 6, 7 and 11 labels, 8 the bet panel, 9 the invite button and 10 the
		// search hint.
		multi.negotiotions = new GameObject[14];
		GameObject bet = Obj("bet", m[15].transform, default(Vector3), false);
		multi.negotiotions[8] = bet;
		string[] own = { "0", "1", "2" };
		for (int i = 0; i < 3; i++)
		{
			// Each own pick is an inactive child named pick under a parent named by its slot (0,
			// 1, 2). Tapping by name therefore reaches the parent, and the picks themselves share
			// one name.
			multi.negotiotions[i] = Obj("pick", Obj(own[i], bet.transform).transform, default(Vector3), false);
			multi.negotiotions[i + 3] = Obj("otherPick" + i, bet.transform, default(Vector3), false);
		}
		multi.negotiotions[12] = Obj("pick", Obj("12", bet.transform).transform, default(Vector3), false);
		multi.negotiotions[13] = Obj("otherPick3", bet.transform, default(Vector3), false);
		multi.negotiotions[6] = Label("ownCar", bet.transform).gameObject;
		multi.negotiotions[7] = Label("otherCar", bet.transform).gameObject;
		multi.negotiotions[11] = Label("stakes", bet.transform).gameObject;
		multi.negotiotions[9] = Obj("invite", m[15].transform);
		multi.negotiotions[10] = Label("searching", m[15].transform).gameObject;
		multi.negotiotions[10].GetComponent<UILabel>().text = "Tap the car of the player to invite";
		// 16 single or online: friends-only free drive
		online.ForFriendsOnlyFreeDrive = Add<UIToggle>("friendsOnlyFree", m[16].transform);
		// 17 online loading
		multi.UISliderBar = Add<UISlider>("loadingBar", m[17].transform).gameObject;
		multi.LoadingLabel = Label("loadingLabel", m[17].transform).gameObject;
		// 18 player name
		hs.nameInput = Add<UIInput>("nameInput", m[18].transform);
		// 19 online menu
		string[] inputs = { "best100", "best200", "raceWonLost", "wonProgress", "percent", "onlineMoney", "playerName", "onlinePlayers" };
		online.inputGO = new GameObject[inputs.Length];
		for (int i = 0; i < inputs.Length; i++)
			online.inputGO[i] = i == (int)Values.textInOnLineRaceGO.rwl_progress ? Add<UIProgressBar>(inputs[i], m[19].transform).gameObject : Label(inputs[i], m[19].transform).gameObject;
		// A new array replaces the old one, so code that held the three-entry array before this
		// line does not see the online label.
		main.MoneyLabel = main.MoneyLabel.Concat(new[] { online.inputGO[(int)Values.textInOnLineRaceGO.mony_str] }).ToArray();
		online.sprites = new GameObject[4];
		for (int i = 0; i < 4; i++)
			online.sprites[i] = Add<UISprite>(i.ToString(), m[19].transform).gameObject;
		online.ForFriendsOnlyRace = Add<UIToggle>("friendsOnlyRace", m[19].transform);
		online.panelRaces = Add<UIPanel>("openRaces", m[19].transform);
		// Open races are listed directly under the panel, while friends go under a child object of
		// the friend panel.
		online.parentOfRaces = online.panelRaces.transform;
		online.panel = Add<UIPanel>("friendPanel", m[19].transform);
		online.parentOfFriends = Obj("friends", online.panel.transform).transform;
		online.PrefabForFriendListOption = Obj("friendOptions", online.panel.transform);
		// The list row prefabs are registered under RaceRow and FriendRow. The online menu also
		// keeps a direct reference to each.
		online.PrefabForList = Prefab("RaceRow", go => { go.AddComponent<RaceData>(); Label("label", go.transform); });
		online.PrefabForListFriend = Prefab("FriendRow", go => { go.AddComponent<FriendItem>(); Label("label", go.transform); });
		// 20 online result: rematch vote, friend request, opponent present
		multi.toggles = new GameObject[6];
		string[] vote = { "replayYesOwn", "replayNoOwn", "replayYesOther", "replayNoOther" };
		for (int i = 0; i < 4; i++)
			multi.toggles[i] = Add<UISprite>(vote[i], m[20].transform).gameObject;
		multi.toggles[4] = Obj("submit", m[20].transform);
		multi.toggles[5] = Label("replayState", m[20].transform).gameObject;
		multi.isPlayerLeftLabel = Label("opponent", m[20].transform);
		main.GObj[2] = Label("onlineResult", m[20].transform).gameObject;
		main.GObj[2].AddComponent<SetText>();
		online.YesNoS = Obj("addFriend", m[20].transform);
		string[] friendVote = { "friendYesOwn", "friendNoOwn", "friendYesOther", "friendNoOther" };
		online.spritesFriend = new UISprite[4];
		for (int i = 0; i < 4; i++)
			online.spritesFriend[i] = Add<UISprite>(friendVote[i], online.YesNoS.transform);
		online.DoneLabel = Obj("friendDone", m[20].transform);
		online.AddFriendResult = Label("friendResult", online.DoneLabel.transform);
		// 22 centre of gravity
		setCar.cogBar = Add<UIScrollBar>("cog", m[22].transform);
		// the chat, over the menus
		chat.chatWindow = Obj("chat", ui, default(Vector3), false);
		chat.chatLabel = Label("chatLines", chat.chatWindow.transform);
		chat.chatInput = Add<UIInput>("chatInput", chat.chatWindow.transform);
	}

	// The touch buttons of the HUD (GUITextures in viewport units), shared by every car's MobileCarController.
	void BuildHud()
	{
		Transform root = Obj("HUD", null).transform;
		string[] names = { "throttle", "brake", "handbrake", "clutch", "left", "right", "gearup", "geardown", "camera", "pause", "repair", "automanual", "horn", "headlight", "shifter", "analog", "trace" };
		Vector2[] at = { new Vector2(.93f, .2f), new Vector2(.8f, .2f), new Vector2(.68f, .12f), new Vector2(.56f, .12f), new Vector2(.08f, .2f), new Vector2(.22f, .2f), new Vector2(.93f, .45f), new Vector2(.93f, .33f), new Vector2(.5f, .92f), new Vector2(.95f, .92f), new Vector2(.85f, .92f), new Vector2(.75f, .92f), new Vector2(.4f, .1f), new Vector2(.5f, .1f), new Vector2(.84f, .58f), new Vector2(.4f, .3f), new Vector2(.86f, .57f) };
		for (int i = 0; i < names.Length; i++)
		{
			GameObject b = Obj(names[i], root, new Vector3(at[i].x, at[i].y, 0));
			// The inset centres a 60 by 60 pixel square on the button's viewport position, so a
			// touch at that position's screen point falls inside the button.
			b.AddComponent<GUITexture>().pixelInset = new Rect(-30, -30, 60, 60);
			hud[names[i]] = b;
		}
	}

	/// <summary>
	/// Count points along +z from z0, step apart, all at height 0. For example, Lane(998, 0, 3, 10)
	/// gives z = 0, 10 and 20 at x = 998.
	/// </summary>
	static Vector3[] Lane(float x, float z0, int count, float step)
	{
		Vector3[] lane = new Vector3[count];
		for (int k = 0; k < count; k++)
			lane[k] = new Vector3(x, 0, z0 + k * step);
		return lane;
	}

	// Three straight strips along +z: two lanes 4 m apart, the start positions, the `stop` line and the `Finish`
	// at the race's distance; waypoints go on well past the finish so the cars can stop.
	void BuildStrips(CreatTraffic ct, Racing racing, Transform world)
	{
		Vector3[][] lanes = new Vector3[6][];
		racing.startLines = new GameObject[3];
		for (int p = 0; p < 3; p++)
		{
			// Worked for strip 0: x = 1000 and stop = (3 + 1) * 10 = 40. That gives count = (40 +
			// 500 + 700) / 10 = 124 waypoints per lane, reaching z = 1230 with the Finish at z =
			// 540. Strip 2 gives stop = 20 and count = (20 + 2000 + 700) / 10 = 272.
			float x = stripX[p];
			float stop = (startIndex[p] + 1) * Spacing;
			int count = (int)((stop + raceLength[p] + 700) / Spacing);
			// Even slots hold the left lane (x - 2) and odd slots the right lane (x + 2) of each
			// strip. The pairs go to the racing, racing2 and Middle target fields in strip order.
			lanes[2 * p] = Lane(x - 2, 0, count, Spacing);
			lanes[2 * p + 1] = Lane(x + 2, 0, count, Spacing);
			racing.startLines[p] = Obj("startLine" + p, world, new Vector3(x, 0, stop));
			Box("stop", world, new Vector3(x, 0, stop), new Vector3(12, 4, 1), true);
			Box("Finish", world, new Vector3(x, 0, stop + raceLength[p]), new Vector3(12, 4, 1), true);
		}
		ct.targets2_racing = lanes[0];
		ct.targets3_racing = lanes[1];
		ct.targets2_racing2 = lanes[2];
		ct.targets3_racing2 = lanes[3];
		ct.targetsMiddle2 = lanes[4];
		ct.targetsMiddle3 = lanes[5];
		// Eight plain white materials, one per slot the race code indexes.
		racing.materials = new Material[8];
		for (int i = 0; i < 8; i++)
			racing.materials[i] = NewMaterial(Color.white);
		racing.raceToPlace3 = Obj("raceToPlace3", world, default(Vector3), false);
		// Twenty metres behind the start of the third strip, at z = -20. The object itself is
		// created inactive.
		racing.raceToPlace3Pos = new Vector3(stripX[2], 0, -20);
		ct.Pointer = Obj("pointer", world).transform;
	}

	// The city: a square loop of 400 waypoints (two rows 4 m apart) with the traffic, the spawn points, the terrain
	// parts and the `garage`, `water` and `BrigeEnd` triggers.
	void BuildCity(CreatTraffic ct, Transform world)
	{
		Vector3 centre = new Vector3(0, 0, -2000);
		// The outer loop has half-size 250 and the inner loop 246, so the rows are 4 m apart on
		// every side. Each side of the outer loop has 100 points 5 m apart.
		ct.targets3 = Loop(centre, 250);
		ct.targets4 = Loop(centre, 246);
		// Index 10 lies on side 0 with f = -0.8, so spawn0 is at centre + (250, 0, -200). Index
		// 110 is the same spot on side 1, at centre + (200, 0, 250).
		main.spawinPoints = new[] { Obj("spawn0", world, ct.targets3[10]).transform, Obj("spawn1", world, ct.targets3[110]).transform };
		main.toLookOnSpawn = Obj("spawnLook", world, ct.targets3[60]).transform;
		main.parts = new GameObject[4];
		main.partsTransforms = new Transform[4];
		for (int i = 0; i < 4; i++)
		{
			// Indices 50, 150, 250 and 350 are the midpoints of the four sides, so each terrain
			// part is centred on one side of the loop. Only part 0 starts active.
			main.partsTransforms[i] = Obj("partCentre" + i, world, ct.targets3[i * 100 + 50]).transform;
			main.parts[i] = Obj("terrainPart" + i, world, main.partsTransforms[i].position, i == 0);
		}
		// Index 70 on side 0 gives f = 0.4, so the garage trigger sits at centre + (250, 0, 100).
		Box("garage", world, ct.targets3[70], new Vector3(12, 4, 2), true);
		Box("water", world, centre + new Vector3(0, 0, 600), new Vector3(40, 4, 40), true);
		Box("BrigeEnd", world, centre + new Vector3(600, 0, 0), new Vector3(40, 4, 40), true);
	}

	/// <summary>
	/// Goes round the square in four runs of 100 points. For point k, side = k / 100 rounded down,
	/// and f runs from -1 towards 1 along that side. Side 0 is x = +half and side 1 is z = +half,
	/// each swept from one corner to the next, so consecutive points always follow the loop.
	/// </summary>
	static Vector3[] Loop(Vector3 centre, float half)
	{
		Vector3[] loop = new Vector3[400];
		for (int k = 0; k < 400; k++)
		{
			float s = k / 100f;
			int side = (int)s;
			// For example, k = 0 gives f = -1, k = 50 gives f = 0 and k = 99 gives f = 0.98. Each
			// side therefore starts at a corner and stops one step short of the next.
			float f = (s - side) * 2 - 1;
			Vector3 o = side == 0 ? new Vector3(half, 0, f * half) : side == 1 ? new Vector3(-f * half, 0, half) : side == 2 ? new Vector3(-half, 0, -f * half) : new Vector3(f * half, 0, -half);
			loop[k] = centre + o;
		}
		return loop;
	}

	void BuildShop(SellCars sell, Transform world)
	{
		sell.CarsNumber = main.setcar.CarOrder.Length;
		sell.camPos = new Vector3(-500, 3, -12);
		// Five display places 10 m apart from x = -500. Each name text sits 3 m above its car
		// place.
		sell.posToCreate = new Vector3[5];
		sell.posToText = new Vector3[5];
		for (int i = 0; i < 5; i++)
		{
			sell.posToCreate[i] = new Vector3(-500 + 10 * i, 0, 0);
			sell.posToText[i] = new Vector3(-500 + 10 * i, 3, 0);
		}
		sell.text3d = Add<TextMesh>("carTable", world).gameObject;
	}

	/// <summary>
	/// The make action runs at once on the new object, before it is registered under the path, so
	/// the prefab is complete when it is registered.
	/// </summary>
	static GameObject Prefab(string path, Action<GameObject> make)
	{
		GameObject go = new GameObject(path);
		make(go);
		EngineLoop.Register(path, go);
		return go;
	}

	// The prefabs: `car<N>` drivable cars, `<N>` shop display cars, `wheel<N>` rims, `round` stands, `label` name labels.
	void BuildPrefabs(int[] models)
	{
		foreach (int model in models)
		{
			// setCarValues runs on the new prefab for that model, so each car prefab carries its
			// model's values before it is registered.
			Prefab("car" + model, go => { Car(go); main.setcar.setCarValues(model, go); });
			Prefab(model.ToString(), go => go.AddComponent<MeshRenderer>().material = NewMaterial(Color.gray));
		}
		for (int rim = 1; rim <= 20; rim++)
			Prefab("wheel" + rim, go => go.AddComponent<MeshRenderer>());
		Prefab("round", go => go.AddComponent<MeshRenderer>());
		Prefab("label", go => go.AddComponent<TextMesh>());
	}

	/// <summary>
	/// A 1200 kg box car, 1.8 m wide and 4.4 m long, with four wheel objects giving a 1.6 m track
	/// and a 2.6 m wheelbase.
	/// </summary>
	void Car(GameObject go)
	{
		go.tag = "Car";
		go.AddComponent<Rigidbody>().mass = 1200;
		BoxCollider col = go.AddComponent<BoxCollider>();
		col.size = new Vector3(1.8f, 1.4f, 4.4f);
		Drivetrain dr = go.AddComponent<Drivetrain>();
		dr.col = col;
		Axles axles = go.AddComponent<Axles>();
		axles.frontAxle.leftWheel = Obj("wheelFL", go.transform, new Vector3(-.8f, 0, 1.3f)).AddComponent<Wheel>();
		axles.frontAxle.rightWheel = Obj("wheelFR", go.transform, new Vector3(.8f, 0, 1.3f)).AddComponent<Wheel>();
		axles.rearAxle.leftWheel = Obj("wheelRL", go.transform, new Vector3(-.8f, 0, -1.3f)).AddComponent<Wheel>();
		axles.rearAxle.rightWheel = Obj("wheelRR", go.transform, new Vector3(.8f, 0, -1.3f)).AddComponent<Wheel>();
		go.AddComponent<CarDynamics>();
		go.AddComponent<AerodynamicResistance>();
		go.AddComponent<Arcader>();
		go.AddComponent<SoundController>();
		BrakeLights lights = go.AddComponent<BrakeLights>();
		// The body's renderer is assigned this material, and Host.Paint changes the colour through
		// CarMaterial.
		lights.CarMaterial = NewMaterial(Color.red);
		lights.WheelMaterial = NewMaterial(Color.gray);
		lights.body = Obj("body", go.transform);
		lights.body.AddComponent<MeshRenderer>().material = lights.CarMaterial;
		// The touch controller and the mouse controller drive the same drivetrain. The mouse one
		// starts disabled.
		MobileCarController mb = go.AddComponent<MobileCarController>();
		mb.drivetrain = dr;
		mb.throttleButton = Touch("throttle");
		mb.brakeButton = Touch("brake");
		mb.handbrakeButton = Touch("handbrake");
		mb.clutchButton = Touch("clutch");
		mb.Left = Touch("left");
		mb.Right = Touch("right");
		mb.GearUp = Touch("gearup");
		mb.GearDown = Touch("geardown");
		mb.camera = Touch("camera");
		mb.pauseButton = Touch("pause");
		mb.repairButton = Touch("repair");
		mb.AutoManualShifting = Touch("automanual");
		mb.horn = Touch("horn");
		mb.headLight = Touch("headlight");
		// These three take the plain GUITexture, while the others are wrapped in TouchButton
		// objects by Touch.
		mb.shifter = hud["shifter"].GetComponent<GUITexture>();
		mb.analog = hud["analog"].GetComponent<GUITexture>();
		mb.trace = hud["trace"].GetComponent<GUITexture>();
		MouseCarController ai = go.AddComponent<MouseCarController>();
		ai.drivetrain = dr;
		ai.enabled = false;
		go.AddComponent<PhotonView>();
		go.AddComponent<MultiPlayerPosControl>();
	}

	/// <summary>
	/// Wraps the HUD texture of that name. A name missing from hud throws KeyNotFoundException from
	/// the dictionary indexer.
	/// </summary>
	MobileCarController.TouchButton Touch(string name)
	{
		MobileCarController.TouchButton b = new MobileCarController.TouchButton();
		b.texture = hud[name].GetComponent<GUITexture>();
		return b;
	}
}
