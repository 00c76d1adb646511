// Unity's part of the start: the levels (scenes) and the manager prefabs are built here out of the
// game's own classes, with the data the inspector would have held. Positions are given in cells of
// the text grid (a column is 9.6 px, a row 19.2 px of the 1024x576 screen), counted from the parent
// or, for a root object, from the top left of the screen.
using System;
using System.IO;
using UnityEngine;

public static class Game
{
	const float Column = 9.6f / 1024f, Row = 19.2f / 576f;
	static string platform;

	/// <summary>
	/// Registers the levels and loads level 0 at the next Engine.Step. Once per process: the game
	/// keeps static state (InitializeManagers, the singletons, OptionsManager's events).
	/// </summary>
	public static void Boot(string dataDir, string platform)
	{
		Directory.CreateDirectory(dataDir);
		Engine.DataPath = Path.GetFullPath(dataDir);
		Game.platform = platform;
		Engine.RegisterLevel(0, "Init", Init);
		Engine.RegisterLevel(1, "Menu", MainMenuLevel);
		Engine.RegisterLevel(2, "Lobby", Lobby);
		Engine.RegisterLevel(3, "Game", GameLevel);
		Engine.RegisterLevel(4, "Outro", OutroLevel);
		Application.LoadLevel(0);
	}

	#region Helpers

	static GameObject Obj(string name, GameObject parent, float col = 0, float row = 0, float z = 0)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent.transform, false);
		go.transform.localPosition = new Vector3(col * Column, (parent == null ? 1 : 0) - row * Row, z);
		return go;
	}

	static T Add<T>(GameObject go, Action<T> set = null) where T : Component
	{
		T c = go.AddComponent<T>();
		if (set != null) set(c);
		return c;
	}

	static T Add<T>(Component beside, Action<T> set = null) where T : Component { return Add(beside.gameObject, set); }

	static GameObject Prefab<T>(Action<T> set = null, bool view = false) where T : Component
	{
		GameObject prefab = Engine.CreatePrefab(typeof(T).Name);
		Add(prefab, set);
		if (view) prefab.AddComponent<NetworkView>();
		return prefab;
	}

	static GUIText Text(GameObject parent, string name, float col, float row, string text, TextAnchor anchor = TextAnchor.UpperLeft, float alpha = 1f)
	{
		return Add<GUIText>(Obj(name, parent, col, row), t => { t.text = text; t.anchor = anchor; t.color = new Color(1f, 1f, 1f, alpha); });
	}

	// Static text in the scheme's inactive colour.
	static GUIText Label(GameObject parent, float col, float row, string text, TextAnchor anchor = TextAnchor.UpperLeft)
	{
		GUIText t = Text(parent, "Label", col, row, text, anchor);
		Add<PassiveGUIElement>(t);
		return t;
	}

	static GUITexture Texture(GameObject parent, string name, Rect inset, float alpha = 0f)
	{
		return Add<GUITexture>(Obj(name, parent), t => { t.pixelInset = inset; t.color = new Color(0.5f, 0.5f, 0.5f, alpha); });
	}

	static Color C(float r, float g, float b) { return new Color(r, g, b, 1f); }

	// Every level has its camera and its DynamicObjects root.
	static void Common()
	{
		Add<CameraBackground>(Obj("Main Camera", null), b => b.Camera = Add<Camera>(b));
		Add<DynamicObjects>(Obj("DynamicObjects", null));
	}

	static MenuGroup Page(Menu menu, string name, string title)
	{
		MenuGroup page = Add<MenuGroup>(Obj(name, menu.gameObject), g => g.Menu = menu);
		if (title != null) Label(page.gameObject, 4, 2, title);
		page.gameObject.SetActive(false);
		return page;
	}

	// One entry: the word to type (or click), the typed progress in the row below, a description to
	// its right; set fills the callback's inspector fields.
	static MenuEntry Entry<T>(MenuGroup page, string word, float col, float row, string about, Action<T, MenuEntry> set = null, ActivateFor activateFor = ActivateFor.All) where T : MenuEntryCallback
	{
		GameObject go = Obj(word, page.gameObject, col, row);
		MenuEntry entry = go.AddComponent<MenuEntry>();
		entry.TargetText = Add<ScaleText>(Text(go, "Word", 0, 0, word));
		entry.PlayerText = Add<ScaleText>(Text(go, "Typed", 0, 1, string.Empty));
		entry.Active = true;
		entry.ActivateFor = activateFor;
		entry.menuGroup = page;
		if (about != null) Label(go, word.Length + 2, 0, about);
		T callback = go.AddComponent<T>();
		entry.Callback = callback;
		if (set != null) set(callback, entry);
		page.MenuEntries.Add(entry);
		return entry;
	}

	static MenuEntry Open(MenuGroup page, string word, float col, float row, string about, MenuGroup target, ActivateFor activateFor = ActivateFor.All)
	{
		return Entry<MenuAddGroup>(page, word, col, row, about, (c, e) => c.MenuGroup = target, activateFor);
	}

	// Opens a page of server settings: only the authority may, the other side reads "Server setting".
	static MenuEntry Setting(MenuGroup page, string word, float row, string about, MenuGroup target)
	{
		return Entry<MenuAddGroupServer>(page, word, 4, row, about, (c, e) => { c.MenuGroup = target; c.MenuEntry = e; c.InfoText = Text(e.gameObject, "Info", 40, 0, string.Empty); });
	}

	// A display component beside an entry (or anywhere): it writes the GUIText it sits on.
	static T Show<T>(GameObject parent, float col, float row) where T : Component
	{
		return Add<T>(Text(parent, typeof(T).Name, col, row, string.Empty));
	}

	// A page with a text field: the callback gets what is typed when Return is pressed.
	static MenuGroup InputPage<T>(Menu menu, string name, string title, string prompt, Action<T, InputField> set = null, bool forced = true) where T : MenuInputCallback
	{
		MenuGroup page = Page(menu, name, title);
		page.ForceInputEntry = forced;
		Label(page.gameObject, 4, 5, prompt);
		page.InputEntry = InputAt<T>(page.gameObject, 4, 7, set);
		return page;
	}

	static InputEntry InputAt<T>(GameObject parent, float col, float row, Action<T, InputField> set = null) where T : MenuInputCallback
	{
		GameObject go = Obj("Input", parent, col, row);
		InputField field = Add<InputField>(Add<GUIText>(go), f => f.Dependent = true);
		T callback = go.AddComponent<T>();
		if (set != null) set(callback, field);
		return Add<InputEntry>(go, i => { i.InputField = field; i.Callback = callback; });
	}

	static MenuGroup YesNo<T>(Menu menu, string name, string title, Action<T, bool> set) where T : MenuEntryCallback
	{
		MenuGroup page = Page(menu, name, title);
		Entry<T>(page, "yes", 4, 5, null, (c, e) => set(c, true));
		Entry<T>(page, "no", 4, 7, null, (c, e) => set(c, false));
		return page;
	}

	// A page to pick a custom file from a folder of the data folder.
	static MenuGroup FilePage<T>(Menu menu, string name, string title, CustomFileList.FileFolder folder, Action<T, CustomFileList> set) where T : MenuEntryCallback
	{
		MenuGroup page = Page(menu, name, title);
		CustomFileList list = Add<CustomFileList>(Text(page.gameObject, "File", 4, 5, string.Empty), l => l.Folder = folder);
		Entry<MenuCycleCustomFileList>(page, "next", 4, 8, "next file", (c, e) => c.CustomFileList = list);
		Entry<MenuCycleCustomFileList>(page, "previous", 4, 10, "previous file", (c, e) => { c.CustomFileList = list; c.Backwards = true; });
		Entry<T>(page, "use", 4, 12, "use this file", (c, e) => set(c, list));
		Show<DisplayCustomFileHint>(page.gameObject, 4, 15);
		return page;
	}

	// A word target on go: its word, the local player's progress below it, the other's above it.
	static T Word<T>(GameObject go) where T : WordTarget
	{
		T word = go.AddComponent<T>();
		word.TargetText = Add<ScaleText>(Text(go, "Word", 0, 0, string.Empty, TextAnchor.UpperCenter));
		word.PlayerTexts = new[] { Add<ScaleText>(Text(go, "Local", 0, 1, string.Empty, TextAnchor.UpperCenter)), Add<ScaleText>(Text(go, "Remote", 0, -1, string.Empty, TextAnchor.UpperCenter)) };
		return word;
	}

	static string[] ModeNames = { "Attention", "Creativity", "Guess", "Lines", "Projectiles" };

	#endregion

	#region Level 0: the managers and the intro

	static void Init()
	{
		Common();
		Add<InitializeManagers>(Obj("Managers", null, 0, 30), m => m.Managers = Managers());

		Intro intro = Add<Intro>(Obj("Intro", null), i => i.IntroMusic = new AudioClip("intro"));
		intro.AnimationSpecs = new[]
		{
			new WordAnimation.AnimationSpec { Word = "typing", Start = 0.5f, DurationLocal = 1.2f, DurationRemote = 1.5f, WordTarget = Word<WordTargetMenu>(Obj("Typing", intro.gameObject, 53, 11)) },
			new WordAnimation.AnimationSpec { Word = "duel", Start = 1.5f, DurationLocal = 1.1f, DurationRemote = 0.9f, WordTarget = Word<WordTargetMenu>(Obj("Duel", intro.gameObject, 53, 15)) },
		};
		intro.AppearSpecs = new[] { new WordAnimation.AppearSpec { Word = "press any key", Start = 3.5f, WordTarget = Word<WordTargetMenu>(Obj("Key", intro.gameObject, 53, 22)) } };
		Add<InitialisationFinished>(Obj("InitialisationFinished", null), f => { f.delay = 6f; f.LevelToLoad = "Menu"; });
	}

	static GameObject[] Managers()
	{
		Globals.ColorScheme scheme(Color active, Color inactive, Color shadow, Color background) { return new Globals.ColorScheme { ActiveColor = active, InactiveColor = inactive, ShadowColor = shadow, BackgroundColor = background }; }
		Globals.PlayerColorScheme players(Color local, Color remote) { return new Globals.PlayerColorScheme { LocalColor = local, RemoteColor = remote }; }
		string dict(string file) { return File.ReadAllText(Path.Combine("/usr/share/dict", file)); }

		return new[]
		{
			Prefab<Globals>(g =>
			{
				g.DefaultFont = new Font("Default");
				g.Platform = platform + "-linux";
				// White, Black, Solarized, Lunarized (ColorSchemeName's order).
				g.ColorSchemes = new[]
				{
					scheme(C(0.1f, 0.1f, 0.1f), C(0.55f, 0.55f, 0.55f), C(0.85f, 0.85f, 0.85f), C(1f, 1f, 1f)),
					scheme(C(0.95f, 0.95f, 0.95f), C(0.5f, 0.5f, 0.5f), C(0.2f, 0.2f, 0.2f), C(0f, 0f, 0f)),
					scheme(C(0.027f, 0.212f, 0.259f), C(0.576f, 0.631f, 0.631f), C(0.933f, 0.91f, 0.835f), C(0.992f, 0.965f, 0.89f)),
					scheme(C(0.933f, 0.91f, 0.835f), C(0.345f, 0.431f, 0.459f), C(0.027f, 0.212f, 0.259f), C(0f, 0.169f, 0.212f)),
				};
				// Green-orange, Purple-yellow, Orange-yellow, Blue-red, Magenta-violet (PlayerColorSchemeName's order).
				g.PlayerColorSchemes = new[]
				{
					players(C(0.2f, 0.75f, 0.2f), C(1f, 0.55f, 0f)),
					players(C(0.6f, 0.2f, 0.8f), C(0.95f, 0.85f, 0.1f)),
					players(C(1f, 0.55f, 0f), C(0.95f, 0.85f, 0.1f)),
					players(C(0.2f, 0.4f, 1f), C(0.9f, 0.15f, 0.15f)),
					players(C(0.9f, 0.1f, 0.6f), C(0.5f, 0.2f, 0.9f)),
				};
			}),
			Prefab<OptionsManager>(null, true),
			Prefab<StoredOptionsManager>(),
			Prefab<RemoteOptionsManager>(),
			Prefab<FileSystemManager>(),
			// British, American, German: the order GetDictionaryName gives them.
			Prefab<DictionaryManager>(d => d.defaultFiles = new[] { new TextAsset(dict("british-english")), new TextAsset(dict("american-english")), new TextAsset(dict("ngerman")) }),
			Prefab<SchedulingManager>(),
			Prefab<EffectsManager>(EffectsPrefabs, true),
			Prefab<GUIManager>(GUIPrefabs),
			Prefab<InputManager>(),
			Prefab<MetricsManager>(),
			Prefab<StatisticsAPIManager>(s => s.implementation = Implementation(s.gameObject), true),
			Prefab<Loader>(null, true),
			Prefab<NetworkManager>(null, true),
			Prefab<GameController>(g => g.modes = Modes(g.gameObject), true),
			Prefab<AIManager>(a =>
			{
				a.AIPlayerPrefab = Prefab<AIPlayer>().GetComponent<AIPlayer>();
				a.AIPlayerLinesPrefab = Prefab<AIPlayerLines>().GetComponent<AIPlayerLines>();
				a.AIPlayerProjectilesPrefab = Prefab<AIPlayerProjectiles>().GetComponent<AIPlayerProjectiles>();
			}),
			Prefab<ScreenManager>(),
			Prefab<ScreenshotCapture>(),
			// The managers sit at the origin (bottom left), so the notice is placed by its pixel offset.
			Prefab<TransmissionNotice>(t => Add<GUIText>(t, g => { g.anchor = TextAnchor.UpperCenter; g.pixelOffset = new Vector2(512f, 576f - 2 * 19.2f); g.color = new Color(1f, 1f, 1f, 0f); })),
			Prefab<WordTargetManager>(w => w.WordTargetPrefab = WordPrefab(), true),
		};
	}

	static StatisticsImplementation Implementation(GameObject manager)
	{
		StatisticsImplementation implementation;
		if (platform == "steam") implementation = Add<SteamStatistics>(manager, s => { s.SteamManagerObject = Obj("SteamManager", manager); Add<SteamManager>(s.SteamManagerObject); s.SteamManagerObject.SetActive(false); });
		else if (platform == "gamejolt") implementation = Add<GameJoltStatistics>(manager, g => { g.userName = string.Empty; g.userToken = string.Empty; });
		else if (platform == "kongregate") implementation = Add<KongregateStatistics>(manager);
		else implementation = Add<StatisticsImplementation>(manager);
		// StatisticsAPIManager enables it in its Start.
		implementation.enabled = false;
		return implementation;
	}

	static WordTargetGame wordPrefab;

	static WordTargetGame WordPrefab()
	{
		if (wordPrefab == null)
		{
			GameObject prefab = Engine.CreatePrefab("WordTarget");
			prefab.AddComponent<NetworkView>();
			wordPrefab = Word<WordTargetGame>(prefab);
		}
		return wordPrefab;
	}

	static GameObject TextPrefab(string name, int fontSize = 0)
	{
		return Add<GUIText>(Engine.CreatePrefab(name), t => { t.anchor = TextAnchor.MiddleCenter; t.fontSize = fontSize; }).gameObject;
	}

	static void EffectsPrefabs(EffectsManager e)
	{
		e.dummyPrefab = Engine.CreatePrefab("SoundDummy");
		e.dummyPrefab.AddComponent<AudioSource>();
		foreach (System.Reflection.FieldInfo f in typeof(EffectsManager).GetFields())
			if (f.FieldType == typeof(AudioClip)) f.SetValue(e, new AudioClip(f.Name));

		ParticleEffect particles = Add<ParticleEffect>(Engine.CreatePrefab("ParticleEffect"));
		particles.gameObject.AddComponent<ParticleSystem>();
		Add<Vanish>(particles, v => v.vanishAfterSecs = 1f);
		e.CharProjectileToWord = Add<CharProjectileToWord>(TextPrefab("CharProjectileToWord"), p => p.ParticleEffect = particles);
		e.CharProjectileToPosition = Add<CharProjectileToPosition>(TextPrefab("CharProjectileToPosition"), p => p.ParticleEffect = particles);
		// A GUIText has no renderer to become invisible, so the flown word vanishes once it arrived.
		e.WordProjectile = Add<WordProjectile>(TextPrefab("WordProjectile"));
		Add<Vanish>(e.WordProjectile, v => v.vanishAfterSecs = 1.5f);
		e.WordShrink = Add<WordShrink>(TextPrefab("WordShrink", 16));
		e.BackgroundAnimationChar = Add<BackgroundAnimationChar>(TextPrefab("BackgroundAnimationChar"));
		e.BackgroundAnimationChar.transform.position = new Vector3(0f, 0f, -10f);
	}

	static void GUIPrefabs(GUIManager g)
	{
		// Its own GUIText measures texts (GetScreenRect), switched off between measurements.
		Add<GUIText>(g, t => t.enabled = false);
		g.ScorePrefab = Add<RisingText>(TextPrefab("ScoreRisingText"));
		g.ComboPrefab = Add<RisingText>(TextPrefab("ComboRisingText"));
		g.WordTargetGame = WordPrefab();
		T crosshair<T>(string name) where T : Crosshair
		{
			GameObject go = Obj(name, g.gameObject, 0, 0, 3f);
			return Add<T>(go, c => c.GuiTextureObject = Texture(go, "Texture", new Rect(-512f, -288f, 1024f, 576f)).gameObject);
		}
		g.MovingCrosshair = crosshair<MovingCrosshair>("MovingCrosshair");
		g.ZeroingCrosshair = crosshair<ZeroingCrosshair>("ZeroingCrosshair");
		g.MovingCrosshairMenu = crosshair<MovingCrosshairMenu>("MovingCrosshairMenu");
		g.ZeroingCrosshairMenu = crosshair<ZeroingCrosshairMenu>("ZeroingCrosshairMenu");
	}

	// The modes in id order (GameMode.ATTENTION_ID .. PROJECTILES_ID), each with its NetworkView.
	static GameMode[] Modes(GameObject controller)
	{
		InputField field = Add<InputField>(Add<GUIText>(Engine.CreatePrefab("InputField"), t => t.anchor = TextAnchor.LowerCenter));
		FieldIndicator fieldIndicator = Add<FieldIndicator>(Engine.CreatePrefab("FieldIndicator"), f =>
		{
			f.gameObject.AddComponent<NetworkView>();
			f.ScaleTexture = Add<ScaleTexture>(f);
			f.GetComponent<GUITexture>().pixelInset = new Rect(-40f, -40f, 80f, 80f);
		});
		LineIndicator lineIndicator = Add<LineIndicator>(Engine.CreatePrefab("LineIndicator"), l =>
		{
			l.gameObject.AddComponent<NetworkView>();
			l.TextureHoriz = new Texture2D(1, 1);
			l.TextureVert = new Texture2D(1, 1);
			l.TextureDiag = new Texture2D(1, 1);
			l.Direction1 = Texture(l.gameObject, "Direction1", new Rect(-4f, -4f, 8f, 8f));
			l.Direction2 = Texture(l.gameObject, "Direction2", new Rect(-4f, -4f, 8f, 8f));
		});
		Network.RegisterPrefab(fieldIndicator.gameObject);
		Network.RegisterPrefab(lineIndicator.gameObject);

		T mode<T>(int id, Action<T> set = null) where T : GameMode
		{
			GameObject go = Obj(ModeNames[id], controller);
			go.AddComponent<NetworkView>();
			return Add<T>(go, m => { m.ModeName = ModeNames[id]; if (set != null) set(m); });
		}
		return new GameMode[]
		{
			mode<GameModeAttention>(0),
			mode<GameModeCreativity>(1, m => m.InputFieldPrefab = field),
			mode<GameModeGuess>(2, m => m.InputFieldPrefab = field),
			mode<GameModeLines>(3, m => { m.FieldIndicatorPrefab = fieldIndicator; m.LineIndicatorPrefab = lineIndicator; }),
			mode<GameModeProjectiles>(4, m => m.InputFieldPrefab = field),
		};
	}

	#endregion
}
