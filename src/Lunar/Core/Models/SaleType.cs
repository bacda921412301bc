namespace GarroLio.Lunar.Core.Models
{

    /// <summary>
    /// A kind of sale offered on a chain.
    /// </summary>
    public class SaleType
    {
    }

}
