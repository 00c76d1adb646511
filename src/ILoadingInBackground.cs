/// <summary>
/// Work that goes on while levels load. Implementers add themselves to
/// Loader.LoadingInBackgroundObjects; after a level is loaded, Loader holds back OnLevelLoaded
/// until every object required for that level reports that it is finished.
/// </summary>
public interface ILoadingInBackground
{
    bool IsFinished();

    bool IsRequiredForLevel(int level);
}
