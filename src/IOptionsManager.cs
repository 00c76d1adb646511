/// <summary>
/// The match rules that OptionsManager reads through whichever store is in charge: the local
/// StoredOptionsManager with authority, the RemoteOptionsManager (the host's copy) on a client.
/// </summary>
public interface IOptionsManager
{
    int GameModeIdMp { get; set; }
    ComboModifier ComboModifier { get; set; }
    VictoryCondition VictoryCondition { get; set; }
    int TimeLimit { get; set; }
    int ScoreLimit { get; set; }
    bool UseCustomDictionary { get; set; }
    int DictionaryId { get; set; }
    string CustomDictionary { get; set; }
    int WordLengthMin { get; set; }
    int WordLengthMax { get; set; }
    bool CheckCase { get; set; }
    float SpeedModifier { get; set; }
    float AISpeed { get; set; }
}
