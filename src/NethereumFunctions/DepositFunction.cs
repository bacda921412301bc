using Nethereum.ABI.FunctionEncoding.Attributes;
using Nethereum.Contracts;

namespace GarroLio.TalleTec.Blazor.Admin.Client.NethereumFunctions
{

    /// <summary>
    /// The sale contract's payable <c>deposit</c> function; the payment travels in <see cref="FunctionMessage.AmountToSend"/>.
    /// </summary>
    [Function("deposit")]
    public class DepositFunction : FunctionMessage
    {
    }

}
