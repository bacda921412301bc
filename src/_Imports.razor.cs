/*
 * Holds an empty type whose Execute method does nothing.
 */
namespace GarroLio.TalleTec.Blazor.Admin.Client
{
    public class _Imports
    {
        protected void Execute()
        {
        }
    }
}
