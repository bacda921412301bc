// Stand-in for CloudNimble.EasyAF.Configuration (not served here): ConfigurationBase.
namespace CloudNimble.EasyAF.Configuration
{

    /// <summary>
    /// The addresses a client reaches its back end at.
    /// </summary>
    public abstract class ConfigurationBase
    {

        #region Properties

        /// <summary>
        /// The root address of the application, ending in a slash.
        /// </summary>
        public string? AppRoot { get; set; }

        /// <summary>
        /// The root address of the API, ending in a slash.
        /// </summary>
        public string? ApiRoot { get; set; }

        /// <summary>
        /// The name of the HttpClient that calls the API for a signed-in user.
        /// </summary>
        public string? ApiClientName { get; set; }

        #endregion

    }

}
