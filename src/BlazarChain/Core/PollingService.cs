namespace BlazarLabs.BlazarChain.Core
{

    /// <summary>
    /// The client's polling service; Program registers it, and no part of the client calls it yet.
    /// </summary>
    public class PollingService
    {
    }

}
