// Unity's part of the start: the levels (scenes) and the manager prefabs are built here out of the
// game's own classes, with the data the inspector would have held. Positions are given in cells of
// the text grid (a column is 9.6 px, a row 19.2 px of the 1024x576 screen, rows 0-28 used), counted
// from the parent or, for a root object, from the top left of the screen.
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Builds every scene and manager prefab in code through Unity's API. All of its state is static,
/// so the builders below share the platform string, the login flag and the cached word prefab for
/// the whole process.
/// </summary>
public static class Game
{
	/// <summary>
	/// Cells are turned into fractions of the screen, the viewport units a GUIText's position uses.
	/// Column 53 gives 53 × 9.6 / 1024 ≈ 0.497, about the middle. Row 28 gives 28 × 19.2 / 576 ≈
	/// 0.933 down from the top.
	/// </summary>
	const float Column = 9.6f / 1024f, Row = 19.2f / 576f;
	/// <summary>
	/// Set once by Boot and read later by Managers (the Globals platform string), Implementation
	/// (which statistics back end is built) and MainMenuLevel (the Game Jolt login check).
	/// </summary>
	static string platform;
	/// <summary>
	/// Kept across loads of the Menu level, so only the first main menu of the process is hidden
	/// for the Game Jolt login panel.
	/// </summary>
	static bool loginPanelShown;

	/// <summary>
	/// Registers the levels and loads level 0 at the next Engine.Step. Once per process: the game
	/// keeps static state (InitializeManagers, the singletons, OptionsManager's events).
	/// </summary>
	public static void Boot(string dataDir, string platform)
	{
		// Makes the data folder if it is missing; an existing folder is left as it is, so a second
		// start on the same folder works.
		Directory.CreateDirectory(dataDir);
		// Resolved against the current directory now, so the stored path stays absolute whatever
		// the working directory becomes later.
		Engine.DataPath = Path.GetFullPath(dataDir);
		// Qualified because the parameter of the same name hides the static field.
		Game.platform = platform;
		// The names given here are the strings that MenuLoadScene.Level and
		// InitialisationFinished.LevelToLoad use below ("Menu", "Outro"), so a rename must change
		// both places.
		Engine.RegisterLevel(0, "Init", Init);
		Engine.RegisterLevel(1, "Menu", MainMenuLevel);
		Engine.RegisterLevel(2, "Lobby", Lobby);
		Engine.RegisterLevel(3, "Game", GameLevel);
		Engine.RegisterLevel(4, "Outro", OutroLevel);
		// Only level 0 is requested here; the Init builder runs when the engine processes the
		// load.
		Application.LoadLevel(0);
	}

	#region Helpers

	/// <summary>
	/// Makes an object at a cell position. With no parent, y starts at 1 (the top of the screen)
	/// and goes down by rows. With a parent, the position is an offset from it, because SetParent
	/// is called with worldPositionStays false.
	/// </summary>
	static GameObject Obj(string name, GameObject parent, float col = 0, float row = 0, float z = 0)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent.transform, false);
		// Worked example: a root at row 14 gets y = 1 − 14 × 19.2 / 576 ≈ 0.533. A child at row 1
		// gets y ≈ −0.033, one row below its parent. A negative row moves it up.
		go.transform.localPosition = new Vector3(col * Column, (parent == null ? 1 : 0) - row * Row, z);
		return go;
	}

	/// <summary>
	/// The setter runs right after AddComponent and before the component is returned, so the
	/// callers can wire fields in one expression.
	/// </summary>
	static T Add<T>(GameObject go, Action<T> set = null) where T : Component
	{
		T c = go.AddComponent<T>();
		if (set != null) set(c);
		return c;
	}

	/// <summary>
	/// Adds the new component to the same GameObject as the given component, not to a child.
	/// </summary>
	static T Add<T>(Component beside, Action<T> set = null) where T : Component { return Add(beside.gameObject, set); }

	/// <summary>
	/// The prefab is named after the component type. The NetworkView is added only after the setter
	/// has run, so a setter cannot find it on the prefab.
	/// </summary>
	static GameObject Prefab<T>(Action<T> set = null, bool view = false) where T : Component
	{
		GameObject prefab = Engine.CreatePrefab(typeof(T).Name);
		Add(prefab, set);
		if (view) prefab.AddComponent<NetworkView>();
		return prefab;
	}

	/// <summary>
	/// Text is always white, with the given alpha. The game over screen and the menu progress pass
	/// 0 so that those texts start invisible.
	/// </summary>
	static GUIText Text(GameObject parent, string name, float col, float row, string text, TextAnchor anchor = TextAnchor.UpperLeft, float alpha = 1f)
	{
		return Add<GUIText>(Obj(name, parent, col, row), t => { t.text = text; t.anchor = anchor; t.color = new Color(1f, 1f, 1f, alpha); });
	}

	// Static text in the scheme's inactive colour.
	static GUIText Label(GameObject parent, float col, float row, string text, TextAnchor anchor = TextAnchor.UpperLeft)
	{
		// The object is always named "Label". Callers tell labels apart only by position and
		// parent.
		GUIText t = Text(parent, "Label", col, row, text, anchor);
		Add<PassiveGUIElement>(t);
		return t;
	}

	static GUITexture Texture(GameObject parent, string name, Rect inset)
	{
		// The texture starts grey and fully transparent. pixelInset is in screen pixels, measured
		// from the object's position, so root objects at row 0 use negative y values to reach down
		// from the top.
		return Add<GUITexture>(Obj(name, parent), t => { t.pixelInset = inset; t.color = new Color(0.5f, 0.5f, 0.5f, 0f); });
	}

	/// <summary>
	/// Opaque colour; used for the scheme tables in Managers.
	/// </summary>
	static Color C(float r, float g, float b) { return new Color(r, g, b, 1f); }

	// Every level has its camera and its DynamicObjects root.
	static void Common()
	{
		// The Camera is added inside the setter, so the CameraBackground's Camera field always
		// points at the camera on the same object.
		Add<CameraBackground>(Obj("Main Camera", null), b => b.Camera = Add<Camera>(b));
		// A root object with no offset. Each level gets a fresh one because Common runs in every
		// level builder.
		Add<DynamicObjects>(Obj("DynamicObjects", null));
	}

	// Pages stand side by side: each page opened from another one starts a column further right.
	const float D0 = 1, D1 = 21, D2 = 42, D3 = 64, D4 = 85;

	/// <summary>
	/// Pages are children of the menu object at row 0 and at the given column, so everything placed
	/// on a page is counted from the page's column.
	/// </summary>
	static MenuGroup Page(Menu menu, string name, string title, float col)
	{
		MenuGroup page = Add<MenuGroup>(Obj(name, menu.gameObject, col, 0), g => g.Menu = menu);
		// The title sits at row 2. A null title (game over, credits) adds no label at all.
		if (title != null) Label(page.gameObject, 0, 2, title);
		// Every page starts inactive. Which page appears first is left to the Menu through
		// InitialMenuGroup.
		page.gameObject.SetActive(false);
		return page;
	}

	// One entry: the word to type (or click) and the typed progress in the row below; set fills the
	// callback's inspector fields.
	static MenuEntry Entry<T>(MenuGroup page, float col, float row, string word, Action<T, MenuEntry> set = null, ActivateFor activateFor = ActivateFor.All, GameObject callbackOn = null) where T : MenuEntryCallback
	{
		// The entry object is named after its word and placed relative to the page. Its two texts
		// are children at rows 0 and 1 of the entry.
		GameObject go = Obj(word, page.gameObject, col, row);
		MenuEntry entry = go.AddComponent<MenuEntry>();
		entry.TargetText = Add<ScaleText>(Text(go, "Word", 0, 0, word));
		entry.PlayerText = Add<ScaleText>(Text(go, "Typed", 0, 1, string.Empty));
		// Marked active here. Which entries are actually offered is then decided by ActivateFor
		// (All, Free, Singleplayer, Multiplayer, None).
		entry.Active = true;
		entry.ActivateFor = activateFor;
		// Set both ways: the entry knows its page here, and the page lists the entry at the end of
		// this method.
		entry.menuGroup = page;
		// The callback normally sits on the entry's own object. callbackOn puts it elsewhere, as
		// with MenuErrorOk, which goes on the menu root.
		T callback = (callbackOn ?? go).AddComponent<T>();
		entry.Callback = callback;
		// The setter runs after Callback is assigned and receives the entry too, so it can set
		// Repeatable or pass the entry on to the callback.
		if (set != null) set(callback, entry);
		// Entries are added to the page in the order they are built.
		page.MenuEntries.Add(entry);
		return entry;
	}

	/// <summary>
	/// The short form for entries in a page's left column (column 0).
	/// </summary>
	static MenuEntry Entry<T>(MenuGroup page, float row, string word, Action<T, MenuEntry> set = null, ActivateFor activateFor = ActivateFor.All) where T : MenuEntryCallback
	{
		return Entry(page, 0, row, word, set, activateFor);
	}

	static MenuEntry Open(MenuGroup page, float row, string word, MenuGroup target)
	{
		// The callback stores the target page. The target is built by the caller before this call,
		// so pages must exist before the entries that open them.
		return Entry<MenuAddGroup>(page, row, word, (c, e) => c.MenuGroup = target);
	}

	// "Server setting" (or why an entry is locked) goes in the row below the word.
	static GUIText Info(MenuEntry entry)
	{
		// Column 2 of the row below the word, the same row as the typed progress but shifted two
		// columns right.
		return Text(entry.gameObject, "Info", 2, 1, string.Empty);
	}

	// Opens a page of server settings: only the authority may.
	static MenuEntry Setting(MenuGroup page, float row, string word, MenuGroup target)
	{
		// The entry itself and a fresh Info text are handed to the callback along with the target
		// page, so the callback can change the entry and write its reason there.
		return Entry<MenuAddGroupServer>(page, row, word, (c, e) => { c.MenuGroup = target; c.MenuEntry = e; c.InfoText = Info(e); });
	}

	// A display component: it writes the GUIText it sits on.
	static T Show<T>(GameObject parent, float col, float row, TextAnchor anchor = TextAnchor.UpperLeft) where T : Component
	{
		// The object takes the component's type name. The display gets an empty GUIText, which it
		// fills itself.
		return Add<T>(Text(parent, typeof(T).Name, col, row, string.Empty, anchor));
	}

	// A page with a text field: the callback gets what is typed when Return is pressed.
	static MenuGroup InputPage<T>(Menu menu, string name, string title, float col, string prompt, Action<T, InputField> set) where T : MenuInputCallback
	{
		// The prompt sits at row 5 and the input at row 7; the page's own title stays at row 2.
		MenuGroup page = Page(menu, name, title, col);
		Label(page.gameObject, 0, 5, prompt);
		page.InputEntry = InputAt(page.gameObject, 0, 7, set);
		return page;
	}

	/// <summary>
	/// The GUIText, InputField, callback and InputEntry all share one object named "Input".
	/// </summary>
	static InputEntry InputAt<T>(GameObject parent, float col, float row, Action<T, InputField> set) where T : MenuInputCallback
	{
		GameObject go = Obj("Input", parent, col, row);
		// Dependent is set to true on every field built here.
		InputField field = Add<InputField>(Add<GUIText>(go), f => f.Dependent = true);
		T callback = go.AddComponent<T>();
		set(callback, field);
		// The InputEntry is added last and joins the field to the callback. Callers either store
		// it on a page or use it as the lobby's chat input.
		return Add<InputEntry>(go, i => { i.InputField = field; i.Callback = callback; });
	}

	// A page of choices, a word every other row; set gets the index of the word.
	static MenuGroup Choices<T>(Menu menu, string name, string title, float col, string[] words, Action<T, MenuEntry, int> set) where T : MenuEntryCallback
	{
		MenuGroup page = Page(menu, name, title, col);
		// Words go at rows 5, 7, 9 and on. Four words fill rows 5 to 11, so a caller can put one
		// more entry at row 13, as the colour page does with "custom".
		for (int i = 0; i < words.Length; i++)
		{
			// A fresh copy on each pass. A C# for loop shares one variable, so capturing i itself
			// would give every lambda the final value, words.Length.
			int index = i;
			Entry<T>(page, 5 + 2 * i, words[i], (c, e) => set(c, e, index));
		}
		return page;
	}

	static MenuGroup YesNo<T>(Menu menu, string name, string title, float col, Action<T, MenuEntry, bool> set) where T : MenuEntryCallback
	{
		// "yes" is index 0 and gives true; "no" gives false.
		return Choices<T>(menu, name, title, col, new[] { "yes", "no" }, (c, e, i) => set(c, e, i == 0));
	}

	// A page to pick a custom file from a folder of the data folder.
	static MenuGroup FilePage<T>(Menu menu, string name, string title, float col, CustomFileList.FileFolder folder, Action<T, CustomFileList> set) where T : MenuEntryCallback
	{
		MenuGroup page = Page(menu, name, title, col);
		// The chosen file's name sits at row 4. The list is shared by the three entries below, so
		// "next" and "previous" move the same selection that "use" hands over.
		CustomFileList list = Add<CustomFileList>(Text(page.gameObject, "File", 0, 4, string.Empty), l => l.Folder = folder);
		Entry<MenuCycleCustomFileList>(page, 6, "next", (c, e) => { c.CustomFileList = list; e.Repeatable = true; });
		Entry<MenuCycleCustomFileList>(page, 8, "previous", (c, e) => { c.CustomFileList = list; c.Backwards = true; e.Repeatable = true; });
		// The callback gets the list object, not a file. It reads the current choice from the
		// list.
		Entry<T>(page, 10, "use", (c, e) => set(c, list));
		// Column 1 − col cancels the page's offset, so the hint always lands at column 1 of the
		// menu. For a page at D4 = 85, 85 + (1 − 85) = 1. Row 26 keeps it near the bottom.
		Show<DisplayCustomFileHint>(page.gameObject, 1 - col, 26);
		return page;
	}

	// A word target on go: its word, the local player's progress below it, the other's above it.
	static T Word<T>(GameObject go) where T : WordTarget
	{
		// The component is added to the given object itself. Its three centred texts are children
		// in rows 0, 1 and −1.
		T word = go.AddComponent<T>();
		word.TargetText = Add<ScaleText>(Text(go, "Word", 0, 0, string.Empty, TextAnchor.UpperCenter));
		// Index 0 is the local player's progress (row 1, below the word) and index 1 is the remote
		// player's (row −1, above it).
		word.PlayerTexts = new[] { Add<ScaleText>(Text(go, "Local", 0, 1, string.Empty, TextAnchor.UpperCenter)), Add<ScaleText>(Text(go, "Remote", 0, -1, string.Empty, TextAnchor.UpperCenter)) };
		return word;
	}

	// A word of the intro or the credits, centred in its row.
	static WordTargetMenu MenuWord(GameObject parent, string name, float row)
	{
		// Column 53 is 508.8 px, close to the screen's middle at 512, and the upper-centre anchor
		// of Word centres the text there.
		return Word<WordTargetMenu>(Obj(name, parent, 53, row));
	}

	/// <summary>
	/// Index = mode id: Modes builds mode i under ModeNames[i], and the lobby and game menus send
	/// the chosen index as the mode.
	/// </summary>
	static string[] ModeNames = { "Attention", "Creativity", "Guess", "Lines", "Projectiles" };
	/// <summary>
	/// The same names in lower case, used as the words typed in the mode menus.
	/// </summary>
	static string[] ModeWords = Array.ConvertAll(ModeNames, n => n.ToLowerInvariant());

	#endregion

	#region Level 0: the managers and the intro

	/// <summary>
	/// Builds level 0: the manager prefabs, the common objects, the intro animation and a timer
	/// that moves on to the main menu.
	/// </summary>
	static void Init()
	{
		// Row 30 is 30 × 19.2 = 576 px, the whole screen height, so the root lands at y = 1 − 1 =
		// 0: the bottom-left origin that the TransmissionNotice offset relies on.
		Add<InitializeManagers>(Obj("Managers", null, 0, 30), m => m.Managers = Managers());
		Common();

		// The clip is named "intro". Clips made here and in EffectsPrefabs are all created from a
		// name only.
		Intro intro = Add<Intro>(Obj("Intro", null), i => i.IntroMusic = new AudioClip("intro"));
		// Start times are in seconds. Each word has one duration for the local player's typing and
		// another for the remote one's.
		intro.AnimationSpecs = new[]
		{
			new WordAnimation.AnimationSpec { Word = "typing", Start = 0.5f, DurationLocal = 1.2f, DurationRemote = 1.5f, WordTarget = MenuWord(intro.gameObject, "Typing", 11) },
			new WordAnimation.AnimationSpec { Word = "duel", Start = 1.5f, DurationLocal = 1.1f, DurationRemote = 0.9f, WordTarget = MenuWord(intro.gameObject, "Duel", 15) },
		};
		// After the two typed words, "press any key" appears at 3.5 s in row 22, below "typing"
		// (row 11) and "duel" (row 15).
		intro.AppearSpecs = new[] { new WordAnimation.AppearSpec { Word = "press any key", Start = 3.5f, WordTarget = MenuWord(intro.gameObject, "Key", 22) } };
		// The next level is named by its registered string, "Menu", and follows after 6 s.
		Add<InitialisationFinished>(Obj("InitialisationFinished", null), f => { f.delay = 6f; f.LevelToLoad = "Menu"; });
	}

	/// <summary>
	/// Returns the manager prefabs in array order; the comment inside notes the Awake order the
	/// array must keep.
	/// </summary>
	static GameObject[] Managers()
	{
		// Field order matters: scheme(active, inactive, shadow, background). Each table entry
		// below is given in that order.
		Globals.ColorScheme scheme(Color active, Color inactive, Color shadow, Color background) { return new Globals.ColorScheme { ActiveColor = active, InactiveColor = inactive, ShadowColor = shadow, BackgroundColor = background }; }
		Globals.PlayerColorScheme players(Color local, Color remote) { return new Globals.PlayerColorScheme { LocalColor = local, RemoteColor = remote }; }
		// The dictionaries are read from the system word list folder when the managers are built.
		// File.ReadAllText throws if a file is missing there, which ends the build of the whole
		// array.
		string dict(string file) { return File.ReadAllText(Path.Combine("/usr/share/dict", file)); }

		return new[]
		{
			Prefab<Globals>(g =>
			{
				// The font is created from a name only, like the clips and text assets here.
				g.DefaultFont = new Font("Default");
				// The statistics choice in Implementation uses the bare platform; only Globals
				// gets the "-linux" suffix.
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
			// Awake order: the options need the file system, the rest need the options.
			Prefab<FileSystemManager>(),
			Prefab<SchedulingManager>(),
			Prefab<OptionsManager>(null, true),
			Prefab<StoredOptionsManager>(),
			Prefab<RemoteOptionsManager>(),
			// British, American, German: the order GetDictionaryName gives them.
			Prefab<DictionaryManager>(d => d.defaultFiles = new[] { new TextAsset(dict("british-english")), new TextAsset(dict("american-english")), new TextAsset(dict("ngerman")) }),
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
				// Each AI player is its own prefab, named after its type. Only the component
				// reference is stored on the manager.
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

	/// <summary>
	/// Chooses the statistics back end from the platform string. Anything other than steam,
	/// gamejolt or kongregate gets the base StatisticsImplementation.
	/// </summary>
	static StatisticsImplementation Implementation(GameObject manager)
	{
		// Assigned on every branch below, so the disable at the end always has a component to act
		// on.
		StatisticsImplementation implementation;
		// For Steam, a child SteamManager object is created and then deactivated right away, so
		// its components do not run until something activates it.
		if (platform == "steam") implementation = Add<SteamStatistics>(manager, s => { s.SteamManagerObject = Obj("SteamManager", manager); Add<SteamManager>(s.SteamManagerObject); s.SteamManagerObject.SetActive(false); });
		else if (platform == "gamejolt") implementation = Add<GameJoltStatistics>(manager, g => { g.userName = string.Empty; g.userToken = string.Empty; });
		else if (platform == "kongregate") implementation = Add<KongregateStatistics>(manager);
		else implementation = Add<StatisticsImplementation>(manager);
		// StatisticsAPIManager enables it in its Start.
		implementation.enabled = false;
		// Added to the manager prefab itself, next to StatisticsAPIManager.
		return implementation;
	}

	/// <summary>
	/// One word-target prefab, shared by GUIManager and WordTargetManager.
	/// </summary>
	static WordTargetGame wordPrefab;

	/// <summary>
	/// Creates the prefab on first use and returns the same one afterwards. This way
	/// GUIManager.WordTargetGame and WordTargetManager.WordTargetPrefab hold one object, not two
	/// prefabs both named "WordTarget".
	/// </summary>
	static WordTargetGame WordPrefab()
	{
		if (wordPrefab == null)
		{
			// Unlike Prefab<T>, the NetworkView is added before the word component.
			GameObject prefab = Engine.CreatePrefab("WordTarget");
			prefab.AddComponent<NetworkView>();
			wordPrefab = Word<WordTargetGame>(prefab);
		}
		return wordPrefab;
	}

	static GameObject TextPrefab(string name, int fontSize = 0)
	{
		// Centred text prefab. A fontSize of 0 is passed on unchanged; only WordShrink asks for an
		// explicit size, 16.
		return Add<GUIText>(Engine.CreatePrefab(name), t => { t.anchor = TextAnchor.MiddleCenter; t.fontSize = fontSize; }).gameObject;
	}

	static void EffectsPrefabs(EffectsManager e)
	{
		// A bare object, with no components added here.
		e.dummyPrefab = Engine.CreatePrefab("SoundDummy");
		// Reflection fills every public field of type AudioClip with a clip named after the field.
		// A new clip field on EffectsManager is therefore filled without a change here.
		foreach (System.Reflection.FieldInfo f in typeof(EffectsManager).GetFields())
			if (f.FieldType == typeof(AudioClip)) f.SetValue(e, new AudioClip(f.Name));

		// A single particle prefab, shared by both character projectiles, which vanishes 1 s after
		// it appears.
		ParticleEffect particles = Add<ParticleEffect>(Engine.CreatePrefab("ParticleEffect"));
		particles.gameObject.AddComponent<ParticleSystem>();
		Add<Vanish>(particles, v => v.vanishAfterSecs = 1f);
		e.CharProjectileToWord = Add<CharProjectileToWord>(TextPrefab("CharProjectileToWord"), p => p.ParticleEffect = particles);
		e.CharProjectileToPosition = Add<CharProjectileToPosition>(TextPrefab("CharProjectileToPosition"), p => p.ParticleEffect = particles);
		// A GUIText has no renderer to become invisible, so the flown word vanishes once it arrived.
		e.WordProjectile = Add<WordProjectile>(TextPrefab("WordProjectile"));
		Add<Vanish>(e.WordProjectile, v => v.vanishAfterSecs = 1.5f);
		// The only text prefab here with an explicit font size.
		e.WordShrink = Add<WordShrink>(TextPrefab("WordShrink", 16));
		e.BackgroundAnimationChar = Add<BackgroundAnimationChar>(TextPrefab("BackgroundAnimationChar"));
		// Set on the prefab's transform, so the background characters start from z −10.
		e.BackgroundAnimationChar.transform.position = new Vector3(0f, 0f, -10f);
	}

	/// <summary>
	/// Fills GUIManager's prefab fields and builds its four crosshairs as children of the manager.
	/// </summary>
	static void GUIPrefabs(GUIManager g)
	{
		// Its own GUIText measures texts (GetScreenRect), switched off between measurements.
		Add<GUIText>(g, t => t.enabled = false);
		// The score and combo rising texts are separate prefabs with separate names, though both
		// are built the same way.
		g.ScorePrefab = Add<RisingText>(TextPrefab("ScoreRisingText"));
		g.ComboPrefab = Add<RisingText>(TextPrefab("ComboRisingText"));
		// The same cached prefab that WordTargetManager receives.
		g.WordTargetGame = WordPrefab();
		T crosshair<T>(string name) where T : Crosshair
		{
			// z = 3 puts the crosshairs into the stacking order next to the game level's layers
			// (game over at 4, menu at 5, menu progress at 6).
			GameObject go = Obj(name, g.gameObject, 0, 0, 3f);
			// The texture's inset is 1024 × 576 px centred on its object: −512 and −288 are half
			// the width and half the height.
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
		// One input field prefab, shared by the Creativity, Guess and Projectiles modes.
		InputField field = Add<InputField>(Add<GUIText>(Engine.CreatePrefab("InputField"), t => t.anchor = TextAnchor.LowerCenter));
		FieldIndicator fieldIndicator = Prefab<FieldIndicator>(f =>
		{
			f.ScaleTexture = Add<ScaleTexture>(f);
			// An 80 × 80 px texture centred on the indicator's position.
			f.GetComponent<GUITexture>().pixelInset = new Rect(-40f, -40f, 80f, 80f);
		}, true).GetComponent<FieldIndicator>();
		LineIndicator lineIndicator = Prefab<LineIndicator>(l =>
		{
			// Three 1 × 1 textures as placeholders for the three line directions. Each direction
			// marker is a centred 8 × 8 px texture.
			l.TextureHoriz = new Texture2D(1, 1);
			l.TextureVert = new Texture2D(1, 1);
			l.TextureDiag = new Texture2D(1, 1);
			l.Direction1 = Texture(l.gameObject, "Direction1", new Rect(-4f, -4f, 8f, 8f));
			l.Direction2 = Texture(l.gameObject, "Direction2", new Rect(-4f, -4f, 8f, 8f));
		}, true).GetComponent<LineIndicator>();
		// Both indicator prefabs carry a NetworkView (Prefab with view true) and are registered
		// after their setters have run.
		Network.RegisterPrefab(fieldIndicator.gameObject);
		Network.RegisterPrefab(lineIndicator.gameObject);

		// The object name and ModeName both come from ModeNames[id], so id must be 0 to 4.
		// ModeName is set before the caller's setter runs.
		T mode<T>(int id, Action<T> set = null) where T : GameMode
		{
			// Each mode is a child of the GameController prefab with its own NetworkView.
			GameObject go = Obj(ModeNames[id], controller);
			go.AddComponent<NetworkView>();
			return Add<T>(go, m => { m.ModeName = ModeNames[id]; if (set != null) set(m); });
		}
		// Array index = id: the entry at position i is built with id i.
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

	#region Level 1: the main menu

	/// <summary>
	/// Builds the main menu. Pages stand at columns D0 to D4, and each page opened from another
	/// sits one column further right.
	/// </summary>
	static void MainMenuLevel()
	{
		Common();
		// A root object of its own, next to the menu.
		Add<ServerListManager>(Obj("ServerListManager", null));
		MainMenu menu = Add<MainMenu>(Obj("Menu", null));
		GameObject root = menu.gameObject;
		// Column 105 is 1008 px; with a right anchor the text ends 16 px from the right edge. Rows
		// 27 and 28 are the bottom two used rows.
		menu.CurrentPlayersText = Label(root, 105, 27, string.Empty, TextAnchor.UpperRight);
		Show<VersionDisplay>(root, 105, 28, TextAnchor.UpperRight);
		// The "Free version" label is handed to OnlyForFree as its target.
		Add<OnlyForFree>(root, o => o.Target = Label(root, 1, 28, "Free version"));
		Add<MenuDisplayPlayerName>(root, n => n.GUIText = Label(root, 105, 0, string.Empty, TextAnchor.UpperRight));

		// Only the main page is named as the initial page; every other page stays inactive until
		// an entry opens it.
		MenuGroup main = menu.InitialMenuGroup = Page(menu, "Main", "Main menu", D0);
		MenuGroup multi = Page(menu, "Multiplayer", "Multiplayer", D1);
		MenuGroup options = Page(menu, "Options", "Options", D1);
		// Main page entries run every other row from 5 to 15.
		Entry<MenuSingleplayer>(main, 5, "single");
		Open(main, 7, "multi", multi);
		Open(main, 9, "options", options);
		// "Outro" must match the name registered for level 4 in Boot.
		Entry<MenuLoadScene>(main, 11, "credits", (c, e) => { c.Level = "Outro"; c.MenuEntry = e; });
		// Offered only when ActivateFor.Free applies.
		Entry<MenuOpenURL>(main, 13, "buy", (c, e) => c.URL = "http://www.game.example/", ActivateFor.Free);
		Entry<MenuQuit>(main, 15, "quit", (c, e) => c.menuEntry = e);

		// The error page shares column D0 with the main page.
		menu.ErrorMenuGroup = Page(menu, "Error", "Error", D0);
		// The error text is at row 5 and the "ok" entry at row 8.
		menu.ErrorText = Label(menu.ErrorMenuGroup.gameObject, 0, 5, string.Empty);
		// Its delayed OnErrorClosed is a coroutine, which would stop with the closed page: it sits on the menu.
		Entry<MenuErrorOk>(menu.ErrorMenuGroup, 0, 8, "ok", null, ActivateFor.All, root);

		// Multiplayer: the lobby opens once the server runs or the connection is made.
		MenuGroup hosting = Page(menu, "Hosting", "Host", D2);
		// This label and connectingText are passed on to the entries that start hosting or
		// joining, which write their waiting status here.
		GUIText hostingText = Label(hosting.gameObject, 0, 4, string.Empty);
		Entry<MenuExit>(hosting, 7, "cancel");
		MenuGroup connecting = Page(menu, "Connecting", "Join", D3);
		GUIText connectingText = Label(connecting.gameObject, 0, 4, string.Empty);
		Entry<MenuExit>(connecting, 7, "cancel");
		// The join page is at D2 and opens the connecting page at D3, one column further right.
		MenuGroup join = InputPage<MenuJoin>(menu, "Join", "Join", D2, "Address (l: here)", (c, f) => { c.InputField = f; c.WaitingText = connectingText; c.MenuGroup = connecting; });
		MenuGroup servers = Page(menu, "Servers", "Servers", D2);
		GUIText status = Label(servers.gameObject, 0, 3, string.Empty);
		// Six slots, at rows 5, 7, …, 15 of the servers page.
		string[] slots = { "alpha", "bravo", "charlie", "delta", "echo", "foxtrot" };
		for (int i = 0; i < slots.Length; i++)
		{
			// A per-pass copy, for the same reason as in Choices: each TempServer must keep its
			// own slot number.
			int slot = i;
			Entry<MenuJoinTempServer>(servers, 5 + 2 * i, slots[i], (c, e) =>
			{
				// The server text sits at column 9 of the entry, beyond the longest slot word
				// ("foxtrot", 7 letters). Only slot 0 gets the shared status label; the others get
				// null.
				c.TempServer = Add<TempServer>(Text(e.gameObject, "Server", 9, 0, string.Empty), t => { t.Slot = slot; t.MenuEntry = e; t.StatusText = slot == 0 ? status : null; });
				c.WaitingText = connectingText;
				c.MenuGroup = connecting;
			});
		}
		// Placed after the six slots (the last is at row 15). Both entries are repeatable, so each
		// can be typed again.
		Entry<MenuRefreshServerList>(servers, 18, "refresh", (c, e) => e.Repeatable = true);
		Entry<MenuSwitchServerPage>(servers, 20, "next", (c, e) => e.Repeatable = true);
		// Shares column D2 with the servers page. MenuSwitchMatchmaking picks between the two.
		MenuGroup noServers = Page(menu, "NoMatchmaking", "Servers", D2);
		Label(noServers.gameObject, 0, 4, "No matchmaking in\nthis build: join by\naddress instead.");
		Entry<MenuHost>(multi, 5, "host", (c, e) => { c.WaitingText = hostingText; c.MenuGroup = hosting; });
		Entry<MenuHost>(multi, 7, "private", (c, e) => { c.Private = true; c.WaitingText = hostingText; c.MenuGroup = hosting; });
		Open(multi, 9, "join", join);
		// Both MenuAddGroup components sit on the same entry object; the switch callback holds
		// both and chooses one.
		Entry<MenuSwitchMatchmaking>(multi, 11, "servers", (c, e) =>
		{
			c.Matchmaking = Add<MenuAddGroup>(e, a => a.MenuGroup = servers);
			c.NoMatchmaking = Add<MenuAddGroup>(e, a => a.MenuGroup = noServers);
		});
		// Starts a server on port 27734, which MenuJoin (port 27403) cannot reach: kept, but hidden.
		Entry<MenuStartMP>(multi, 13, "lan", (c, e) => c.MenuGroup = hosting, ActivateFor.None);

		// Options: display, audio and online statistics.
		MenuGroup display = Page(menu, "Display", "Display", D2);
		// Display, audio and the online pages all stand at D2, next to the options page at D1.
		MenuGroup audio = Page(menu, "Audio", "Audio", D2);
		MenuGroup online = YesNo<MenuSetOnlineStats>(menu, "Online", "Online stats", D2, (c, e, v) => c.Value = v);
		MenuGroup noOnline = Page(menu, "NoOnline", "Online stats", D2);
		Label(noOnline.gameObject, 0, 4, "This build keeps\nno online stats.");
		Open(options, 5, "display", display);
		Open(options, 7, "audio", audio);
		// The online status display is placed at column 7 of the "online" entry, just past its 6
		// letters.
		Show<OnlineStatsDisplay>(Entry<MenuSwitchAchievements>(options, 9, "online", (c, e) =>
		{
			c.Achievements = Add<MenuAddGroup>(e, a => a.MenuGroup = online);
			c.NoAchievements = Add<MenuAddGroup>(e, a => a.MenuGroup = noOnline);
		}).gameObject, 7, 0);

		// Four words at rows 5 to 11. Their indices 0 to 3 select the Globals.ColorSchemes entries
		// in the same order.
		MenuGroup colours = Choices<MenuSetColorScheme>(menu, "Colours", "Colours", D3, new[] { "white", "black", "solarized", "lunarized" }, (c, e, i) => c.SchemeIndex = i);
		// "custom" goes at row 13, right after the four choices. Its file page is at D4 because
		// the colours page is at D3.
		Open(colours, 13, "custom", FilePage<MenuSetCustomColorScheme>(menu, "CustomColours", "Custom colours", D4, CustomFileList.FileFolder.GeneralColors, (c, l) => c.CustomFileList = l));
		MenuGroup players = Page(menu, "Players", "Player colours", D3);
		// The two arrays run in parallel: index i pairs a scheme word with the suffix naming its
		// second colour, in PlayerColorSchemes order.
		string[] playerSchemes = { "green", "purple", "orange", "blue", "magenta" }, playerNames = { "-orange", "-yellow", "-yellow", "-red", "-violet" };
		for (int i = 0; i < playerSchemes.Length; i++)
		{
			// Per-pass copy, so each entry keeps its own scheme index.
			int index = i;
			// The suffix label starts at the column equal to the word's length. "green" (5
			// letters) puts "-orange" at column 5, so the entry reads "green-orange".
			Label(Entry<MenuSetPlayerColorScheme>(players, 5 + 2 * i, playerSchemes[i], (c, e) => c.SchemeIndex = index).gameObject, playerSchemes[i].Length, 0, playerNames[i]);
		}
		// Five choices fill rows 5 to 13, so "custom" takes row 15.
		Open(players, 15, "custom", FilePage<MenuSetCustomPlayerColorScheme>(menu, "CustomPlayers", "Custom players", D4, CustomFileList.FileFolder.PlayerColors, (c, l) => c.CustomFileList = l));
		MenuGroup resolution = Page(menu, "Resolution", "Resolution", D3);
		// One TempResolution object is shared by "next", "previous" and "apply". The cycle entries
		// change it, and "apply" reads it.
		TempResolution temp = Add<TempResolution>(Text(resolution.gameObject, "Resolution", 0, 4, string.Empty));
		Entry<MenuCycleTempResolution>(resolution, 6, "next", (c, e) => { c.TempResolution = temp; e.Repeatable = true; });
		Entry<MenuCycleTempResolution>(resolution, 8, "previous", (c, e) => { c.TempResolution = temp; c.Backwards = true; e.Repeatable = true; });
		Entry<MenuSetResolution>(resolution, 10, "apply", (c, e) => c.TempResolution = temp);
		// Each display starts one column past its word: "colours" has 7 letters, so it uses column
		// 8; "resolution" has 10, so it uses 11.
		Show<ColorSchemeDisplay>(Open(display, 5, "colours", colours).gameObject, 8, 0);
		Show<PlayerColorSchemeDisplay>(Open(display, 7, "players", players).gameObject, 8, 0);
		Show<ResolutionDisplay>(Open(display, 9, "resolution", resolution).gameObject, 11, 0);
		// Each yes/no page is built inline and sits at D3, one column right of the display page.
		Open(display, 11, "fullscreen", YesNo<MenuSetFullscreen>(menu, "Fullscreen", "Fullscreen", D3, (c, e, v) => c.Fullscreen = v));
		Open(display, 13, "vsync", YesNo<MenuSetVSync>(menu, "VSync", "VSync", D3, (c, e, v) => c.VSync = v));
		Open(display, 15, "shake", YesNo<MenuSetShakeEffects>(menu, "Shake", "Shake effects", D3, (c, e, v) => c.Shake = v));
		Show<AnimatedBackgroundDisplay>(Open(display, 17, "background", YesNo<MenuSetAnimatedBackground>(menu, "Background", "Animated background", D3, (c, e, v) => c.Value = v)).gameObject, 11, 0);

		// The music page doubles as a yes/no page. Its choices take rows 5 and 7, and "volume"
		// takes row 9.
		MenuGroup music = YesNo<MenuSetMusic>(menu, "Music", "Music", D3, (c, e, v) => c.Music = v);
		// Placed at column 6 of row 2, right after the 5-letter title "Music".
		Show<MusicDisplay>(music.gameObject, 6, 2);
		// At D4, because it is opened from the music page at D3. The effects and speech volume
		// pages are opened from the audio page, so they stand at D3.
		Open(music, 9, "volume", InputPage<MenuSetVolumeMusic>(menu, "MusicVolume", "Music volume", D4, "Percent:", (c, f) => c.InputField = f));
		Show<OptionsGetEffectVolume>(Open(audio, 5, "effects", InputPage<MenuSetVolumeEffects>(menu, "EffectsVolume", "Effects volume", D3, "Percent:", (c, f) => c.InputField = f)).gameObject, 8, 0);
		Show<OptionsGetMusicVolume>(Open(audio, 7, "music", music).gameObject, 8, 0);
		Show<OptionsGetSpeechVolume>(Open(audio, 9, "speech", InputPage<MenuSetVolumeSpeech>(menu, "SpeechVolume", "Speech volume", D3, "Percent:", (c, f) => c.InputField = f)).gameObject, 8, 0);

		// Game Jolt: the first main menu waits inactive under the login panel, whose Close brings it
		// back through the singleton, looked up here while the menu is still active.
		if (platform == "gamejolt" && !loginPanelShown && Singleton<Menu>.InstanceIsValid)
		{
			// Set before the menu is hidden, so later loads of this level show their menu right
			// away.
			loginPanelShown = true;
			// Only the root is deactivated; the camera, DynamicObjects and ServerListManager of
			// this level stay active.
			root.SetActive(false);
		}
	}

	#endregion

	#region Level 2: the lobby

	/// <summary>
	/// Builds the lobby: player names, chat, the settings menu and the dictionary check status.
	/// </summary>
	static void Lobby()
	{
		Common();
		// A root object of its own in this level.
		Add<TriggerNetworkSynch>(Obj("TriggerNetworkSynch", null));
		Menu menu = Add<Menu>(Obj("Menu", null));
		GameObject root = menu.gameObject;
		// The local name, "vs." and the other player's name fill rows 0 to 2 of the right edge.
		Add<MenuDisplayPlayerName>(root, n => n.GUIText = Label(root, 105, 0, string.Empty, TextAnchor.UpperRight));
		Label(root, 105, 1, "vs.", TextAnchor.UpperRight);
		Add<MenuDisplayPlayerName>(root, n => { n.Other = true; n.GUIText = Label(root, 105, 2, string.Empty, TextAnchor.UpperRight); });
		Show<NetworkStatusDisplay>(root, 1, 25);
		// The chat text is a child at column 78, row 19, of its own root object. Its NetworkView
		// and ChatDisplayScript sit on the text's object.
		GUIText chat = Text(Obj("ChatDisplay", null), "Lines", 78, 19, string.Empty);
		chat.gameObject.AddComponent<NetworkView>();
		// The script is given the GUIText on its own object.
		ChatDisplayScript chatDisplay = Add<ChatDisplayScript>(chat, c => c.GuiText = chat);
		Add<ChatHint>(root, h => h.GuiText = Label(root, 52, 28, string.Empty));

		MenuGroup lobby = menu.InitialMenuGroup = Page(menu, "Lobby", "Lobby", D0);
		// The lobby page's input entry is set below but not forced, so words typed on the page
		// still reach its entries.
		lobby.ForceInputEntry = false;
		// Placed relative to the lobby page at D0 = 1, so it lands at column 1 + 77 = 78, the
		// column of the chat lines.
		lobby.InputEntry = InputAt<MenuChat>(lobby.gameObject, 77, 28, (c, f) => { c.InputField = f; c.ChatDisplay = chatDisplay; });

		// The index passed as Mode is the mode id, since ModeWords follows ModeNames.
		MenuGroup modes = Choices<MenuSetMode>(menu, "Modes", "Mode", D1, ModeWords, (c, e, i) => { c.Mode = i; c.MenuEntry = e; c.InfoText = Info(e); });
		MenuGroup victory = Page(menu, "Victory", "Victory", D1);
		MenuGroup timeLimit = InputPage<MenuSetTimelimit>(menu, "TimeLimit", "Time limit", D2, "Minutes:", (c, f) => c.InputField = f);
		MenuGroup scoreLimit = InputPage<MenuSetScorelimit>(menu, "ScoreLimit", "Score limit", D2, "Points:", (c, f) => c.InputField = f);
		// Each victory entry carries its condition and the page that asks for that condition's
		// limit.
		Entry<MenuSetVictory>(victory, 5, "time", (c, e) => { c.VictoryCondition = VictoryCondition.Timelimit; c.MenuGroup = timeLimit; c.MenuEntry = e; c.InfoText = Info(e); });
		Entry<MenuSetVictory>(victory, 7, "score", (c, e) => { c.VictoryCondition = VictoryCondition.Scorelimit; c.MenuGroup = scoreLimit; c.MenuEntry = e; c.InfoText = Info(e); });
		// The index is cast to ComboModifier, so the words "none" to "strong" follow that enum's
		// values 0 to 3 in order.
		MenuGroup combo = Choices<MenuSetCombo>(menu, "Combo", "Combo", D1, new[] { "none", "weak", "medium", "strong" }, (c, e, i) => { c.ComboModifier = (ComboModifier)i; c.MenuEntry = e; c.InfoText = Info(e); });
		// Indices 0 to 2 follow the order of DictionaryManager's default files (British, American,
		// German).
		MenuGroup dictionary = Choices<MenuSetDictionary>(menu, "Dictionary", "Dictionary", D1, new[] { "british english", "american english", "german" }, (c, e, i) => { c.Dictionary = i; c.MenuEntry = e; c.InfoText = Info(e); });
		// At D2, one column right of the dictionary page, from which it is opened.
		MenuGroup customDictionary = FilePage<MenuSetCustomDictionary>(menu, "CustomDictionary", "Custom dictionary", D2, CustomFileList.FileFolder.Dictionaries, (c, l) => c.TempDictionary = l);
		// Three choices fill rows 5 to 9, so "custom" takes row 11.
		Entry<MenuAddGroupCustomDict>(dictionary, 11, "custom", (c, e) => { c.MenuGroup = customDictionary; c.MenuEntry = e; c.InfoText = Info(e); });
		MenuGroup length = Page(menu, "Length", "Word length", D1);
		// Both limit pages stand at D2 beside the length page at D1.
		Open(length, 5, "shortest", InputPage<MenuSetWordLengthMin>(menu, "Shortest", "Shortest word", D2, "Letters:", (c, f) => c.InputField = f));
		Open(length, 7, "longest", InputPage<MenuSetWordLengthMax>(menu, "Longest", "Longest word", D2, "Letters:", (c, f) => c.InputField = f));
		MenuGroup checkCase = YesNo<MenuSetCheckCase>(menu, "CheckCase", "Check case", D1, (c, e, v) => { c.CheckCase = v; c.MenuEntry = e; c.InfoText = Info(e); });
		// The ready page is opened from the lobby by a plain MenuAddGroup.
		MenuGroup ready = YesNo<MenuSetReady>(menu, "Ready", "Ready", D1, (c, e, v) => c.Ready = v);

		// Start (single player) and ready (multiplayer) share a row: only one of them is shown.
		MenuEntry start = Entry<MenuStartSP>(lobby, 4, "start", (c, e) => c.Mode = -1, ActivateFor.Singleplayer);
		// Shares row 4 with "start". Its Multiplayer flag and the Singleplayer flag on "start"
		// decide which one appears.
		MenuEntry readyEntry = Entry<MenuAddGroup>(lobby, 4, "ready", (c, e) => c.MenuGroup = ready, ActivateFor.Multiplayer);
		// At column 11 of the entry, as with the displays on the setting rows below.
		Show<ReadyDisplay>(readyEntry.gameObject, 11, 0);
		// The setting rows run every other row from 6 to 18; each opens its page through
		// MenuAddGroupServer.
		Show<ModeDisplay>(Setting(lobby, 6, "mode", modes).gameObject, 11, 0);
		Setting(lobby, 8, "victory", victory);
		Show<ComboDisplay>(Setting(lobby, 10, "combo", combo).gameObject, 11, 0);
		// The dictionary and length rows get no value display here.
		Setting(lobby, 12, "dictionary", dictionary);
		Setting(lobby, 14, "length", length);
		Show<CheckCaseDisplay>(Setting(lobby, 16, "uppercase", checkCase).gameObject, 11, 0);
		// Built inline at D1; it is opened from the lobby page at D0.
		MenuEntry tempo = Setting(lobby, 18, "tempo", InputPage<MenuSetSpeedModifier>(menu, "Tempo", "Game speed", D1, "Factor:", (c, f) => c.InputField = f));
		Show<OptionsGetSpeedModifier>(tempo.gameObject, 11, 0);
		// Two displays on one entry: the value at column 11, the achievements variant at column
		// 17.
		Show<OptionsGetSpeedModifierAchievements>(tempo.gameObject, 17, 0);
		// Opened with Open rather than Setting, so it is not routed through MenuAddGroupServer
		// like the rows above.
		MenuEntry ai = Open(lobby, 20, "ai", InputPage<MenuSetAISpeed>(menu, "AISpeed", "AI speed", D1, "Factor:", (c, f) => c.InputField = f));
		Show<OptionsGetAISpeed>(ai.gameObject, 11, 0);
		Show<OptionsGetAISpeedAchievements>(ai.gameObject, 17, 0);
		// The last lobby entry, at row 22.
		Entry<MenuExit>(lobby, 22, "exit");
		// The status text is at row 26 and the transmission info at row 27. Both the start and the
		// ready entry are handed over, whichever of them is shown.
		Add<DictionaryCheckStatus>(Text(root, "DictionaryCheckStatus", 1, 26, string.Empty), d =>
		{
			d.MenuEntrySP = start;
			d.MenuEntryMP = readyEntry;
			d.TransmissionInfoText = Add<ScaleText>(Text(root, "TransmissionInfo", 1, 27, string.Empty));
		});
	}

	#endregion

	#region Level 3: the game

	/// <summary>
	/// Builds one player's score row. Id 0 runs from the left edge and id 1 mirrors it from the
	/// right. Six label-and-value pairs sit 17 columns apart.
	/// </summary>
	static PlayerLabels Labels(GameObject hud, int id, float row)
	{
		PlayerLabels labels = Add<PlayerLabels>(Obj("PlayerLabels" + id, hud), l => l.id = id);
		// Mirrored rows are right-anchored, so the text ends at the column given.
		TextAnchor anchor = id == 0 ? TextAnchor.UpperLeft : TextAnchor.UpperRight;
		string[] names = { "score", "combo", "hits", "misses", "gwpm", "nwpm" };
		GUIText[] values = new GUIText[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			// The local player's labels run from the left edge, the other's mirrored from the right.
			float col = id == 0 ? 1 + 17 * i : 105 - 17 * i;
			// The label starts at the computed column. Its value is 8 columns further along in
			// reading direction: right for id 0, left for id 1.
			Label(labels.gameObject, col, row, names[i] + ":", anchor);
			// Worked example: for id 1, "hits" (i = 2) puts its label at 105 − 34 = 71 and its
			// value at 63.
			values[i] = Text(labels.gameObject, names[i], id == 0 ? col + 8 : col - 8, row, string.Empty, anchor);
		}
		// The assignments follow the order of the names array.
		labels.Score = values[0];
		labels.Combo = values[1];
		labels.Hits = values[2];
		labels.Misses = values[3];
		labels.GWPM = values[4];
		labels.NWPM = values[5];
		// Placed at column 9 for id 0 and 97 for id 1.
		labels.ScoreLimit = Text(labels.gameObject, "ScoreLimit", id == 0 ? 9 : 97, row, string.Empty, anchor);
		return labels;
	}

	/// <summary>
	/// Builds the game level: the heads-up display, the menu progress bar, the game over screen and
	/// the pause menu.
	/// </summary>
	static void GameLevel()
	{
		Common();
		GameObject hud = Obj("GUIContainer", null);
		// The clock is centred in the top row, between the two mirrored label rows.
		GUIText time = Text(hud, "Time", 53, 0, string.Empty, TextAnchor.UpperCenter);
		// Local labels (id 0) are at the bottom row 27 and the other's (id 1) at row 1. The array
		// index matches the id.
		Add<GUIContainer>(hud, g => { g.TimeLabel = time; g.PlayerLabels = new[] { Labels(hud, 0, 27), Labels(hud, 1, 1) }; });
		Add<FadeOnDemand>(time);
		// The local name sits above the local labels at row 26. The other name sits at row 3,
		// under the other's labels at row 1.
		Add<MenuDisplayPlayerName>(hud, n => n.GUIText = Label(hud, 1, 26, string.Empty));
		Add<MenuDisplayPlayerName>(hud, n => { n.Other = true; n.GUIText = Label(hud, 105, 3, string.Empty, TextAnchor.UpperRight); });

		// z = 6 is the highest of this level's layers (game over at 4, menu at 5).
		GameObject progress = Obj("MenuOpenProgress", null, 0, 0, 6f);
		Add<MenuOpenProgress>(progress, p =>
		{
			// Text and textures start invisible (alpha 0).
			p.ProgressText = Text(progress, "Text", 53, 14, "Opening the menu...", TextAnchor.UpperCenter, 0f);
			// The root's position is the top-left corner, so y −300 puts the bar 300 px below the
			// top. At x 312 and width 400, its centre is 312 + 200 = 512.
			p.ProgressBackground = Texture(progress, "Bar", new Rect(312f, -300f, 400f, 10f));
			// Starts with width 0, at the bar's position and height.
			p.ProgressForeground = Texture(progress, "Fill", new Rect(312f, -300f, 0f, 10f));
			// Covers the full 1024 × 576 screen, down from the top-left corner.
			p.Background = Texture(progress, "Background", new Rect(0f, -576f, 1024f, 576f));
		});

		GameObject over = Obj("GameOverScreen", null, 0, 0, 4f);
		// Every game over text starts with alpha 0 and is centred unless told otherwise.
		GUIText t(string name, float col, float row, string text, TextAnchor anchor = TextAnchor.UpperCenter) { return Text(over, name, col, row, text, anchor, 0f); }
		// A row of statistics: its title, the local player's value and the other's.
		void row(string name, float r, string title, out GUIText titleText, out GUIText own, out GUIText other)
		{
			// Titles end at column 50, the player's value is centred at 60 and the opponent's at
			// 75.
			titleText = t(name + "Title", 50, r, title, TextAnchor.UpperRight);
			own = t(name + "Own", 60, r, string.Empty);
			other = t(name + "Other", 75, r, string.Empty);
		}
		Add<GameOverScreen>(over, s =>
		{
			// Result and time are centred at rows 3 and 4. The column heads at row 6 sit above the
			// values of rows 8 to 20.
			s.Result = t("Result", 53, 3, string.Empty);
			s.Time = t("Time", 53, 4, string.Empty);
			s.HeadOwn = t("HeadOwn", 60, 6, "You");
			s.HeadOther = t("HeadOther", 75, 6, "Opponent");
			row("Score", 8, "Score:", out s.ScoreTitle, out s.ScoreOwn, out s.ScoreOther);
			row("Accuracy", 10, "Accuracy:", out s.AccuracyTitle, out s.AccuracyOwn, out s.AccuracyOther);
			row("GWPM", 12, "Gross WPM:", out s.GWPMTitle, out s.GWPMOwn, out s.GWPMOther);
			row("NWPM", 14, "Net WPM:", out s.NWPMTitle, out s.NWPMOwn, out s.NWPMOther);
			row("PerfectWords", 16, "Perfect words:", out s.PerfectWordsTitle, out s.PerfectWordsOwn, out s.PerfectWordsOther);
			row("HighestSeries", 18, "Highest series:", out s.HighestSeriesTitle, out s.HighestSeriesOwn, out s.HighestSeriesOther);
			// The title is empty here, unlike the other rows, whose titles are fixed.
			row("ModeSpecific", 20, string.Empty, out s.ModeSpecificTitle, out s.ModeSpecificOwn, out s.ModeSpecificOther);
			// Centred at column 67, between the two value columns (60 and 75).
			s.ModeSpecificShared = t("ModeSpecificShared", 67, 20, string.Empty);
			s.Info = t("Info", 53, 22, "Type a word below to go on.");
			s.Background = Texture(over, "Background", new Rect(0f, -576f, 1024f, 576f));
		});

		// z = 5, between the game over screen and the menu progress.
		GameMenu menu = Add<GameMenu>(Obj("Menu", null, 0, 0, 5f));
		menu.Background = Texture(menu.gameObject, "Background", new Rect(0f, -576f, 1024f, 576f));
		// The pause page is the initial page. The waiting and game over pages are stored in their
		// own fields.
		MenuGroup pause = menu.InitialMenuGroup = Page(menu, "Paused", "Paused", D0);
		// At D4 and opened from two places: "switch" on the pause page and "switch" on the game
		// over page.
		MenuGroup modes = Choices<MenuSwitchMode>(menu, "Modes", "Switch mode", D4, ModeWords, (c, e, i) => { c.Mode = i; c.MenuEntry = e; });
		Entry<MenuRestart>(pause, 5, "restart", (c, e) => c.menuEntry = e);
		Open(pause, 7, "switch", modes);
		Entry<MenuExit>(pause, 9, "exit");
		// A plain label, not an entry.
		Label(pause.gameObject, 0, 12, "Escape: continue");
		menu.WaitingMenuGroup = Page(menu, "Waiting", "Waiting for the other player...", D0);
		Entry<MenuExit>(menu.WaitingMenuGroup, 5, "exit");
		// Column 0 and no title. Its entries are placed with explicit columns.
		MenuGroup gameOver = menu.GameOverMenuGroup = Page(menu, "GameOver", null, 0);
		// Three entries at row 25, at columns 30, 48 and 66: 18 columns apart.
		MenuEntry restart = Entry<MenuRestart>(gameOver, 30, 25, "restart", (c, e) => c.menuEntry = e);
		Entry<MenuAddGroup>(gameOver, 48, 25, "switch", (c, e) => c.MenuGroup = modes);
		Entry<MenuExit>(gameOver, 66, 25, "exit");
		// Sits directly under "restart", at column 30, row 26. TransmissionInfo is handed that
		// entry.
		Add<TransmissionInfo>(gameOver.gameObject, i => { i.MenuEntry = restart; i.InfoText = Add<ScaleText>(Text(gameOver.gameObject, "TransmissionInfo", 30, 26, string.Empty)); });
	}

	#endregion

	#region Level 4: the credits

	/// <summary>
	/// Builds the credits: the "thanks for playing" animation, three more words and a three-entry
	/// menu.
	/// </summary>
	static void OutroLevel()
	{
		Common();
		Outro outro = Add<Outro>(Obj("Outro", null));
		// The three words are typed at rows 4, 7 and 10, starting at 0.5 s, 1.2 s and 1.8 s.
		outro.AnimationSpecs = new[]
		{
			new WordAnimation.AnimationSpec { Word = "thanks", Start = 0.5f, DurationLocal = 1.2f, DurationRemote = 1.4f, WordTarget = MenuWord(outro.gameObject, "Thanks", 4) },
			new WordAnimation.AnimationSpec { Word = "for", Start = 1.2f, DurationLocal = 0.6f, DurationRemote = 0.8f, WordTarget = MenuWord(outro.gameObject, "For", 7) },
			new WordAnimation.AnimationSpec { Word = "playing", Start = 1.8f, DurationLocal = 1.3f, DurationRemote = 1.2f, WordTarget = MenuWord(outro.gameObject, "Playing", 10) },
		};
		// An empty array rather than null: the credits have no words that merely appear.
		outro.AppearSpecs = new WordAnimation.AppearSpec[0];
		// Three further word targets at rows 14, 17 and 20. Their words are not given here.
		outro.WordTargetURL = MenuWord(outro.gameObject, "URL", 14);
		outro.WordTargetRelease = MenuWord(outro.gameObject, "Release", 17);
		outro.WordTargetMusic = MenuWord(outro.gameObject, "Music", 20);

		Menu menu = Add<Menu>(Obj("Menu", null));
		// Column 0 and no title, like the game over page. Its entries are given explicit columns.
		MenuGroup page = menu.InitialMenuGroup = Page(menu, "Credits", null, 0);
		// The same three columns at row 25 as the game over entries.
		Entry<MenuOpenURL>(page, 30, 25, "open", (c, e) => c.URL = "http://www.game.example/");
		// "Menu" must match the name registered for level 1 in Boot.
		Entry<MenuLoadScene>(page, 48, 25, "menu", (c, e) => { c.Level = "Menu"; c.MenuEntry = e; });
		Entry<MenuQuit>(page, 66, 25, "quit", (c, e) => c.menuEntry = e);
	}

	#endregion
}
