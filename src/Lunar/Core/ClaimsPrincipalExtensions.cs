using System.Security.Claims;

namespace GarroLio.Lunar.Core
{

    /// <summary>
    /// Reads the Lunar claims of a signed-in user.
    /// </summary>
    public static class ClaimsPrincipalExtensions
    {

        #region Constants

        /// <summary>
        /// The claim that holds the user's id.
        /// </summary>
        public const string IdClaimType = "sub";

        #endregion

        #region Methods

        /// <summary>
        /// Gets the user's id from the <see cref="IdClaimType"/> claim, or null when the user has none.
        /// </summary>
        public static string GetIdClaim(this ClaimsPrincipal principal) => principal.FindFirst(IdClaimType)?.Value;

        #endregion

    }

}
