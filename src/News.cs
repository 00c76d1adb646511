/// <summary>
/// StatisticsAPIManager imports the namespace News, but uses nothing from it. A namespace only
/// exists in C# while it holds a type, so this placeholder keeps it; it is not used anywhere.
/// </summary>
namespace News
{
    internal static class NewsNamespace
    {
    }
}
