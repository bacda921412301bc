namespace BlazarLabs.BlazarChain.Core
{

    /// <summary>
    /// Marks the service that gives contract calls a way to the chain.
    /// </summary>
    public interface IContractProxyFactory
    {
    }

}
