/// <summary>
/// Identifies a dictionary by type and id string. WordCount is left out of Equals and GetHashCode,
/// so two instances match on type and id alone, whatever their counts.
/// </summary>
public class DictionaryId
{
    public DictionaryType Type;
    public string Id;
    public int WordCount;

    public DictionaryId(DictionaryType type, string id)
	{
        Type = type;
        Id = id;
        WordCount = 0;
	}

    public override bool Equals(object obj)
    {
        if (!(obj is DictionaryId))
        {
            return false;
        }
        DictionaryId target = (DictionaryId)obj;
        return Type == target.Type && Id.Equals(target.Id);
    }

    public override int GetHashCode()
    {
        return Type.GetHashCode() ^ Id.GetHashCode();
    }
}
