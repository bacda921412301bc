// Stand-in for CloudNimble.BlazorEssentials (not served here): LoadingStatus.
namespace CloudNimble.BlazorEssentials
{

    /// <summary>
    /// How far an application state has loaded.
    /// </summary>
    public enum LoadingStatus
    {
        NotLoaded,
        Loaded,
        Error
    }

}
