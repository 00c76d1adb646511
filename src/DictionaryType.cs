/// <summary>
/// Where a dictionary comes from: a built-in list, a file in the local dictionary folder, or a
/// list sent by the host.
/// </summary>
public enum DictionaryType
{
    Default,
    CustomLocal,
    CustomRemote
}
