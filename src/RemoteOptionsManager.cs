/*
 * Supplies the options used when settings come from the remote side. Local-machine settings pass
 * straight through to the StoredOptionsManager singleton, so reading or writing them reads or
 * persists the stored values. Match rules are held in plain fields of this instance and are never
 * written to storage. Those fields start at C# defaults: 0, false, null and the enum value 0. They
 * differ from the stored defaults, such as 50 for ScoreLimit or 4 to 8 for word lengths, until
 * something assigns them.
 */
using UnityEngine;

public class RemoteOptionsManager : Singleton<RemoteOptionsManager>, IOptionsManager
{
    /// <summary>
    /// Color scheme choice and custom scheme text stay the stored ones, so the local appearance is
    /// unchanged.
    /// </summary>
    public int ColorSchemeID { get { return Singleton<StoredOptionsManager>.Instance.ColorSchemeID; } set { Singleton<StoredOptionsManager>.Instance.ColorSchemeID = value; } }
    public string CustomColorScheme { get { return Singleton<StoredOptionsManager>.Instance.CustomColorScheme; } set { Singleton<StoredOptionsManager>.Instance.CustomColorScheme = value; } }
    public bool UseCustomColorScheme { get { return Singleton<StoredOptionsManager>.Instance.UseCustomColorScheme; } set { Singleton<StoredOptionsManager>.Instance.UseCustomColorScheme = value; } }

    /// <summary>
    /// Player colors likewise come from storage.
    /// </summary>
    public int PlayerColorSchemeID { get { return Singleton<StoredOptionsManager>.Instance.PlayerColorSchemeID; } set { Singleton<StoredOptionsManager>.Instance.PlayerColorSchemeID = value; } }
    public string CustomPlayerColorScheme { get { return Singleton<StoredOptionsManager>.Instance.CustomPlayerColorScheme; } set { Singleton<StoredOptionsManager>.Instance.CustomPlayerColorScheme = value; } }
    public bool UseCustomPlayerColorScheme { get { return Singleton<StoredOptionsManager>.Instance.UseCustomPlayerColorScheme; } set { Singleton<StoredOptionsManager>.Instance.UseCustomPlayerColorScheme = value; } }

    /// <summary>
    /// Visual effect toggles pass through to storage.
    /// </summary>
    public bool ShakeEffects { get { return Singleton<StoredOptionsManager>.Instance.ShakeEffects; } set { Singleton<StoredOptionsManager>.Instance.ShakeEffects = value; } }
    public bool AnimatedBackground { get { return Singleton<StoredOptionsManager>.Instance.AnimatedBackground; } set { Singleton<StoredOptionsManager>.Instance.AnimatedBackground = value; } }

    /// <summary>
    /// Display and audio settings pass through to storage; assigning them here persists them as a
    /// local change would.
    /// </summary>
    public int ResolutionWidth { get { return Singleton<StoredOptionsManager>.Instance.ResolutionWidth; } set { Singleton<StoredOptionsManager>.Instance.ResolutionWidth = value; } }
    public int ResolutionHeight { get { return Singleton<StoredOptionsManager>.Instance.ResolutionHeight; } set { Singleton<StoredOptionsManager>.Instance.ResolutionHeight = value; } }
    public bool Fullscreen { get { return Singleton<StoredOptionsManager>.Instance.Fullscreen; } set { Singleton<StoredOptionsManager>.Instance.Fullscreen = value; } }
    public bool VSync { get { return Singleton<StoredOptionsManager>.Instance.VSync; } set { Singleton<StoredOptionsManager>.Instance.VSync = value; } }
    public float VolumeEffects { get { return Singleton<StoredOptionsManager>.Instance.VolumeEffects; } set { Singleton<StoredOptionsManager>.Instance.VolumeEffects = value; } }
    public float VolumeSpeech { get { return Singleton<StoredOptionsManager>.Instance.VolumeSpeech; } set { Singleton<StoredOptionsManager>.Instance.VolumeSpeech = value; } }
    public float VolumeMusic { get { return Singleton<StoredOptionsManager>.Instance.VolumeMusic; } set { Singleton<StoredOptionsManager>.Instance.VolumeMusic = value; } }
    /// <summary>
    /// Single-player mode passes through, while the multiplayer mode below is held only on this
    /// instance.
    /// </summary>
    public int GameModeIdSp { get { return Singleton<StoredOptionsManager>.Instance.GameModeIdSp; } set { Singleton<StoredOptionsManager>.Instance.GameModeIdSp = value; } }
    
    /// <summary>
    /// Starts at 0, whereas the stored multiplayer default is 1.
    /// </summary>
    private int gameModeIdMp;
    public int GameModeIdMp { get { return gameModeIdMp; } set { gameModeIdMp = value; } }
    /// <summary>
    /// Starts as the enum's zero value; the stored default is also 0.
    /// </summary>
    private ComboModifier comboModifier;
    public ComboModifier ComboModifier { get { return comboModifier; } set { comboModifier = value; } }
    private VictoryCondition victoryCondition;
    public VictoryCondition VictoryCondition { get { return victoryCondition; } set { victoryCondition = value; } }
    /// <summary>
    /// Starts at 0, whereas the stored default is 2.
    /// </summary>
    private int timeLimit;
    public int TimeLimit { get { return timeLimit; } set { timeLimit = value; } }
    /// <summary>
    /// Starts at 0, whereas the stored default is 50.
    /// </summary>
    private int scoreLimit;
    public int ScoreLimit { get { return scoreLimit; } set { scoreLimit = value; } }
    /// <summary>
    /// Unlike the stored property, this getter has no web-player check and returns exactly what was
    /// assigned.
    /// </summary>
    private bool useCustomDictionary;
    public bool UseCustomDictionary { get { return useCustomDictionary; } set { useCustomDictionary = value; } }
    private int dictionaryId;
    public int DictionaryId { get { return dictionaryId; } set { dictionaryId = value; } }
    /// <summary>
    /// Null until assigned; the stored counterpart defaults to an empty string.
    /// </summary>
    private string customDictionary;
    public string CustomDictionary { get { return customDictionary; } set { customDictionary = value; } }
    /// <summary>
    /// Both word-length bounds start at 0; no ordering between them is enforced here.
    /// </summary>
    private int wordLengthMin;
    public int WordLengthMin { get { return wordLengthMin; } set { wordLengthMin = value; } }
    private int wordLengthMax;
    public int WordLengthMax { get { return wordLengthMax; } set { wordLengthMax = value; } }
    /// <summary>
    /// Starts false, whereas the stored default is true.
    /// </summary>
    private bool checkCase;
    public bool CheckCase { get { return checkCase; } set { checkCase = value; } }
    /// <summary>
    /// Starts at 0f, whereas the stored default is 1f.
    /// </summary>
    private float speedModifier;
    public float SpeedModifier { get { return speedModifier; } set { speedModifier = value; } }

    /// <summary>
    /// AI speed and online stats pass through to the stored settings, so they keep the stored value.
    /// </summary>
    public float AISpeed { get { return Singleton<StoredOptionsManager>.Instance.AISpeed; } set { Singleton<StoredOptionsManager>.Instance.AISpeed = value; } }

    /// <summary>
    /// Also passes through, so a change made here is written to the local stored options.
    /// </summary>
    public bool OnlineStats { get { return Singleton<StoredOptionsManager>.Instance.OnlineStats; } set { Singleton<StoredOptionsManager>.Instance.OnlineStats = value; } }
}
