/*
 * Copies three values from IConfiguration into properties, each read under a key spelled exactly
 * like its property, so renaming a property changes the key it reads; an absent key leaves that
 * property null.
 */
using CloudNimble.EasyAF.Configuration;
using Microsoft.Extensions.Configuration;

namespace GarroLio.TalleTec.Blazor.Admin.Client
{

    /// <summary>
    /// The client's addresses, read from wwwroot/appsettings.json.
    /// </summary>
    public class AdminConfiguration : ConfigurationBase
    {

        #region Constructors

        public AdminConfiguration(IConfiguration configuration)
        {
            AppRoot = configuration[nameof(AppRoot)];
            ApiRoot = configuration[nameof(ApiRoot)];
            ApiClientName = configuration[nameof(ApiClientName)];
        }

        #endregion

    }

}
