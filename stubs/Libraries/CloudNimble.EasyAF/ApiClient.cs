// Stand-in for CloudNimble.EasyAF.OData (not served here): ApiClient.
using CloudNimble.EasyAF.Configuration;
using Simple.OData.Client;

namespace CloudNimble.EasyAF.OData
{

    /// <summary>
    /// The OData client of the API, on the HttpClient that <see cref="ConfigurationBase.ApiClientName"/> names.
    /// </summary>
    public class ApiClient : ODataClient
    {

        public ApiClient(IHttpClientFactory httpClientFactory, ConfigurationBase configuration)
            : base(httpClientFactory.CreateClient(configuration.ApiClientName!))
        {
        }

    }

}
