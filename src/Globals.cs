using UnityEngine;

/// <summary>
/// This manager handles global variables and provides functionality to other managers that deal with global variables. 
/// This includes settings that apply to the whole application.
/// 
/// To access an instance of this manager, this can be done by accessing the Singleton&lt;Globals&gt;.Instance static field.
/// </summary>
public class Globals : Singleton<Globals>
{
    /// <summary>
    /// Upper bound on word length, shared by all managers.
    /// </summary>
    public const int MaxWordLength = 30;

    public const int MaxPlayers = 2;

    public const int Port = 27403;

		/// <summary>
	/// The default font to use for rendering messages.
	/// </summary>
	public Font DefaultFont;
	
	public static Font Font {get{ return Singleton<Globals>.Instance.DefaultFont; }}

	public ColorScheme[] ColorSchemes;

	public PlayerColorScheme[] PlayerColorSchemes;

	public const string DictionaryFolder = "Dictionaries";

		/// <summary> 
	/// The default resolution to use, to make sure the BackgroundPlane in the menu scene fills the whole screen with a 16/9 resolution.
	/// </summary>	
	public static int DefaultResWidth = 1024;
	
	public static int DefaultResHeight = 576;

	public string Version = "v0.20140603";

	public string Platform = "free-win";

	void Awake()
	{
		// Keeps the settings object alive across scene loads.
		DontDestroyOnLoad(this);
	}

	[System.Serializable]
	public class ColorScheme
	{
		public Color ActiveColor;
		public Color InactiveColor;
		public Color ShadowColor;
		public Color BackgroundColor;
	}

	[System.Serializable]
	public class PlayerColorScheme
	{
		public Color LocalColor;
		public Color RemoteColor;
	}

	/// <summary>
	/// Editable schemes start with all colours at default values until they are set.
	/// </summary>
	public ColorScheme CustomColorScheme = new ColorScheme();

	public PlayerColorScheme CustomPlayerColorScheme = new PlayerColorScheme();
}
