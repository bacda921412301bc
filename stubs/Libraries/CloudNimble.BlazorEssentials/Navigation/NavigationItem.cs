// Stand-in for CloudNimble.BlazorEssentials (not served here): NavigationItem, with the members the client calls.
using System.Security.Claims;

namespace CloudNimble.BlazorEssentials.Navigation
{

    /// <summary>
    /// An entry of the navigation menu.
    /// </summary>
    public class NavigationItem
    {

        #region Properties

        public string? Category { get; set; }

        public bool IsVisible { get; set; } = true;

        public string? PageTitle { get; set; }

        /// <summary>
        /// Values the page reads, such as its Department.
        /// </summary>
        public dynamic? Parameters { get; set; }

        /// <summary>
        /// The roles that see the item; none means every signed-in user.
        /// </summary>
        public string[] Roles { get; set; } = [];

        public string? Url { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Whether <paramref name="user"/> may see the item.
        /// </summary>
        public bool IsVisibleToUser(ClaimsPrincipal user) => Roles.Length == 0 || Roles.Any(user.IsInRole);

        #endregion

    }

}
