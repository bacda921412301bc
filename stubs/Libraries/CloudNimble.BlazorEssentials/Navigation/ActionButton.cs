// Stand-in for CloudNimble.BlazorEssentials (not served here): ActionButton, with the members the client calls.
using Microsoft.AspNetCore.Components.Web;

namespace CloudNimble.BlazorEssentials.Navigation
{

    /// <summary>
    /// A button of an action menu.
    /// </summary>
    public class ActionButton
    {

        #region Properties

        public Func<MouseEventArgs, Task>? ActionMethod { get; set; }

        /// <summary>
        /// The text on the button; "DIVIDER" makes it a divider.
        /// </summary>
        public string? ButtonText { get; set; }

        public string? IconClass { get; set; }

        public Func<bool> IsDisabledFunc { get; set; } = () => false;

        #endregion

    }

}
