using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace GarroLio.TalleTec.Blazor.Admin.Client.Shared.Layout
{

    /// <summary>
    /// The footer for all page layouts.
    /// </summary>
    public partial class Footer :
        ComponentBase
    {
    }

}
