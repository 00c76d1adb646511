using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The menu of a level: a stack of MenuGroup pages, of which only the top one has the focus.
/// While the menu accepts input it takes the keyboard: typed characters go to the entries of the
/// top page (or to its open input field), the command key submits the field and abort leaves the
/// page. Otherwise the keyboard goes to the running game.
/// </summary>
public class Menu : Singleton<Menu>, TextInputTarget, TypingInterface {
	
	public MenuGroup InitialMenuGroup;
	
	/// <summary>
	/// Covers what lies behind the menu; GameMenu fades it in and out.
	/// </summary>
	public GUITexture Background;
	
	/// <summary>
	/// Optional scenery faded in with the menu.
	/// </summary>
	public GameObject Environment;
	
	/// <summary>
	/// Words of the menu outside its pages. Active ones are typed like entries; a finished word
	/// runs its Callback.
	/// </summary>
	public WordTargetMenu[] WordTargets = new WordTargetMenu[0];
	
	private Stack<MenuGroup> menuGroups = new Stack<MenuGroup>();
	
	// What the local player is typing: an entry of the top page (with the characters matched so
	// far) or one of the WordTargets; the menu crosshairs follow it.
	private MenuEntry targetEntry;
	private int targetPosition;
	private WordTargetMenu targetWord;
	
	protected virtual bool isAcceptingInput {
		get { return true; }
	}
	
	/// <summary>
	/// Whether abort (or pause) on the last page closes the menu.
	/// </summary>
	protected virtual bool isCloseable {
		get { return false; }
	}
	
	private MenuGroup topMenuGroup {
		get { return menuGroups.Count > 0 ? menuGroups.Peek() : null; }
	}
	
	protected void Awake() {
		foreach (WordTargetMenu wordTarget in WordTargets) {
			wordTarget.SetMenu(this);
		}
	}
	
	/// <summary>
	/// Menus that take input from the start open their first page; GameMenu waits for Enable.
	/// </summary>
	protected void Start() {
		if (isAcceptingInput) {
			enable();
		}
	}
	
	/// <summary>
	/// Hands this frame's typing to the menu while it accepts input, otherwise to the game.
	/// </summary>
	protected virtual void Update() {
		TypingInterface typing = null;
		if (isAcceptingInput) {
			typing = this;
		} else if (GameController.InstanceIsValid) {
			typing = GameController.Instance;
		}
		if (typing == null) {
			return;
		}
		
		string inputString = InputManager.GetInputString();
		if (inputString != string.Empty) {
			typing.OnInputChars(inputString);
		}
		if (InputManager.GetCommandKey()) {
			typing.OnCommandKey();
		}
		if (InputManager.GetSwitchKey()) {
			typing.OnSwitchKey();
		}
		if (InputManager.GetAbortKey()) {
			typing.OnAbortKey();
		}
		if (InputManager.GetPauseKey()) {
			typing.OnPauseKey();
		}
	}
	
	#region Static Methods
	
	public static bool IsAcceptingInput {
		get { return Instance.isAcceptingInput; }
	}
	
	public static void Enable() {
		Instance.enable();
	}
	
	public static void AddMenuGroup(MenuGroup menuGroup) {
		Instance.addMenuGroup(menuGroup);
	}
	
	public static void RemoveMenuGroup(bool instant = false) {
		Instance.removeMenuGroup(instant);
	}
	
	/// <summary>
	/// True while the top page's input field is open for typing.
	/// </summary>
	public static bool IsInputTargetActive() {
		MenuGroup top = Instance.topMenuGroup;
		return top != null && top.InputEntry != null && top.InputEntry.InputField.Selected;
	}
	
	public static Rect GetInputTargetScreenRect() {
		if (!IsInputTargetActive()) {
			throw new InvalidWordIdException();
		}
		return Instance.topMenuGroup.InputEntry.InputField.GetScreenRect();
	}
	
	/// <summary>
	/// Ids 0 to n-1 are the entries of the top page, the ids after them the WordTargets.
	/// </summary>
	public static Rect GetWordTargetScreenRect(int id) {
		MenuGroup top = Instance.topMenuGroup;
		int entryCount = top != null ? top.MenuEntries.Count : 0;
		if (id >= 0 && id < entryCount) {
			return top.MenuEntries[id].GetScreenRect();
		}
		if (id >= entryCount && id < entryCount + Instance.WordTargets.Length) {
			return Instance.WordTargets[id - entryCount].GetScreenRect();
		}
		throw new InvalidWordIdException();
	}
	
	#endregion
	
	#region Instance Methods
	
	/// <summary>
	/// Opens the first page unless a page is open already.
	/// </summary>
	protected virtual void enable() {
		if (menuGroups.Count == 0) {
			addMenuGroup(InitialMenuGroup);
		}
	}
	
	/// <summary>
	/// The fades change only the alpha, so the colour follows the current scheme.
	/// </summary>
	public void InitializeBackground() {
		Background.color = OptionsManager.GetBackgroundColor().WithAlpha(Background.color.a);
	}
	
	/// <summary>
	/// Leaves every page at once, without giving the focus back on the way.
	/// </summary>
	public virtual void Close() {
		dropTarget();
		while (menuGroups.Count > 0) {
			menuGroups.Pop().Disable(false);
		}
	}
	
	/// <summary>
	/// The page below stays visible but loses the focus until the new page is removed.
	/// </summary>
	private void addMenuGroup(MenuGroup menuGroup) {
		dropTarget();
		if (menuGroups.Count > 0) {
			menuGroups.Peek().SetFocus(false);
		}
		menuGroups.Push(menuGroup);
		menuGroup.Enable();
	}
	
	private void removeMenuGroup(bool instant) {
		if (menuGroups.Count == 0) {
			return;
		}
		dropTarget();
		menuGroups.Pop().Disable(instant);
		if (menuGroups.Count > 0) {
			menuGroups.Peek().SetFocus(true);
		}
	}
	
	/// <summary>
	/// Reached through the entry's MenuGroup once its word is typed or clicked: the word flies to
	/// the entry, which then acts.
	/// </summary>
	public void OnEntryFinished(MenuEntry menuEntry) {
		EffectsManager.CreateCharProjectileToPosition(LocalPlayerId, menuEntry.GetWord(), menuEntry.TargetCenter, false);
		menuEntry.ExecuteCallback();
	}
	
	/// <summary>
	/// Reached from a finished WordTargetMenu.
	/// </summary>
	public void OnWordFinished(string word) {
		foreach (WordTargetMenu wordTarget in WordTargets) {
			if (wordTarget.Active && wordTarget.GetWord() == word && wordTarget.Callback != null) {
				wordTarget.Callback();
			}
		}
	}
	
	/// <summary>
	/// Only the top page's field is open, so the submitted text belongs to that page.
	/// </summary>
	public void OnTextInput(string commandString, string inputMask) {
		topMenuGroup.InputEntry.Callback.Callback(commandString);
	}
	
	#endregion
	
	#region TypingInterface
	
	public void OnInputChars(string inputString) {
		// An open input field takes all typing, backspace included.
		if (IsInputTargetActive()) {
			topMenuGroup.InputEntry.InputField.ProcessString(inputString);
			return;
		}
		foreach (char c in inputString) {
			// Return, backspace and the like are keys, not characters of a word.
			if (!char.IsControl(c)) {
				addChar(c);
			}
		}
	}
	
	/// <summary>
	/// Opens the top page's input field or submits it (a forced field stays open).
	/// </summary>
	public void OnCommandKey() {
		MenuGroup top = topMenuGroup;
		if (top != null && top.InputEntry != null) {
			top.InputEntry.InputField.ToggleSelected();
		}
	}
	
	/// <summary>
	/// Drops the word being typed, so the next character picks a word again.
	/// </summary>
	public void OnSwitchKey() {
		dropTarget();
	}
	
	/// <summary>
	/// In turn: clears (or closes) an open input field, drops the word being typed, leaves the
	/// page, or closes a closeable menu.
	/// </summary>
	public virtual void OnAbortKey() {
		MenuGroup top = topMenuGroup;
		if (IsInputTargetActive() && !(top.InputEntry.InputField.Forced && top.InputEntry.InputField.Empty)) {
			top.InputEntry.InputField.Abort(true);
		} else if (targetEntry != null || targetWord != null) {
			EffectsManager.PlayAbortHitSound(LocalPlayerId);
			dropTarget();
		} else if (menuGroups.Count > 1) {
			EffectsManager.PlayAbortHitSound(LocalPlayerId);
			removeMenuGroup(false);
		} else if (isCloseable) {
			EffectsManager.PlayAbortHitSound(LocalPlayerId);
			Close();
		} else {
			EffectsManager.PlayAbortMissSound(LocalPlayerId);
		}
	}
	
	/// <summary>
	/// Pause opens the game menu (GameController) and closes it again here.
	/// </summary>
	public void OnPauseKey() {
		if (isCloseable) {
			Close();
		}
	}
	
	#endregion
	
	#region Typing
	
	/// <summary>
	/// A character continues the current word; without one it picks the first entry of the top
	/// page (or else the first WordTarget) whose next character it is. A character that starts
	/// nothing is a miss.
	/// </summary>
	private void addChar(char c) {
		if (targetEntry == null && targetWord == null) {
			findTarget(c);
		}
		
		if (targetEntry != null) {
			MenuEntry entry = targetEntry;
			string word = entry.GetWord();
			if (targetPosition < word.Length && DictionaryManager.DoCharsMatch(word[targetPosition], c, false)) {
				targetPosition++;
			}
			// A finished entry runs its callback inside AddChar, which may change the page.
			entry.AddChar(c);
			if (targetPosition >= word.Length && targetEntry == entry) {
				dropTarget();
			}
		} else if (targetWord != null) {
			WordTargetMenu wordTarget = targetWord;
			wordTarget.AddChar(c, LocalPlayerId);
			if (wordTarget.IsFinished(LocalPlayerId) && targetWord == wordTarget) {
				dropTarget();
			}
		} else {
			EffectsManager.PlayCharMissSound(LocalPlayerId);
		}
	}
	
	private void findTarget(char c) {
		MenuGroup top = topMenuGroup;
		int entryCount = top != null ? top.MenuEntries.Count : 0;
		for (int i = 0; i < entryCount; i++) {
			MenuEntry entry = top.MenuEntries[i];
			// Entries hidden by ActivateFor, locked or unfocused take no typing.
			if (entry.Active && entry.Focussed && entry.gameObject.activeSelf && entry.GetWord().Length > 0 && DictionaryManager.DoCharsMatch(entry.GetWord()[0], c, false)) {
				targetEntry = entry;
				targetPosition = 0;
				GUIManager.SetTarget(i, true);
				return;
			}
		}
		for (int i = 0; i < WordTargets.Length; i++) {
			WordTargetMenu wordTarget = WordTargets[i];
			if (wordTarget.Active && wordTarget.IsTargetForPlayer(LocalPlayerId) && !wordTarget.IsFinished(LocalPlayerId) && DictionaryManager.DoCharsMatch(wordTarget.GetNextChar(LocalPlayerId), c)) {
				targetWord = wordTarget;
				wordTarget.SetHighlighted(true);
				GUIManager.SetTarget(entryCount + i, true);
				return;
			}
		}
	}
	
	/// <summary>
	/// Clears the progress on the word being typed and releases the crosshairs.
	/// </summary>
	private void dropTarget() {
		if (targetEntry == null && targetWord == null) {
			return;
		}
		if (targetEntry != null) {
			targetEntry.Abort();
		}
		if (targetWord != null) {
			targetWord.SetHighlighted(false);
			targetWord.ResetPlayer(LocalPlayerId);
		}
		targetEntry = null;
		targetPosition = 0;
		targetWord = null;
		GUIManager.SetTarget(-1, true);
	}
	
	#endregion
}
