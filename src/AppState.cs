/*
 * Holds the client-side state shared by the admin UI: the current chain id, the current and next
 * sale, the sale types and the asset collection chain for that chain. Most data arrives in
 * response to SignalR hub events. "Connected" supplies the chain id and starts the two sale
 * summary loads through the anonymous HttpClient. "UserRegistered" loads sale types, the
 * collection chain and the full current sale through the OData client and the configured API
 * client. The client asks the hub for that registration from the PropertyChanged handler, once
 * ClaimsPrincipal holds an authenticated identity with claims. Each load method returns a success
 * flag, and the hub handlers fold these flags into LoadingStatus.
 */
using CloudNimble.BlazorEssentials;
using CloudNimble.BlazorEssentials.Navigation;
using CloudNimble.EasyAF.Configuration;
using CloudNimble.EasyAF.Core.Converters;
using CloudNimble.EasyAF.OData;
using GarroLio.Lunar.Core;
using GarroLio.Lunar.Core.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.JSInterop;
using Simple.OData.Client;
using System.Net.Http.Json;
using System.Security.Claims;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace GarroLio.TalleTec.Blazor.Admin.Client
{
    public class AppState : AppStateBase
    {

        #region Constants

        /// <summary>
        /// Name of the HttpClient that Program registers against ApiRoot. The sale summary calls
        /// use it, and LoadCurrentSale uses the configured API client instead.
        /// </summary>
        public const string AnonymousClientName = "Anonymous";

        #endregion

        #region Fields

        private readonly ConfigurationBase config;
        private AssetSale currentSale;
        private bool disposedValue;
        private AssetSaleSummary nextSaleStatus;
        private AssetCollectionChain assetCollectionChain;
        private ApiClient oDataClient;
        /// <summary>
        /// Shared by request serialization and response parsing. Default-valued properties are
        /// omitted when writing, enums travel as strings, and IgnoreAuditFieldsJsonConverterFactory
        /// is applied to every call below.
        /// </summary>
        private JsonSerializerOptions jsonSerializerOptions = new()
        {
            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingDefault,
            Converters = { new JsonStringEnumConverter(), new IgnoreAuditFieldsJsonConverterFactory() }
        };

        #endregion

        #region Public Properties

        public HubConnection HubConnection { get; set; }

        /// <summary>
        /// The current chain ID that the application is connected to.
        /// </summary>
        public int CurrentChainId { get; set; }

        public AssetSale CurrentSale { get => currentSale; set => Set(() => CurrentSale, ref currentSale!, value); }

        public AssetSaleSummary NextSaleStatus { get => nextSaleStatus; set => Set(() => NextSaleStatus, ref nextSaleStatus!, value); }

        public AssetCollectionChain AssetCollectionChain { get => assetCollectionChain; set => Set(() => AssetCollectionChain, ref assetCollectionChain!, value); }

        public List<ActionButton> FooterActions { get; private set; }

        public List<ActionButton> HeaderActions { get; private set; }

        /// <summary>
        /// A list of <see cref="SaleType"/> objects for the current chain.
        /// </summary>
        public List<SaleType> SaleTypes { get; set; }

        /// <summary>
        /// The remaining allocation of the current <see cref="CurrentSale" />.
        /// </summary>
        public int? RemainingAllocation { get; set; }

        #endregion Public Properties

        #region Constructors

        public AppState(HubConnection hubConnection,
            NavigationManager navigationManager,
            IHttpClientFactory httpClientFactory,
            ConfigurationBase config, ApiClient oDataClient,
            IJSRuntime jsRuntime,
            IWebAssemblyHostEnvironment webAssemblyHostEnvironment,
            StateHasChangedConfig stateHasChangedConfig
            ) : base(navigationManager, httpClientFactory, jsRuntime, webAssemblyHostEnvironment, stateHasChangedConfig)
        {
            HubConnection = hubConnection;
            this.config = config;
            this.oDataClient = oDataClient;

            List<NavigationItem> navItems = new();
            LoadNavItems(navItems);
            // Subscribed in the constructor so that ClaimsPrincipal and other property changes are
            // handled from the start.
            PropertyChanged += AppState_PropertyChanged;

            // Starts with an empty sale so bindings have an object before hub data arrives. The
            // load methods may later replace it with null.
            CurrentSale = new AssetSale();

            // The server pushes the chain id on connect. Both summaries load concurrently, and
            // LoadingStatus becomes Loaded only if both return true; for example, results {true,
            // false} give Error.
            HubConnection.On<int>("Connected", async (chainId) =>
            {
                CurrentChainId = chainId;
                var success = await Task.WhenAll(LoadCurrentSaleSummary(), LoadNextSaleSummary());
                LoadingStatus = success.ToList().All(c => c is true) ? LoadingStatus.Loaded : LoadingStatus.Error;
            });

            // Sale types load first, then the chain and sale data. Any false result marks
            // LoadingStatus as Error.
            HubConnection.On("UserRegistered", async () =>
            {
                var saleTypesLoaded = await LoadSaleTypes();
                var assetCollectionChainLoaded = await LoadAssetCollectionChain();
                var success = await Task.WhenAll(LoadAssetCollectionChain(), LoadCurrentSale());
                // For example, if sale types return true and the array is {true, true}, the status
                // is Loaded. If sale types return false, the status is Error whatever the array
                // holds.
                LoadingStatus = saleTypesLoaded is false || success.ToList().All(c => c is true) is false ? LoadingStatus.Error : LoadingStatus.Loaded;
            });

        }

        private void AppState_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(LoadingStatus):
                    break;
                case nameof(ClaimsPrincipal):
                    // The hub registration sends the id claim, so principals that are
                    // unauthenticated or have no claims leave early. Returning here also skips the
                    // StateHasChanged.Action call at the end.
                    if (ClaimsPrincipal?.Identity?.IsAuthenticated is not true || ClaimsPrincipal?.Claims.Count() == 0) { return; }
                    // Not awaited, so the handler continues without waiting for the server's
                    // reply.
                    HubConnection!.InvokeAsync("ClientRegisterUser", ClaimsPrincipal.GetIdClaim());
                    break;
                default:
                    break;
            }
            // Every other property change, LoadingStatus included, ends here and notifies the UI.
            StateHasChanged.Action();
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// StartAsync is called only from Disconnected. For any other state with wait set to true,
        /// the method polls once a second while the state is Connecting. A Reconnecting or
        /// Connected state ends the loop at once.
        /// </summary>
        public async Task StartSignalRHub(bool wait = false)
        {
            switch (HubConnection!.State)
            {
                case HubConnectionState.Disconnected:
                    await HubConnection.StartAsync();
                    break;
                default:
                    if (wait is false) { break; }
                    while (HubConnection.State == HubConnectionState.Connecting)
                    {
                        Console.WriteLine("Waiting 1 second for SignalR connection...");
                        await Task.Delay(1000);
                    }
                    break;
            }
        }

        /// <summary>
        /// When the query returns no entries, the previous SaleTypes stay unchanged and the method
        /// reports false.
        /// </summary>
        public async Task<bool> LoadSaleTypes()
        {
            var results = await oDataClient.For<SaleType>().FindEntriesAsync();
            if (results.Any())
            {
                SaleTypes = results.ToList();
            }
            return results.Any();
        }

        /// <summary>
        /// Posts the chain id to GetCurrentSaleSummary() relative to ApiRoot. Only DisplayName is
        /// copied into a fresh AssetSale, and the remaining allocation is stored in its own
        /// property.
        /// </summary>
        public async Task<bool> LoadCurrentSaleSummary()
        {
            var httpClient = HttpClientFactory.CreateClient(AnonymousClientName);
            var results = await httpClient.PostAsJsonAsync("GetCurrentSaleSummary()", new { chainId = CurrentChainId }, jsonSerializerOptions);
            if (results.IsSuccessStatusCode is false)
            {
                CurrentSale = null!;
                return results.IsSuccessStatusCode;
            }
            var resultContent = await results.Content.ReadAsStringAsync();
            if (string.IsNullOrWhiteSpace(resultContent))
            {
                CurrentSale = null!;
                // A success status with a blank body still returns true, so the caller sees
                // success while CurrentSale is null.
                return results.IsSuccessStatusCode;
            }
            var saleSummary = JsonSerializer.Deserialize<AssetSaleSummary>(resultContent, jsonSerializerOptions);
            CurrentSale = new AssetSale()
            {
                DisplayName = saleSummary!.DisplayName
            };
            RemainingAllocation = saleSummary.RemainingAllocation;
            return results.IsSuccessStatusCode;
        }

        /// <summary>
        /// Follows the same flow as LoadCurrentSaleSummary, but keeps the whole deserialized
        /// summary in NextSaleStatus.
        /// </summary>
        public async Task<bool> LoadNextSaleSummary()
        {
            var httpClient = HttpClientFactory.CreateClient(AnonymousClientName);
            var results = await httpClient.PostAsJsonAsync("GetNextSaleSummary()", new { chainId = CurrentChainId }, jsonSerializerOptions);
            if (results.IsSuccessStatusCode is false)
            {
                NextSaleStatus = null!;
                return results.IsSuccessStatusCode;
            }
            var resultContent = await results.Content.ReadAsStringAsync();
            if (string.IsNullOrWhiteSpace(resultContent))
            {
                NextSaleStatus = null!;
                return results.IsSuccessStatusCode;
            }
            NextSaleStatus = JsonSerializer.Deserialize<AssetSaleSummary>(resultContent, jsonSerializerOptions);
            // The flag is set on the client after parsing, so every next-sale summary loaded here
            // is marked as needing a timer.
            NextSaleStatus!.RequiresTimer = true;
            return results.IsSuccessStatusCode;
        }

        /// <summary>
        /// Uses the client named by config.ApiClientName. That name must match the one Program
        /// registers from the ApiClientName configuration key.
        /// </summary>
        public async Task<bool> LoadCurrentSale()
        {
            var httpClient = HttpClientFactory.CreateClient(config.ApiClientName);
            var results = await httpClient.PostAsJsonAsync("GetCurrentSale()", new { chainId = CurrentChainId }, jsonSerializerOptions);
            if (results.IsSuccessStatusCode is false)
            {
                CurrentSale = null!;
                return results.IsSuccessStatusCode;
            }
            var resultContent = await results.Content.ReadAsStringAsync();
            if (string.IsNullOrWhiteSpace(resultContent))
            {
                CurrentSale = null!;
                return results.IsSuccessStatusCode;
            }
            CurrentSale = JsonSerializer.Deserialize<AssetSale>(resultContent, jsonSerializerOptions);
            return results.IsSuccessStatusCode;
        }

        /// <summary>
        /// Gets the AssetCollectionChain instance for the UI.
        /// </summary>
        public async Task<bool> LoadAssetCollectionChain()
        {
            // Expands ChainNetwork and AssetCollection, filters on the current chain id, projects
            // to three fields and takes the first entry. Any exception returns false and leaves
            // AssetCollectionChain as it was.
            try
            {
                var result = await oDataClient
                    .For<AssetCollectionChain>()
                    .Expand(c => c.ChainNetwork)
                    .Expand(c => c.AssetCollection)
                    .Filter(c => c.ChainNetwork!.ChainId == CurrentChainId)
                    .Select(c => new
                    {
                        ContractAddress = c.ContractAddress,
                        ChainNetwork = c.ChainNetwork,
                        DisplayName = c.AssetCollection!.DisplayName
                    })
                    .FindEntryAsync();
                AssetCollectionChain = result;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// Only records the disposed flag, so repeated calls are no-ops.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                disposedValue = true;
            }
        }

        #endregion Protected Methods
    }
}
