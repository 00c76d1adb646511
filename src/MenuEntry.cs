/*
 * Makes a menu choice that is picked by typing its word. AddChar matches typed letters against
 * TargetText from the start and shows the matched prefix in PlayerText, padded with non-breaking
 * spaces. On the last letter, OnFinished plays effects and tells the owning MenuGroup. The entry
 * only takes input while Active and Focussed, and Update applies any change of that pair through
 * UpdateState, which resets colour and progress. A mouse click on the word feeds the remaining
 * letters in as staggered AddChar calls, while a click on ExtensionText finishes at once.
 * OptionsManager colour events are subscribed in Awake and released in OnDestroy.
 */
using UnityEngine;

public class MenuEntry : MonoBehaviourExtended {
	
	public bool Active;
	public bool Focussed;
	public bool Repeatable;
	public ActivateFor ActivateFor;
	
	public ScaleText TargetText;
	
	public ScaleText ExtensionText;
	
	public ScaleText PlayerText;
	
	public MenuEntryCallback Callback;
	
	public MenuGroup menuGroup;
	
	/// <summary>
	/// Set when a non-repeatable entry finishes, so it cannot finish again until UpdateState clears
	/// it.
	/// </summary>
	private bool fired;
	
	/// <summary>
	/// Count of letters matched so far, which is also the index of the next expected letter.
	/// </summary>
	protected int playerPosition;
	
	/// <summary>
	/// Last applied value of Active &amp;&amp; Focussed, compared each frame in Update.
	/// </summary>
	private bool isCurrentlyActive;
	
	/// <summary>
	/// Blocks a second click from scheduling the letters again; Start, UpdateState, Abort and
	/// OnFinished clear it.
	/// </summary>
	private bool clicked;
	
	/// <summary>
	/// Cached so Highlight only touches the texts when the state actually changes.
	/// </summary>
	private bool highlighted;
	
	protected void Awake() {
		OptionsManager.OnColorSchemeChanged += SetColorScheme;
		SetPlayerColors(OptionsManager.GetPlayerColor(0), OptionsManager.GetPlayerColor(1));
		OptionsManager.OnPlayerColorSchemeChanged += SetPlayerColors;
		SetColorScheme(OptionsManager.GetActiveColor(), OptionsManager.GetInactiveColor(), OptionsManager.GetShadowColor(), OptionsManager.GetBackgroundColor());
	}
	
	public void Start() {
		StopAllCoroutines();
		clicked = false;
		PlayerText.text = string.Empty.PadRight(GetWord().Length, '\u00A0');
		
		// NOTE: Use local coordinates to make this work for percentages of the screen height (instead of absolutes)
		float height = TargetText.GetScreenRect().height / Screen.height;
		// Example: a target 30 px tall on a 600 px screen places PlayerText at local y -0.05, one
		// text height below.
		PlayerText.gameObject.transform.localPosition = new Vector3(PlayerText.gameObject.transform.localPosition.x, -height, PlayerText.gameObject.transform.localPosition.z);
	}
	
	private void OnDestroy() {
		OptionsManager.OnPlayerColorSchemeChanged -= SetPlayerColors;
		OptionsManager.OnColorSchemeChanged -= SetColorScheme;
	}
	
	public void SetPlayerColors(Color local, Color remote) {
		// Only the local player colour is used, and the current alpha is kept so a running fade is
		// not undone.
		PlayerText.color = local.WithAlpha(PlayerText.color.a);
	}
	
	public void SetColorScheme(Color active, Color inactive, Color shadow, Color background) {
		// Shadow and background are ignored; the word takes the active or inactive colour that
		// matches its current state.
		if (isCurrentlyActive) {
			TargetText.color = active.WithAlpha(TargetText.color.a);
		} else {
			TargetText.color = inactive.WithAlpha(TargetText.color.a);
		}
	}
	
	//#A# Retrigger state to make it show up
	public void Reset() {
		// UpdateState clears fired and restores the colours, then Abort drops any typed progress.
		UpdateState(Active && Focussed);
		Abort();
	}
	
	// Get the center of the target text area
	public Vector3 TargetCenter {
		get {
			Vector2 center = TargetText.GetScreenRect().center;
			// Screen fractions; for example, a centre at (400, 300) on an 800x600 screen gives
			// (0.5, 0.5, 0).
			return new Vector3(center.x / Screen.width, center.y / Screen.height, 0);
		}
	}
	
	public string GetWord() {
		return TargetText.text;
	}
	
	private void OnFinished() {
		StopAllCoroutines();
		clicked = false;
		// Repeatable entries never set fired, so they can finish any number of times.
		if (Active && Focussed && !fired) {
			if (!Repeatable) {
				fired = true;
			}
			EffectsManager.PlayWordFinishSound(LocalPlayerId);
			EffectsManager.ShakeScreen(LocalPlayerId);
			if (menuGroup != null) {
				menuGroup.OnEntryFinished(this);
			}
			// Progress goes back to zero, so the typed line starts empty again.
			Abort();
		}
	}
	
	// NOTE: Allow other code to execute callback, e.g. when click caused it
	public void ExecuteCallback() {
		Callback.Callback();
	}
	
	private void Update() {
		// Applied only on a change, so text and colours are not rebuilt every frame.
		if ((Active && Focussed) != isCurrentlyActive) {
			UpdateState(Active && Focussed);
		}
		
		// NOTE: Make that text can be clicked also in case of switch part
		if (isCurrentlyActive && Input.GetMouseButtonDown(0)) {
			if (TargetText.HitTest(Input.mousePosition) || (ExtensionText != null && ExtensionText.HitTest(Input.mousePosition))) {
				OnMouseDown();
			}
		}
	}
	
	private void UpdateState(bool active) {
		StopAllCoroutines();
		clicked = false;
		isCurrentlyActive = active;
		fired = false;
		if (isCurrentlyActive) {
			TargetText.color = OptionsManager.GetActiveColor().WithAlpha(TargetText.color.a);
		} else {
			TargetText.color = OptionsManager.GetInactiveColor().WithAlpha(TargetText.color.a);
		}
		PlayerText.text = string.Empty.PadRight(GetWord().Length, '\u00A0');
		
		PlayerText.enabled = isCurrentlyActive;
	}
	
	private void OnMouseDown() {
		if (!clicked) {
			clicked = true;
			if (TargetText.HitTest(Input.mousePosition)) {
				// Only the letters not yet typed are scheduled; if all of them are typed, the loop
				// schedules nothing.
				string word = TargetText.text.Substring(playerPosition);
				
				const float lowestDelayTime = 0.5f;
				float interval = lowestDelayTime / word.Length;
				for (int i = 0; i < word.Length; i++) {
					// Copied on each iteration so that each scheduled call adds its own letter.
					char c = word[i];
					// Letter i fires between i and i+1 intervals, so the letters keep their order
					// and all land within 0.5 s. With four letters left, the interval is 0.125 s
					// and the third letter fires between 0.25 and 0.375 s.
					float delayTime = (i + Random.value) * interval;
					ExecuteWithScheduler(CategoryType.Effects, delayTime, () => {
						AddChar(c);
					});
				}
			} else {
				// The click hit only ExtensionText, so the entry finishes without any letters
				// being typed.
				OnFinished();
				Highlight(false);
			}
		}
	}
	
	public void Abort() {
		StopAllCoroutines();
		clicked = false;
		playerPosition = 0;
		PlayerText.text = string.Empty.PadRight(GetWord().Length, '\u00A0');
		
		Highlight(false);
	}
	
	public void AddChar(char c) {
		int oldPlayerPosition = playerPosition;

		// The bounds check makes any letter past the end of the word count as a miss.
		if (playerPosition < GetWord().Length && DictionaryManager.DoCharsMatch(GetWord()[playerPosition], c, false)) {
			if (playerPosition == 0) {
				// Highlighting starts with the first correct letter.
				Highlight(true);
			}
			playerPosition++;
			PlayerText.text = GetWord().Substring(0, playerPosition).PadRight(GetWord().Length, '\u00A0');
			EffectsManager.PlayCharHitSound(LocalPlayerId);
			
			if (Singleton<OptionsManager>.Instance.ShakeEffects) {
				iTween.PunchPosition(gameObject, new Vector3(0.01f, 0.01f, 0), 0.1f);
			}
			
			if (playerPosition >= GetWord().Length) {
				OnFinished();
				Highlight(false);
			}
		} else {
			// A miss leaves progress unchanged.
			EffectsManager.PlayCharMissSound(LocalPlayerId);
		}
		
		// The projectile aims at the slot of the expected letter, hit or miss, using the prefix as
		// it was before this call.
		Rect playerRect = PlayerText.GetScreenRect();
		Rect xRect = PlayerText.GetScreenRect(GetWord().Substring(0, oldPlayerPosition));
		Rect xhRect = PlayerText.GetScreenRect(GetWord().Substring(0, oldPlayerPosition) + "-");
		// The width is halfway between the prefix and the prefix plus a hyphen, which lands inside
		// the next letter's slot. For example, 40 px and 50 px give 45 px, so xMax is the rect's x
		// plus 45.
		playerRect.width = (xRect.width + xhRect.width) / 2;
		EffectsManager.CreateCharProjectileToPosition(LocalPlayerId, c.ToString(), new Vector3(playerRect.xMax / Screen.width, playerRect.center.y / Screen.height, PlayerText.transform.position.z), false);
	}
	
	public void Highlight(bool highlight) {
		if (highlighted != highlight) {
			highlighted = highlight;
			
			TargetText.SetHighlighted(highlighted);
			PlayerText.SetHighlighted(highlighted);
		}
	}
	
	public Rect GetScreenRect() {
		// Bounds that cover both the word and the typed line.
		return GUIManager.GetScreenBounds(new Rect[] {TargetText.GetScreenRect(), PlayerText.GetScreenRect()});
	}
	
	private void OnGUI() {
		if (ExtensionText != null) {
			// When the extension is right-anchored, the word and the typed line move left of it by
			// its pixel width, converted to a screen fraction.
			if (ExtensionText.GUIText.anchor == TextAnchor.UpperRight || ExtensionText.GUIText.anchor == TextAnchor.MiddleRight || ExtensionText.GUIText.anchor == TextAnchor.LowerRight) {
				float width = ExtensionText.GetWidth();
				
				TargetText.transform.localPosition = new Vector3(ExtensionText.transform.localPosition.x - width / Screen.width, TargetText.transform.localPosition.y, TargetText.transform.localPosition.z);
				PlayerText.transform.localPosition = new Vector3(ExtensionText.transform.localPosition.x - width / Screen.width, PlayerText.transform.localPosition.y, PlayerText.transform.localPosition.z);
			}
		}
		
		if (ExtensionText != null) {
			if (ExtensionText.GUIText.anchor == TextAnchor.UpperCenter || ExtensionText.GUIText.anchor == TextAnchor.MiddleCenter || ExtensionText.GUIText.anchor == TextAnchor.LowerCenter) {
				float targetWidth = TargetText.GetWidth();
				float extensionWidth = ExtensionText.GetWidth();
				float totalWidth = targetWidth + extensionWidth;
				
				// Positions are screen fractions and widths pixels, so the centre is worked out in pixels.
				float center = (ExtensionText.transform.localPosition.x + TargetText.transform.localPosition.x) / 2 * Screen.width;
				// Enhance center position to accommodate for the difference in width (if any) between target and extension
				// (a quarter of it keeps the mean of both positions, so the layout stays put from frame to frame)
				center = center + (targetWidth - extensionWidth) / 4;
				
				// Example on an 800 px screen with both texts at x 0.5, a 100 px target and a 60
				// px extension: the centre 400 becomes 410, the target moves to 0.45 and the
				// extension to 0.55.
				TargetText.transform.localPosition = new Vector3((center - targetWidth / 2) / Screen.width, TargetText.transform.localPosition.y, TargetText.transform.localPosition.z);
				PlayerText.transform.localPosition = new Vector3((center - targetWidth / 2) / Screen.width, PlayerText.transform.localPosition.y, PlayerText.transform.localPosition.z);
				ExtensionText.transform.localPosition = new Vector3((center + extensionWidth / 2) / Screen.width, ExtensionText.transform.localPosition.y, ExtensionText.transform.localPosition.z);
			}
		}
	}
}
