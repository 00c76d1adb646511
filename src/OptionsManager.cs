/*
 * Holds the game's options behind one front that reads and writes either the local stored options
 * or the options last received from the host. The choice depends on HasAuthority, and only the
 * match settings and the dictionary follow that choice. Display, sound and colour settings are
 * always stored locally, and changing them raises static events for listeners. SendOptions pushes
 * match settings to peers through NetworkView RPCs. A custom dictionary then travels in
 * dictionaryPartCount compressed parts: the client asks for a part, the server compresses it
 * through ExecuteAsync, and Update sends it. The client acknowledges by asking for the next part,
 * decompresses through ExecuteAsync, and Update hands the gathered bytes to DictionaryManager.
 * mutex guards the server-side fields and clientMutex guards the client-side ones.
 */
using System.Linq;
using UnityEngine;

public class OptionsManager : Singleton<OptionsManager>, IOptionsManager
{
	/// <summary>
	/// Guards contentReady, contentToSend, dictionaryNameToSend and partToSend, which
	/// sendDictionary writes through ExecuteAsync and Update reads and clears.
	/// </summary>
	private volatile object mutex = new object();
	private volatile bool contentReady;
	private volatile byte[] contentToSend = new byte[0];
	private volatile string dictionaryNameToSend;
	private volatile int partToSend;

	/// <summary>
	/// Guards the client-side buffer fields below, which receiveDictionary fills through
	/// ExecuteAsync and Update drains into DictionaryManager.
	/// </summary>
	private volatile object clientMutex = new object();
	private volatile bool clientContentReady;
	private volatile byte[] tempDictionary = new byte[0];
	private volatile int tempPart;
	private volatile bool tempReset;

	public delegate void ColorSchemeChangedAction(Color active, Color inactive, Color shadow, Color background);
	public static event ColorSchemeChangedAction OnColorSchemeChanged;
	public delegate void PlayerColorSchemeChangedAction(Color local, Color remote);
	public static event PlayerColorSchemeChangedAction OnPlayerColorSchemeChanged;
	public delegate void ResolutionChangedAction(int width, int height);
	public static event ResolutionChangedAction OnResolutionChanged;
	public delegate void FullscreenChangedAction(bool fullscreen);
	public static event FullscreenChangedAction OnFullscreenChanged;
	public delegate void VSyncChangedAction(bool vSync);
	public static event VSyncChangedAction OnVSyncChanged;
	public delegate void GameModeChangedAction();
	public static event GameModeChangedAction OnGameModeChange;
	public delegate void DictionaryChangedAction();
	public static event DictionaryChangedAction OnDictionaryChange;
	public delegate void WordLengthChangedAction();
	public static event WordLengthChangedAction OnWordLengthChange;

	/// <summary>
	/// A dictionary is split into this many parts, numbered 0 to 99. A request for part 100 means
	/// the transfer is finished, and the progress percentage divides by this count.
	/// </summary>
	private static int dictionaryPartCount = 100;

	/// <summary>
	/// Bounds used by clampSpeedModifier and clampAISpeed. They are public and not readonly, so
	/// assigning them changes the clamping everywhere.
	/// </summary>
	public static float MIN_SPEED = 0.2f;
	public static float MAX_SPEED = 20.0f;
	public static float MIN_AISPEED = 0.2f;
	public static float MAX_AISPEED = 20.0f;

	/// <summary>
	/// Backing manager seen on the previous Update, used to notice a switch between stored and
	/// remote options. It starts null, so the first frame with a non-null backing manager counts as
	/// a switch.
	/// </summary>
	private IOptionsManager LastOptionsManager;
	/// <summary>
	/// On the client this is the next part number it expects; on the server it is the part last
	/// requested. It also drives GetDictLastTransmissionPercentage and is reset to 0 when a
	/// transfer starts.
	/// </summary>
	private int dictLastTransmissionPart;

	/// <summary>
	/// Chooses where match settings live: the stored local options when this peer has authority,
	/// otherwise the copy filled by ReceiveOptions.
	/// </summary>
	private IOptionsManager ActualOptionsManager
	{
		get
		{
			IOptionsManager actualOptionsManager;
			if (HasAuthority)
			{
				actualOptionsManager = Singleton<StoredOptionsManager>.Instance;
			}
			else
			{
				actualOptionsManager = Singleton<RemoteOptionsManager>.Instance;
			}
			return actualOptionsManager;
		}
	}

	/// <summary>
	/// Resets the client-ready state before sending. The order of the array must match the
	/// parameter order of ReceiveOptions exactly, with enums sent as ints. The word lengths are
	/// sent already ordered so that the minimum is never above the maximum.
	/// </summary>
	public void SendOptions()
	{
		if (IsNetworkActive)
		{
			Singleton<NetworkManager>.Instance.ResetClientReady();
			GetComponent<NetworkView>().RPC("ReceiveOptions", RPCMode.Others, new object[]
			{
				Singleton<StoredOptionsManager>.Instance.GameModeIdMp,
				(int) Singleton<StoredOptionsManager>.Instance.ComboModifier,
				(int) Singleton<StoredOptionsManager>.Instance.VictoryCondition,
				Singleton<StoredOptionsManager>.Instance.TimeLimit,
				Singleton<StoredOptionsManager>.Instance.ScoreLimit,
				Singleton<StoredOptionsManager>.Instance.UseCustomDictionary,
				Singleton<StoredOptionsManager>.Instance.DictionaryId,
				Singleton<StoredOptionsManager>.Instance.CustomDictionary,
				WordLenghtMinReal,
				WordLenghtMaxReal,
				Singleton<StoredOptionsManager>.Instance.CheckCase,
				Singleton<StoredOptionsManager>.Instance.SpeedModifier
			});
		}
	}

	/// <summary>
	/// Compresses the part before taking the lock, so the lock is held only for the field swaps. A
	/// newer part overwrites any part still waiting, and contentReady is set last so that Update
	/// sees complete data.
	/// </summary>
	private void sendDictionary(string dictionaryName, byte[] dictionaryContent, int part)
	{
		Debug.Log("prepared " + part);
		byte[] compressedDictionaryContent = CompressionManager.Compress(dictionaryContent);
		lock (mutex)
		{
			contentToSend = compressedDictionaryContent;
			dictionaryNameToSend = dictionaryName;
			partToSend = part;
			Debug.Log("part is now " + part);
			contentReady = true;
		}
	}

	/// <summary>
	/// Runs on the receiving peer and writes every value into the remote options.
	/// onDictionaryChanged(true) is the one call that lets a client ask the server for a custom
	/// dictionary. The peer is then marked not ready.
	/// </summary>
	[RPC]
	private void ReceiveOptions(
		int gameModeIdMp,
		int comboModifierId,
		int victoryConditionId,
		int timeLimit,
		int scoreLimit,
		bool useCustomDictionary,
		int dictionaryId,
		string customDictionary,
		int wordLengthMin,
		int wordLengthMax,
		bool checkCase,
		float speedModifier)
	{
		Singleton<RemoteOptionsManager>.Instance.GameModeIdMp = gameModeIdMp;
		Singleton<RemoteOptionsManager>.Instance.ComboModifier = (ComboModifier) comboModifierId;
		Singleton<RemoteOptionsManager>.Instance.VictoryCondition = (VictoryCondition) victoryConditionId;
		Singleton<RemoteOptionsManager>.Instance.TimeLimit = timeLimit;
		Singleton<RemoteOptionsManager>.Instance.ScoreLimit = scoreLimit;
		Singleton<RemoteOptionsManager>.Instance.UseCustomDictionary = useCustomDictionary;
		Singleton<RemoteOptionsManager>.Instance.DictionaryId = dictionaryId;
		Singleton<RemoteOptionsManager>.Instance.CustomDictionary = customDictionary;
		Singleton<RemoteOptionsManager>.Instance.WordLengthMin = wordLengthMin;
		Singleton<RemoteOptionsManager>.Instance.WordLengthMax = wordLengthMax;
		Singleton<RemoteOptionsManager>.Instance.CheckCase = checkCase;
		Singleton<RemoteOptionsManager>.Instance.SpeedModifier = speedModifier;
		onDictionaryChanged(true);
		Singleton<NetworkManager>.Instance.SetReady(false);
	}
	
	/// <summary>
	/// Only the exact part expected is accepted, so duplicate or out-of-order parts are dropped.
	/// The next part is requested before this one is decoded, which keeps the transfer moving.
	/// Example: after part 99 the client asks for part 100; the server stops the notice, and
	/// onDictionaryTransmitted runs here.
	/// </summary>
	[RPC]
	private void ReceiveDictionary(string customDictionary, byte[] content, int part)
	{
		if (UseCustomDictionary && CustomDictionary == customDictionary && part == dictLastTransmissionPart)
		{
			dictLastTransmissionPart = part+1;
			GetComponent<NetworkView>().RPC("requestDictionary", RPCMode.Server, new object[]
			{
				customDictionary,
				part+1
			});
			ExecuteAsync(() => receiveDictionary(content, part));
			if (part+1 == dictionaryPartCount)
				onDictionaryTransmitted();
		}
	}

	/// <summary>
	/// A part made of a single zero byte stands for empty content, because Update replaces an empty
	/// payload with new byte[1].
	/// </summary>
	private void receiveDictionary(byte[] content, int part)
	{
		byte[] uncompressedContent =
			CompressionManager.Decompress(
				content.Length == 1 && content[0] == 0
					? new byte[0]
					: content);

		lock (clientMutex)
		{
			// Part 0 starts a new dictionary. tempReset tells DictionaryManager to discard what it
			// had before.
			if (part == 0)
			{
				tempDictionary = new byte[0];
				tempReset = true;
			}

			// Appends the part to whatever Update has not yet drained. Example: if parts 3 and 4
			// both arrive before the next Update, the buffer holds both and tempPart is 4.
			tempPart = part;
			byte[] newTempDictionary = new byte[tempDictionary.Length + uncompressedContent.Length];
			System.Buffer.BlockCopy(tempDictionary, 0, newTempDictionary, 0, tempDictionary.Length);
			System.Buffer.BlockCopy(uncompressedContent, 0, newTempDictionary, tempDictionary.Length, uncompressedContent.Length);
			tempDictionary = newTempDictionary;
			clientContentReady = true;
		}
	    // Forces a garbage collection after each part.
	    System.GC.Collect();
	}
	
	protected void Update()
	{
		// contentReady is checked outside the lock as a cheap test. Inside the lock, the part is
		// sent only if it still belongs to the current dictionary and matches the last requested
		// part; otherwise it stays pending until a newer part replaces it.
		if (Network.isServer && contentReady)
		{
			lock (mutex)
			{
				Debug.Log("trying to send part " + partToSend);
				if (UseCustomDictionary && dictionaryNameToSend == CustomDictionary && dictLastTransmissionPart == partToSend) { 
					Debug.Log("send part " + partToSend);
					GetComponent<NetworkView>().RPC("ReceiveDictionary", RPCMode.Others, new object[]
					{
						dictionaryNameToSend,
						contentToSend.Length > 0 ? contentToSend : new byte[1],
						partToSend
					});
					contentReady = false;
				}
			}
		}
		// When the backing manager changes and is now the stored one, the local dictionary is
		// reloaded without asking the server for anything.
		if (ActualOptionsManager != null && !ActualOptionsManager.Equals(LastOptionsManager))
		{
			if (ActualOptionsManager is StoredOptionsManager)
				onDictionaryChanged(false);
			LastOptionsManager = ActualOptionsManager;
		}

		// Hands over the buffer only while DictionaryManager is neither initialized nor
		// processing. The last argument is true once part 99 is included, since 99 + 1 equals the
		// part count. Clearing the buffer afterwards means each byte is passed on once.
		if (UseCustomDictionary && !Singleton<DictionaryManager>.Instance.Initialized && !Singleton<DictionaryManager>.Instance.Processing && clientContentReady)
		{
			lock (clientMutex)
			{
				DictionaryManager.ReceiveDatabase(new DictionaryId(DictionaryType.CustomRemote, CustomDictionary), CompressionManager.ByteArrayToString(tempDictionary), tempReset, tempPart+1 == dictionaryPartCount);
				tempDictionary = new byte[0];
				tempReset = false;
				clientContentReady = false;
			}
		}
	}

	/// <summary>
	/// The 1f forces float division. Example: 25 / 100 gives 0.25 here, whereas integer division
	/// would give 0.
	/// </summary>
	public float GetDictLastTransmissionPercentage()
	{
		return (1f * dictLastTransmissionPart / dictionaryPartCount);
	}

	/// <summary>
	/// Runs on the server when a client asks for a part. It records the request, reads the matching
	/// slice of the local custom dictionary and queues compression. Asking for part 100 or higher
	/// ends the transfer and hides the notice.
	/// </summary>
	[RPC]
	private void requestDictionary(string customDictionary, int part)
	{
		Debug.Log("requestDictionary " + part);
		if (UseCustomDictionary && CustomDictionary == customDictionary)
		{
			dictLastTransmissionPart = part;
			if (part < dictionaryPartCount)
			{
				TransmissionNotice.Enable(true);
				byte[] dictionaryContent =
					CompressionManager.StringToByteArray(
						DictionaryManager.GetDictionaryPartString(
							new DictionaryId(DictionaryType.CustomLocal, Singleton<StoredOptionsManager>.Instance.CustomDictionary), part, dictionaryPartCount));
				ExecuteAsync(() => sendDictionary(customDictionary, dictionaryContent, part));
			}
			else
				TransmissionNotice.Disable();
		}
	}

	/// <summary>
	/// The client calls this locally when the last part arrives and forwards it to the server, so
	/// both peers hide the notice. On the server, Network.isClient is false, so nothing is sent
	/// back.
	/// </summary>
	[RPC]
	private void onDictionaryTransmitted()
	{
		TransmissionNotice.Disable();
		if (Network.isClient)
			GetComponent<NetworkView>().RPC("onDictionaryTransmitted", RPCMode.Server, new object[0]);
	}

	public static Color GetActiveColor()
	{
		return Singleton<OptionsManager>.Instance.ColorScheme.ActiveColor;
	}

	public static Color GetInactiveColor()
	{
		return Singleton<OptionsManager>.Instance.ColorScheme.InactiveColor;
	}

	public static Color GetShadowColor()
	{
		return Singleton<OptionsManager>.Instance.ColorScheme.ShadowColor;
	}

	public static Color GetBackgroundColor()
	{
		return Singleton<OptionsManager>.Instance.ColorScheme.BackgroundColor;
	}

	/// <summary>
	/// Writes straight to the stored options rather than through the setters, so listeners get one
	/// colour event instead of two.
	/// </summary>
	public static void ApplyDefaultColorScheme(int id)
	{
		Singleton<StoredOptionsManager>.Instance.ColorSchemeID = id;
		Singleton<StoredOptionsManager>.Instance.UseCustomColorScheme = false;
		Singleton<OptionsManager>.Instance.PropagedColorSchemeChange();
	}

	/// <summary>
	/// Loads the file into the custom scheme before turning it on, so listeners read the new
	/// colours when the event fires.
	/// </summary>
	public static void ApplyCustomColorScheme(string filename)
	{
		LoadCustomColorScheme(filename);
		Singleton<StoredOptionsManager>.Instance.CustomColorScheme = filename;
		Singleton<StoredOptionsManager>.Instance.UseCustomColorScheme = true;
		Singleton<OptionsManager>.Instance.PropagedColorSchemeChange();
	}

	public static void LoadCustomColorScheme(string filename)
	{
		// The position of each RGBA line in the file picks its slot: 0 active, 1 inactive, 2
		// shadow, 3 background. Any later lines are ignored.
		LoadColorScheme(filename, delegate(Color color, int index)
		{
			switch (index)
			{
				case 0:
					Singleton<Globals>.Instance.CustomColorScheme.ActiveColor = color;
					break;
				case 1:
					Singleton<Globals>.Instance.CustomColorScheme.InactiveColor = color;
					break;
				case 2:
					Singleton<Globals>.Instance.CustomColorScheme.ShadowColor = color;
					break;
				case 3:
					Singleton<Globals>.Instance.CustomColorScheme.BackgroundColor = color;
					break;
			}
		}, false);
	}

	public static void LoadCustomPlayerColorScheme(string filename)
	{
		// Slot 0 is the local player's colour and slot 1 the remote player's colour. Any later
		// lines are ignored.
		LoadColorScheme(filename, delegate(Color color, int index)
		{
			switch (index)
			{
				case 0:
					Singleton<Globals>.Instance.CustomPlayerColorScheme.LocalColor = color;
					break;
				case 1:
					Singleton<Globals>.Instance.CustomPlayerColorScheme.RemoteColor = color;
					break;
			}
		}, true);
	}

	/// <summary>
	/// Reads the file from the player-colour or general-colour folder, depending on the players
	/// flag.
	/// </summary>
	private static void LoadColorScheme(string filename, System.Action<Color, int> applyColor, bool players)
	{
		string schemeContent = players ? FileSystemManager.GetPlayerColorsFileContent(filename) : FileSystemManager.GetGeneralColorsFileContent(filename);
		
		int colorIndex = 0;
		string[] lines = schemeContent.Split('\n');
		foreach (string rawLine in lines)
		{
			string line = rawLine.Replace("\r", string.Empty);
			// Only lines shaped like RGBA(...) count, and carriage returns are stripped first so
			// files with Windows line endings match.
			if (line.Length >= 1 && line.StartsWith("RGBA(") && line.EndsWith(")"))
			{
				// Removes the 5-character "RGBA(" prefix and the closing parenthesis. Example:
				// "RGBA(1,0,0,1)" becomes the components 1, 0, 0 and 1. A component that
				// float.Parse rejects throws out of the method.
				var rgba = line.Substring(5, line.Length - 6).Split(',');
				if (rgba.Length == 4)
				{
					Color color = new Color(float.Parse(rgba[0]), float.Parse(rgba[1]), float.Parse(rgba[2]), float.Parse(rgba[3]));
					applyColor(color, colorIndex);
				}

				// The index advances even when a line lacks four components, so a malformed line
				// uses up its slot and does not shift the later colours.
				colorIndex++;
			}
		}
	}
	
    /// <summary>
    /// Sends the colours resolved through ColorScheme, so listeners get the scheme actually in
    /// effect.
    /// </summary>
    public void PropagedColorSchemeChange()
	{
	    if (OnColorSchemeChanged != null)
	        OnColorSchemeChanged(GetActiveColor(), GetInactiveColor(), GetShadowColor(), GetBackgroundColor());
	}

	/// <summary>
	/// Uses the custom scheme only when UseCustomColorScheme holds; otherwise the preset ID indexes
	/// ColorSchemes.
	/// </summary>
	private Globals.ColorScheme ColorScheme
	{
		get
		{
            if (UseCustomColorScheme)
                return Singleton<Globals>.Instance.CustomColorScheme;
            else
                return Singleton<Globals>.Instance.ColorSchemes[ColorSchemeID];
		}
	}
	
	public int ColorSchemeID
	{
        get
		{
			return Singleton<StoredOptionsManager>.Instance.ColorSchemeID;
		}
        set
		{
			Singleton<StoredOptionsManager>.Instance.ColorSchemeID = value;
            PropagedColorSchemeChange();
        }
	}

    public string CustomColorScheme
    {
        get
        {
            return Singleton<StoredOptionsManager>.Instance.CustomColorScheme;
        }
        set
        {
            Singleton<StoredOptionsManager>.Instance.CustomColorScheme = value;
            PropagedColorSchemeChange();
        }
    }

    public bool UseCustomColorScheme
    {
        get
        {
            // All three conditions must hold: a non-empty file name, an existing file and the flag
            // set. A deleted file therefore falls back to the preset scheme without clearing the
            // flag.
            return Singleton<StoredOptionsManager>.Instance.CustomColorScheme != string.Empty &&
                   FileSystemManager.ExistsGeneralColorsFile(Singleton<StoredOptionsManager>.Instance.CustomColorScheme) &&
                   Singleton<StoredOptionsManager>.Instance.UseCustomColorScheme;
        }
        set
        {
            Singleton<StoredOptionsManager>.Instance.UseCustomColorScheme = value;
            PropagedColorSchemeChange();
        }
    }

    public string ColorSchemeName
    {
        get
        {
            // The custom label shows the file name without its extension. Preset IDs outside 0 to
            // 3 read as "Unknown".
            if (UseCustomColorScheme)
                return "Custom (" + FileSystemManager.GetFileNameWithoutExtension(CustomColorScheme) + ")";
            switch (ColorSchemeID)
            {
                case 0:
                    return "White";
                case 1:
                    return "Black";
                case 2:
                    return "Solarized";
                case 3:
                    return "Lunarized";
                default:
                    return "Unknown";
            }
        }
    }

	public static void ApplyDefaultPlayerColorScheme(int id)
	{
		Singleton<StoredOptionsManager>.Instance.PlayerColorSchemeID = id;
		Singleton<StoredOptionsManager>.Instance.UseCustomPlayerColorScheme = false;
		Singleton<OptionsManager>.Instance.PropagedPlayerColorSchemeChange();
	}

	public static void ApplyCustomPlayerColorScheme(string filename)
	{
		LoadCustomPlayerColorScheme(filename);
		Singleton<StoredOptionsManager>.Instance.CustomPlayerColorScheme = filename;
		Singleton<StoredOptionsManager>.Instance.UseCustomPlayerColorScheme = true;
		Singleton<OptionsManager>.Instance.PropagedPlayerColorSchemeChange();
	}

	private Globals.PlayerColorScheme PlayerColorScheme
	{
		get
		{
			// Follows the same rule as ColorScheme: the custom scheme if its file is usable,
			// otherwise the preset chosen by ID.
			if (UseCustomPlayerColorScheme)
				return Singleton<Globals>.Instance.CustomPlayerColorScheme;
			else
				return Singleton<Globals>.Instance.PlayerColorSchemes[PlayerColorSchemeID];
		}
	}

	public static Color GetPlayerColor(int id)
	{
		// ID 0 gives the local player's colour; any other ID gives the remote player's colour.
		return (id == 0)
			? Singleton<OptionsManager>.Instance.PlayerColorScheme.LocalColor
			: Singleton<OptionsManager>.Instance.PlayerColorScheme.RemoteColor;
	}

    public void PropagedPlayerColorSchemeChange()
	{
	    if (OnPlayerColorSchemeChanged != null)
	        OnPlayerColorSchemeChanged(GetPlayerColor(0), GetPlayerColor(1));
	}
	
	public int PlayerColorSchemeID
	{
        get
		{
			return Singleton<StoredOptionsManager>.Instance.PlayerColorSchemeID;
		}
        set
		{
			Singleton<StoredOptionsManager>.Instance.PlayerColorSchemeID = value;
            PropagedPlayerColorSchemeChange();
        }
	}

    public string CustomPlayerColorScheme
    {
        get
        {
            return Singleton<StoredOptionsManager>.Instance.CustomPlayerColorScheme;
        }
        set
        {
            Singleton<StoredOptionsManager>.Instance.CustomPlayerColorScheme = value;
            PropagedPlayerColorSchemeChange();
        }
    }

    public bool UseCustomPlayerColorScheme
    {
        get
        {
            // A missing player-colour file makes this false even when the stored flag is set.
            return Singleton<StoredOptionsManager>.Instance.CustomPlayerColorScheme != string.Empty &&
                   FileSystemManager.ExistsPlayerColorsFile(Singleton<StoredOptionsManager>.Instance.CustomPlayerColorScheme) &&
                   Singleton<StoredOptionsManager>.Instance.UseCustomPlayerColorScheme;
        }
        set
        {
            Singleton<StoredOptionsManager>.Instance.UseCustomPlayerColorScheme = value;
            PropagedPlayerColorSchemeChange();
        }
    }

    public string PlayerColorSchemeName
    {
        get
        {
            if (UseCustomPlayerColorScheme)
                return "Custom (" + FileSystemManager.GetFileNameWithoutExtension(CustomPlayerColorScheme) + ")";
            switch (PlayerColorSchemeID)
            {
                case 0:
                    return "Green-orange";
                case 1:
                    return "Purple-yellow";
		        case 2:
				    return "Orange-yellow";
		        case 3:
				    return "Blue-red";
		        case 4:
				    return "Magenta-violet";
                default:
                    return "Unknown";
            }
        }
    }

	public bool ShakeEffects
	{
	    get
        {
            return Singleton<StoredOptionsManager>.Instance.ShakeEffects;
        }
		set
        {
            Singleton<StoredOptionsManager>.Instance.ShakeEffects = value;
		}
	}

	public bool AnimatedBackground
	{
		get
		{
			return Singleton<StoredOptionsManager>.Instance.AnimatedBackground;
		}
		set
		{
			Singleton<StoredOptionsManager>.Instance.AnimatedBackground = value;
		}
	}

	/// <summary>
	/// Sets both sizes first and then fires one event with both values. The width and height
	/// setters fire no event on their own.
	/// </summary>
	public void SetResolution(int width, int height)
	{
		ResolutionWidth = width;
		ResolutionHeight = height;
		if (OnResolutionChanged != null)
			OnResolutionChanged(width, height);
	}

	public int ResolutionWidth
	{
		get
		{
			return Singleton<StoredOptionsManager>.Instance.ResolutionWidth;
		}
		set
		{
			Singleton<StoredOptionsManager>.Instance.ResolutionWidth = value;
		}
	}

	public int ResolutionHeight
	{
		get
		{
			return Singleton<StoredOptionsManager>.Instance.ResolutionHeight;
		}
		set
		{
			Singleton<StoredOptionsManager>.Instance.ResolutionHeight = value;
		}
	}

	public bool Fullscreen
	{
		get
		{
			return Singleton<StoredOptionsManager>.Instance.Fullscreen;
		}
		set
		{
			Singleton<StoredOptionsManager>.Instance.Fullscreen = value;
			if (OnFullscreenChanged != null)
				OnFullscreenChanged(value);
		}
	}

	public bool VSync
	{
		get
		{
			return Singleton<StoredOptionsManager>.Instance.VSync;
		}
		set
		{
			Singleton<StoredOptionsManager>.Instance.VSync = value;
			if (OnVSyncChanged != null)
				OnVSyncChanged(value);
		}
	}

	/// <summary>
	/// Volumes are clamped to the range 0 to 1 on both read and write, so an out-of-range stored
	/// value is still reported within range.
	/// </summary>
	private static float clampVolume(float value)
	{
		return Mathf.Clamp01(value);
	}

	public float VolumeEffects
	{
		get
		{
			return clampVolume(Singleton<StoredOptionsManager>.Instance.VolumeEffects);
		}
		set
		{
			Singleton<StoredOptionsManager>.Instance.VolumeEffects = clampVolume(value);
		}
	}

	public float VolumeSpeech
	{
		get
		{
			return clampVolume(Singleton<StoredOptionsManager>.Instance.VolumeSpeech);
		}
		set
		{
			Singleton<StoredOptionsManager>.Instance.VolumeSpeech = clampVolume(value);
		}
	}

	public float VolumeMusic
	{
		get
		{
			return clampVolume(Singleton<StoredOptionsManager>.Instance.VolumeMusic);
		}
		set
		{
			Singleton<StoredOptionsManager>.Instance.VolumeMusic = clampVolume(value);
		}
	}

	/// <summary>
	/// The single-player mode always lives in the stored options, whoever has authority.
	/// </summary>
	public int GameModeIdSp
	{
		get
		{
			return Singleton<StoredOptionsManager>.Instance.GameModeIdSp;
		}
		set
		{
			Singleton<StoredOptionsManager>.Instance.GameModeIdSp = value;
		}
	}

	public void PropagedGameModeChange()
	{
		if (OnGameModeChange != null)
			OnGameModeChange();
	}

	/// <summary>
	/// The multiplayer mode follows the authority choice, and setting it raises the game-mode
	/// event.
	/// </summary>
	public int GameModeIdMp
	{
		get
		{
			return ActualOptionsManager.GameModeIdMp;
		}
		set
		{
			ActualOptionsManager.GameModeIdMp = value;
            PropagedGameModeChange();
		}
	}

	public float ComboModifierValue
	{
		get
		{
			// Maps the modifier to a multiplier: None 0, Weak 0.5, Medium 1, Strong 2. Any other
			// value yields 0.
			float comboModifierValue = 0;
			switch (ComboModifier)
			{
				case ComboModifier.None:
					comboModifierValue = 0.0f;
					break;
				case ComboModifier.Weak:
					comboModifierValue = 0.5f;
					break;
				case ComboModifier.Medium:
					comboModifierValue = 1.0f;
					break;
				case ComboModifier.Strong:
					comboModifierValue = 2.0f;
					break;
			}
			return comboModifierValue;
		}
	}

	public ComboModifier ComboModifier
	{
		get
		{
			return ActualOptionsManager.ComboModifier;
		}
		set
		{
			ActualOptionsManager.ComboModifier = value;
		}
	}

	public VictoryCondition VictoryCondition
	{
		get
		{
			return ActualOptionsManager.VictoryCondition;
		}
		set
		{
			ActualOptionsManager.VictoryCondition = value;
		}
	}

	public int TimeLimit
	{
		get
		{
			return ActualOptionsManager.TimeLimit;
		}
		set
		{
			ActualOptionsManager.TimeLimit = value;
		}
	}

	public int ScoreLimit
	{
		get
		{
			return ActualOptionsManager.ScoreLimit;
		}
		set
		{
			ActualOptionsManager.ScoreLimit = value;
		}
	}

	public void PropagedDictionaryChange()
	{
		if (OnDictionaryChange != null)
			OnDictionaryChange();
	}

	/// <summary>
	/// Does nothing when this dictionary is already the one loading, except raise the change event.
	/// A peer with authority loads its own copy and resets the progress counter. A client asks the
	/// server for part 0 only when allowed and when DictionaryManager reports that a transfer is
	/// needed. A built-in dictionary is set up directly.
	/// </summary>
	private void onDictionaryChanged(bool allowDictionaryRequest)
	{
		DictionaryId dictionaryId = GetDictionaryId();
		if (!dictionaryId.Equals(Singleton<DictionaryManager>.Instance.LoadingDictionary))
		{
			TransmissionNotice.Disable();
			if (UseCustomDictionary)
			{
				if (HasAuthority)
				{
					dictLastTransmissionPart = 0;
					DictionaryManager.SetupDatabase(dictionaryId);
				}
				else if (allowDictionaryRequest)
				{
					bool transferNeeded = DictionaryManager.ReceiveDatabase(dictionaryId, null, true, false);
					if (transferNeeded)
					{
						lock (clientMutex)
						{
							tempDictionary = new byte[0];
							dictLastTransmissionPart = 0;
							TransmissionNotice.Enable(false);
							GetComponent<NetworkView>().RPC("requestDictionary", RPCMode.Server, new object[]
							{
								CustomDictionary,
								0
							});
						}
					}
				}
			}
			else if (HasAuthority || allowDictionaryRequest)
			{
				DictionaryManager.SetupDatabase(dictionaryId);
			}
		}

		PropagedDictionaryChange();
	}

	/// <summary>
	/// The same custom name maps to a local or a remote ID depending on authority. A built-in
	/// dictionary uses its number as text, so ID 2 becomes "2".
	/// </summary>
	private DictionaryId GetDictionaryId()
	{
		if (UseCustomDictionary)
		{
			if (HasAuthority)
				return new DictionaryId(DictionaryType.CustomLocal, CustomDictionary);
			return new DictionaryId(DictionaryType.CustomRemote, CustomDictionary);
		}
		return new DictionaryId(DictionaryType.Default, DictionaryId.ToString());
	}

	public bool UseCustomDictionary
	{
		get
		{
			// The file-existence check is skipped for remote options, because the custom file
			// lives on the host and is sent in parts.
			return ActualOptionsManager.CustomDictionary != string.Empty &&
			       (ActualOptionsManager is RemoteOptionsManager ||
			        FileSystemManager.ExistsDictionaryFile(ActualOptionsManager.CustomDictionary)) &&
			       ActualOptionsManager.UseCustomDictionary;
		}
		set
		{
			ActualOptionsManager.UseCustomDictionary = value;
			onDictionaryChanged(false);
		}
	}

	public int DictionaryId
	{
		get
		{
			return ActualOptionsManager.DictionaryId;
		}
		set
		{
			ActualOptionsManager.DictionaryId = value;
			onDictionaryChanged(false);
		}
	}

	public string CustomDictionary
	{
		get
		{
			return ActualOptionsManager.CustomDictionary;
		}
		set
		{
			ActualOptionsManager.CustomDictionary = value;
			onDictionaryChanged(false);
		}
	}

	/// <summary>
	/// Keeps word lengths between 1 and Globals.MaxWordLength.
	/// </summary>
	private static int clampWortLength(int value)
	{
		return Mathf.Clamp(value, 1, Globals.MaxWordLength);
	}

	public void PropagedWordLengthChange()
	{
		if (OnWordLengthChange != null)
			OnWordLengthChange();
	}

	/// <summary>
	/// Orders the pair without changing the stored values. Example: a minimum of 7 and a maximum of
	/// 4 give 4 here and 7 from WordLenghtMaxReal.
	/// </summary>
	public int WordLenghtMinReal
	{
		get
		{
			return Mathf.Min(WordLengthMin, WordLengthMax);
		}
	}

	public int WordLengthMin
	{
		get
		{
			return clampWortLength(ActualOptionsManager.WordLengthMin);
		}
		set
		{
			ActualOptionsManager.WordLengthMin = clampWortLength(value);
			PropagedWordLengthChange();
		}
	}

	public int WordLenghtMaxReal
	{
		get
		{
			return Mathf.Max(WordLengthMin, WordLengthMax);
		}
	}

	public int WordLengthMax
	{
		get
		{
			return clampWortLength(ActualOptionsManager.WordLengthMax);
		}
		set
		{
			ActualOptionsManager.WordLengthMax = clampWortLength(value);
			PropagedWordLengthChange();
		}
	}

	public bool CheckCase
	{
		get
		{
			return ActualOptionsManager.CheckCase;
		}
		set
		{
			ActualOptionsManager.CheckCase = value;
		}
	}

	/// <summary>
	/// Clamping applies on both read and write, so the value returned always lies between MIN_SPEED
	/// and MAX_SPEED.
	/// </summary>
	private static float clampSpeedModifier(float value)
	{
		return Mathf.Clamp(value, MIN_SPEED, MAX_SPEED);
	}

	public float SpeedModifier
	{
		get
		{
			return clampSpeedModifier(ActualOptionsManager.SpeedModifier);
		}
		set
		{
			ActualOptionsManager.SpeedModifier = clampSpeedModifier(value);
		}
	}

	/// <summary>
	/// Clamps the AI speed between MIN_AISPEED and MAX_AISPEED, on both read and write like the
	/// speed modifier.
	/// </summary>
	private static float clampAISpeed(float value)
	{
		return Mathf.Clamp(value, MIN_AISPEED, MAX_AISPEED);
	}

	public float AISpeed
	{
		get
		{
			return clampAISpeed(ActualOptionsManager.AISpeed);
		}
		set
		{
			ActualOptionsManager.AISpeed = clampAISpeed(value);
		}
	}
	
	/// <summary>
	/// The last address used is always kept in the stored options, not in the remote copy.
	/// </summary>
	public string LastIp
	{
		get
		{
			return Singleton<StoredOptionsManager>.Instance.LastIp;
		}
		set
		{
			Singleton<StoredOptionsManager>.Instance.LastIp = value;
		}
	}

    public bool OnlineStats
    {
        get
        {
            return Singleton<StoredOptionsManager>.Instance.OnlineStats;
        }
        set
        {
            Singleton<StoredOptionsManager>.Instance.OnlineStats = value;
        }
    }
}
