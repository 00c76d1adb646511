/*
 * Caches user options in memory on top of two stores: keyed options held by FileSystemManager, and
 * Unity PlayerPrefs for resolution and fullscreen. checkCache copies every saved value into its
 * field on the first call, from Awake or from any cached getter, whichever comes first. Each
 * public setter updates the field and the store together, so later reads come from memory. Setting
 * a value before the cache loads is still kept, because the load then reads back the value just
 * stored. GameModeIdSp skips the cache and reads the store on every access.
 */
using UnityEngine;

public class StoredOptionsManager : Singleton<StoredOptionsManager>, IOptionsManager
{
    /// <summary>
    /// Set once by the first checkCache call; never reset, so the stores are read only once per
    /// instance.
    /// </summary>
    private bool cacheSetUp = false;

    void Awake() { checkCache(); }
    void checkCache()
    {
        if (!cacheSetUp)
        {
            // The flag is raised before loading, so a getter reached from the calls below returns
            // its field directly instead of starting the load again.
            cacheSetUp = true;
            // All fields are filled here, so every cached getter returns a stored or default value
            // from the first access on.
            colorSchemeID = colorSchemeIDSaved;
            customColorScheme = customColorSchemeSaved;
            useCustomColorScheme = useCustomColorSchemeSaved;
            playerColorSchemeID = playerColorSchemeIDSaved;
            customPlayerColorScheme = customPlayerColorSchemeSaved;
            useCustomPlayerColorScheme = useCustomPlayerColorSchemeSaved;
            shakeEffects = shakeEffectsSaved;
            animatedBackground = animatedBackgroundSaved;
            resolutionWidth = resolutionWidthSaved;
            resolutionHeight = resolutionHeightSaved;
            fullscreen = fullscreenSaved;
            vSync = vSyncSaved;
            volumeEffects = volumeEffectsSaved;
            volumeSpeech = volumeSpeechSaved;
            volumeMusic = volumeMusicSaved;
            gameModeIdMp = gameModeIdMpSaved;
            comboModifier = comboModifierSaved;
            victoryCondition = victoryConditionSaved;
            timeLimit = timeLimitSaved;
            scoreLimit = scoreLimitSaved;
            useCustomDictionary = useCustomDictionarySaved;
            dictionaryId = dictionaryIdSaved;
            customDictionary = customDictionarySaved;
            wordLengthMin = wordLengthMinSaved;
            wordLengthMax = wordLengthMaxSaved;
            checkCase = checkCaseSaved;
            speedModifier = speedModifierSaved;
            aiSpeed = aiSpeedSaved;
            lastIp = lastIpSaved;
            onlineStats = onlineStatsSaved;
            
            // A custom scheme is applied to the color settings only when its flag is set; its text
            // is still cached either way.
            if (useCustomColorScheme) OptionsManager.LoadCustomColorScheme(customColorScheme);
            if (useCustomPlayerColorScheme) OptionsManager.LoadCustomPlayerColorScheme(customPlayerColorScheme);

            // The options file is saved once after loading.
            Singleton<FileSystemManager>.Instance.SaveOptionsFile();
        }
    }

    #region Accessors
    /// <summary>
    /// Each option is a private field, a public property that loads the cache and returns the
    /// field, and a private Saved property holding the store key and default.
    /// </summary>
    private int colorSchemeID;
    public int ColorSchemeID { get { checkCache(); return colorSchemeID; } set { colorSchemeID = value; colorSchemeIDSaved = value; } }
    /// <summary>
    /// Scheme 0 is used when the key is absent.
    /// </summary>
    private int colorSchemeIDSaved { get { return Singleton<FileSystemManager>.Instance.GetIntOption("ColorScheme", 0); } set { Singleton<FileSystemManager>.Instance.SetIntOption("ColorScheme", value); } }

    private string customColorScheme;
    public string CustomColorScheme { get { checkCache(); return customColorScheme; } set { customColorScheme = value; customColorSchemeSaved = value; } }
    /// <summary>
    /// Missing custom scheme text reads as an empty string.
    /// </summary>
    private string customColorSchemeSaved { get { return Singleton<FileSystemManager>.Instance.GetStringOption("CustomColorScheme", string.Empty); } set { Singleton<FileSystemManager>.Instance.SetStringOption("CustomColorScheme", value); } }

    private bool useCustomColorScheme;
    public bool UseCustomColorScheme { get { checkCache(); return useCustomColorScheme; } set { useCustomColorScheme = value; useCustomColorSchemeSaved = value; } }
    private bool useCustomColorSchemeSaved { get { return Singleton<FileSystemManager>.Instance.GetBoolOption("UseCustomColorScheme", false); } set { Singleton<FileSystemManager>.Instance.SetBoolOption("UseCustomColorScheme", value); } }

    private int playerColorSchemeID;
    public int PlayerColorSchemeID { get { checkCache(); return playerColorSchemeID; } set { playerColorSchemeID = value; playerColorSchemeIDSaved = value; } }
    private int playerColorSchemeIDSaved { get { return Singleton<FileSystemManager>.Instance.GetIntOption("PlayerColorScheme", 0); } set { Singleton<FileSystemManager>.Instance.SetIntOption("PlayerColorScheme", value); } }

    private string customPlayerColorScheme;
    public string CustomPlayerColorScheme { get { checkCache(); return customPlayerColorScheme; } set { customPlayerColorScheme = value; customPlayerColorSchemeSaved = value; } }
    private string customPlayerColorSchemeSaved { get { return Singleton<FileSystemManager>.Instance.GetStringOption("CustomPlayerColorScheme", string.Empty); } set { Singleton<FileSystemManager>.Instance.SetStringOption("CustomPlayerColorScheme", value); } }

    private bool useCustomPlayerColorScheme;
    public bool UseCustomPlayerColorScheme { get { checkCache(); return useCustomPlayerColorScheme; } set { useCustomPlayerColorScheme = value; useCustomPlayerColorSchemeSaved = value; } }
    private bool useCustomPlayerColorSchemeSaved { get { return Singleton<FileSystemManager>.Instance.GetBoolOption("UseCustomPlayerColorScheme", false); } set { Singleton<FileSystemManager>.Instance.SetBoolOption("UseCustomPlayerColorScheme", value); } }


    private bool shakeEffects;
    public bool ShakeEffects { get { checkCache(); return shakeEffects; } set { shakeEffects = value; shakeEffectsSaved = value; } }
    /// <summary>
    /// Shake effects and the animated background default to enabled.
    /// </summary>
    private bool shakeEffectsSaved { get { return Singleton<FileSystemManager>.Instance.GetBoolOption("ShakeEffects", true); } set { Singleton<FileSystemManager>.Instance.SetBoolOption("ShakeEffects", value); } }

    private bool animatedBackground;
    public bool AnimatedBackground { get { checkCache(); return animatedBackground; } set { animatedBackground = value; animatedBackgroundSaved = value; } }
    private bool animatedBackgroundSaved { get { return Singleton<FileSystemManager>.Instance.GetBoolOption("AnimatedBackground", true); } set { Singleton<FileSystemManager>.Instance.SetBoolOption("AnimatedBackground", value); } }


    private int resolutionWidth;
    public int ResolutionWidth { get { checkCache(); return resolutionWidth; } set { resolutionWidth = value; resolutionWidthSaved = value; } }
    /// <summary>
    /// Resolution lives in PlayerPrefs, not the options file. With no saved value it defaults to
    /// the screen size at the moment the cache loads.
    /// </summary>
    private int resolutionWidthSaved { get { return PlayerPrefs.GetInt("ResolutionWidth", Screen.width); } set { PlayerPrefs.SetInt("ResolutionWidth", value); } }

    private int resolutionHeight;
    public int ResolutionHeight { get { checkCache(); return resolutionHeight; } set { resolutionHeight = value; resolutionHeightSaved = value; } }
    private int resolutionHeightSaved { get { return PlayerPrefs.GetInt("ResolutionHeight", Screen.height); } set { PlayerPrefs.SetInt("ResolutionHeight", value); } }

    private bool fullscreen;
    public bool Fullscreen { get { checkCache(); return fullscreen; } set { fullscreen = value; fullscreenSaved = value; } }
    /// <summary>
    /// Stored as text: ToString writes "True" or "False", and bool.Parse reads those back without
    /// regard to case. The default is "true".
    /// </summary>
    private bool fullscreenSaved { get { return bool.Parse(PlayerPrefs.GetString("Fullscreen", "true")); } set { PlayerPrefs.SetString("Fullscreen", value.ToString()); } }

    private bool vSync;
    public bool VSync { get { checkCache(); return vSync; } set { vSync = value; vSyncSaved = value; } }
    /// <summary>
    /// VSync defaults to enabled.
    /// </summary>
    private bool vSyncSaved { get { return Singleton<FileSystemManager>.Instance.GetBoolOption("VSync", true); } set { Singleton<FileSystemManager>.Instance.SetBoolOption("VSync", value); } }

    private float volumeEffects;
    public float VolumeEffects { get { checkCache(); return volumeEffects; } set { volumeEffects = value; volumeEffectsSaved = value; } }
    /// <summary>
    /// All three volumes default to 1f.
    /// </summary>
    private float volumeEffectsSaved { get { return Singleton<FileSystemManager>.Instance.GetFloatOption("VolumeEffects", 1f); } set { Singleton<FileSystemManager>.Instance.SetFloatOption("VolumeEffects", value); } }

    private float volumeSpeech;
    public float VolumeSpeech { get { checkCache(); return volumeSpeech; } set { volumeSpeech = value; volumeSpeechSaved = value; } }
    private float volumeSpeechSaved { get { return Singleton<FileSystemManager>.Instance.GetFloatOption("VolumeSpeech", 1f); } set { Singleton<FileSystemManager>.Instance.SetFloatOption("VolumeSpeech", value); } }

    private float volumeMusic;
    public float VolumeMusic { get { checkCache(); return volumeMusic; } set { volumeMusic = value; volumeMusicSaved = value; } }
    private float volumeMusicSaved { get { return Singleton<FileSystemManager>.Instance.GetFloatOption("VolumeMusic", 1f); } set { Singleton<FileSystemManager>.Instance.SetFloatOption("VolumeMusic", value); } }


    /// <summary>
    /// Single-player mode has its own stored key, so it never overwrites the multiplayer choice.
    /// </summary>
    public int GameModeIdSp { get { return gameModeIdSpSaved; } set { gameModeIdSpSaved = value; } }
    /// <summary>
    /// Read and written on every access, with default mode 1; there is no cached field.
    /// </summary>
    private int gameModeIdSpSaved { get { return Singleton<FileSystemManager>.Instance.GetIntOption("GameModeIdSp", 1); } set { Singleton<FileSystemManager>.Instance.SetIntOption("GameModeIdSp", value); } }

    private int gameModeIdMp;
    public int GameModeIdMp { get { checkCache(); return gameModeIdMp; } set { gameModeIdMp = value; gameModeIdMpSaved = value; } }
    /// <summary>
    /// Multiplayer mode defaults to 1 and is cached like the other options.
    /// </summary>
    private int gameModeIdMpSaved { get { return Singleton<FileSystemManager>.Instance.GetIntOption("GameModeIdMp", 1); } set { Singleton<FileSystemManager>.Instance.SetIntOption("GameModeIdMp", value); } }

    private ComboModifier comboModifier;
    public ComboModifier ComboModifier { get { checkCache(); return comboModifier; } set { comboModifier = value; comboModifierSaved = value; } }
    /// <summary>
    /// The enum is stored as its int value and cast back on read, so key value 0 maps to the enum's
    /// zero member.
    /// </summary>
    private ComboModifier comboModifierSaved { get { return (ComboModifier)Singleton<FileSystemManager>.Instance.GetIntOption("ComboModifier", 0); } set { Singleton<FileSystemManager>.Instance.SetIntOption("ComboModifier", (int)value); } }

    private VictoryCondition victoryCondition;
    public VictoryCondition VictoryCondition { get { checkCache(); return victoryCondition; } set { victoryCondition = value; victoryConditionSaved = value; } }
    /// <summary>
    /// Stored as an int in the same way as the combo modifier.
    /// </summary>
    private VictoryCondition victoryConditionSaved { get { return (VictoryCondition)Singleton<FileSystemManager>.Instance.GetIntOption("VictoryCondition", 0); } set { Singleton<FileSystemManager>.Instance.SetIntOption("VictoryCondition", (int)value); } }

    private int timeLimit;
    public int TimeLimit { get { checkCache(); return timeLimit; } set { timeLimit = value; timeLimitSaved = value; } }
    /// <summary>
    /// The time limit defaults to 2.
    /// </summary>
    private int timeLimitSaved { get { return Singleton<FileSystemManager>.Instance.GetIntOption("TimeLimit", 2); } set { Singleton<FileSystemManager>.Instance.SetIntOption("TimeLimit", value); } }

    private int scoreLimit;
    public int ScoreLimit { get { checkCache(); return scoreLimit; } set { scoreLimit = value; scoreLimitSaved = value; } }
    /// <summary>
    /// The score limit defaults to 50.
    /// </summary>
    private int scoreLimitSaved { get { return Singleton<FileSystemManager>.Instance.GetIntOption("ScoreLimit", 50); } set { Singleton<FileSystemManager>.Instance.SetIntOption("ScoreLimit", value); } }

    private bool useCustomDictionary;
    /// <summary>
    /// In the web player the getter always returns false, but the setter still stores the raw
    /// choice, which applies again on other platforms.
    /// </summary>
    public bool UseCustomDictionary { get { checkCache(); return useCustomDictionary && !Application.isWebPlayer; } set { useCustomDictionary = value; useCustomDictionarySaved = value; } }
    private bool useCustomDictionarySaved { get { return Singleton<FileSystemManager>.Instance.GetBoolOption("UseCustomDictionary", false); } set { Singleton<FileSystemManager>.Instance.SetBoolOption("UseCustomDictionary", value); } }

    private int dictionaryId;
    public int DictionaryId { get { checkCache(); return dictionaryId; } set { dictionaryId = value; dictionaryIdSaved = value; } }
    /// <summary>
    /// Dictionary 0 is selected when nothing is saved.
    /// </summary>
    private int dictionaryIdSaved { get { return Singleton<FileSystemManager>.Instance.GetIntOption("DictionaryId", 0); } set { Singleton<FileSystemManager>.Instance.SetIntOption("DictionaryId", value); } }

    private string customDictionary;
    public string CustomDictionary { get { checkCache(); return customDictionary; } set { customDictionary = value; customDictionarySaved = value; } }
    /// <summary>
    /// An empty string when no custom dictionary has been saved.
    /// </summary>
    private string customDictionarySaved { get { return Singleton<FileSystemManager>.Instance.GetStringOption("CustomDictionary", string.Empty); } set { Singleton<FileSystemManager>.Instance.SetStringOption("CustomDictionary", value); } }

    private int wordLengthMin;
    public int WordLengthMin { get { checkCache(); return wordLengthMin; } set { wordLengthMin = value; wordLengthMinSaved = value; } }
    /// <summary>
    /// Word lengths default to 4 through 8; nothing here checks that min stays at or below max.
    /// </summary>
    private int wordLengthMinSaved { get { return Singleton<FileSystemManager>.Instance.GetIntOption("WordLengthMin", 4); } set { Singleton<FileSystemManager>.Instance.SetIntOption("WordLengthMin", value); } }

    private int wordLengthMax;
    public int WordLengthMax { get { checkCache(); return wordLengthMax; } set { wordLengthMax = value; wordLengthMaxSaved = value; } }
    private int wordLengthMaxSaved { get { return Singleton<FileSystemManager>.Instance.GetIntOption("WordLengthMax", 8); } set { Singleton<FileSystemManager>.Instance.SetIntOption("WordLengthMax", value); } }

    private bool checkCase;
    public bool CheckCase { get { checkCache(); return checkCase; } set { checkCase = value; checkCaseSaved = value; } }
    /// <summary>
    /// Case checking defaults to on.
    /// </summary>
    private bool checkCaseSaved { get { return Singleton<FileSystemManager>.Instance.GetBoolOption("CheckCase", true); } set { Singleton<FileSystemManager>.Instance.SetBoolOption("CheckCase", value); } }

    private float speedModifier;
    public float SpeedModifier { get { checkCache(); return speedModifier; } set { speedModifier = value; speedModifierSaved = value; } }
    /// <summary>
    /// Game speed and AI speed both default to 1f.
    /// </summary>
    private float speedModifierSaved { get { return Singleton<FileSystemManager>.Instance.GetFloatOption("SpeedModifier", 1f); } set { Singleton<FileSystemManager>.Instance.SetFloatOption("SpeedModifier", value); } }

    private float aiSpeed;
    public float AISpeed { get { checkCache(); return aiSpeed; } set { aiSpeed = value; aiSpeedSaved = value; } }
    private float aiSpeedSaved { get { return Singleton<FileSystemManager>.Instance.GetFloatOption("AISpeed", 1f); } set { Singleton<FileSystemManager>.Instance.SetFloatOption("AISpeed", value); } }


    private string lastIp;
    public string LastIp { get { checkCache(); return lastIp; } set { lastIp = value; lastIpSaved = value; } }
    /// <summary>
    /// The last address defaults to the loopback address 127.0.0.1.
    /// </summary>
    private string lastIpSaved { get { return Singleton<FileSystemManager>.Instance.GetStringOption("LastIp", "127.0.0.1"); } set { Singleton<FileSystemManager>.Instance.SetStringOption("LastIp", value); } }

    private bool onlineStats;
    public bool OnlineStats { get { checkCache(); return onlineStats; } set { onlineStats = value; onlineStatsSaved = value; } }
    /// <summary>
    /// Online statistics default to enabled.
    /// </summary>
    private bool onlineStatsSaved { get { return Singleton<FileSystemManager>.Instance.GetBoolOption("OnlineStats", true); } set { Singleton<FileSystemManager>.Instance.SetBoolOption("OnlineStats", value); } }
    #endregion
}
