/*
 * Bootstraps the WebAssembly host. App is mounted at #app and HeadOutlet after head. Configuration
 * and two named HttpClients are registered, both based at ApiRoot and sending browser credentials,
 * along with scoped app state, view models and a polling service. A single SignalR hub connection,
 * MSAL authentication, MetaMask-backed Web3 services and Havit UI services are registered before
 * the host runs. AppState resolves the hub connection, the HttpClient factory and ApiClient from
 * this container, so its constructor dependencies must all stay registered here.
 */
using BlazarLabs.BlazarChain.Core;
using CloudNimble.BlazorEssentials;
using CloudNimble.BlazorEssentials.Navigation;
using CloudNimble.EasyAF.Configuration;
using CloudNimble.EasyAF.OData;
using Havit.Blazor.Components.Web;
using Havit.Blazor.Components.Web.Bootstrap;
using GarroLio.TalleTec.Blazor.Admin.Client.Services;
using GarroLio.TalleTec.Blazor.Admin.Client.Shared.Layout;
using GarroLio.TalleTec.Blazor.Admin.Client.ViewModels;
using MetaMask.Blazor;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Microsoft.AspNetCore.Http.Connections;
using Microsoft.AspNetCore.SignalR.Client;
using Nethereum.JsonRpc.Client;
using Nethereum.RPC.NonceServices;
using Nethereum.Web3;

namespace GarroLio.TalleTec.Blazor.Admin.Client
{
    public static class Program
    {

        #region Methods

        public static async Task Main(string[] args)
        {
            var builder = WebAssemblyHostBuilder.CreateDefault(args);
            builder.RootComponents.Add<App>("#app");
            builder.RootComponents.Add<HeadOutlet>("head::after");

            #region Blazorance Services

            // Resolved as ConfigurationBase so that the HttpClient setup and the hub builder below
            // can read ApiRoot and AppRoot.
            builder.Services.AddSingleton<ConfigurationBase, AdminConfiguration>();
            // The handler must itself be registered so AddHttpMessageHandler can resolve it. Both
            // named clients put it in their pipeline.
            builder.Services.AddScoped<IncludeRequestCredentialsMessageHandler>()
                .AddHttpClient(AppState.AnonymousClientName,
                    (s, h) => h.BaseAddress = new Uri(s.GetService<ConfigurationBase>()!.ApiRoot!))
                .AddHttpMessageHandler<IncludeRequestCredentialsMessageHandler>();
            // The name comes from the ApiClientName configuration key and must equal
            // config.ApiClientName, which AppState.LoadCurrentSale uses to create its client.
            builder.Services.AddHttpClient(builder.Configuration[nameof(ConfigurationBase.ApiClientName)]!,
                    (s, h) => h.BaseAddress = new Uri(s.GetService<ConfigurationBase>()!.ApiRoot!))
                .AddHttpMessageHandler<IncludeRequestCredentialsMessageHandler>();
            builder.Services.AddScoped<StateHasChangedConfig>();
            builder.Services.AddScoped<ApiClient>();
            builder.Services.AddScoped<AppState>();
            builder.Services.AddScoped<IndexViewModel>();
            builder.Services.AddScoped<HelpCenterViewModel>();
            builder.Services.AddScoped<AccountDetailsViewModel>();
            builder.Services.AddScoped<PollingService>();

            #endregion Blazorance Services

            // Registered as a singleton, so AppState and every other consumer share one
            // connection.
            builder.Services.AddSingleton(serviceProviders =>
            {
                var config = serviceProviders.GetService<ConfigurationBase>();

                return new HubConnectionBuilder()
                .WithUrl(new Uri($"{config!.AppRoot}BlazarChainHub"), options =>
                {
                    // Wraps SignalR's HTTP handler so the hub's HTTP requests also carry browser
                    // credentials.
                    options.HttpMessageHandlerFactory = innerHandler => new IncludeRequestCredentialsMessageHandler
                    {
                        InnerHandler = innerHandler
                    };
                }).WithAutomaticReconnect().Build();
            });

            #region Authentication

            builder.Services.SetupMsalWithAlexisAuthentication(builder.Configuration);

            #endregion Authentication

            #region Web3

            builder.Services.AddMetaMaskBlazor();
            builder.Services.AddScoped<IClient, MetaMaskWeb3ClientFactory>();
            builder.Services.AddScoped<IContractProxyFactory, MetaMaskWeb3ClientFactory>();
            // Registered as delegates so the factories can create a Web3 instance per URL, or a
            // nonce service per account and client, on demand.
            builder.Services.AddSingleton<Func<string, IWeb3>>(url => new Web3(url));
            builder.Services.AddSingleton<Func<string, IClient, INonceService>>((account, client) => new InMemoryNonceService(account, client));
            builder.Services.AddSingleton<IWeb3Factory, Web3Factory>();
            builder.Services.AddSingleton<INonceServiceFactory, NonceServiceFactory>();

            #endregion Web3

            #region Havit Framework

            builder.Services.AddHxServices();
            builder.Services.AddHxMessenger();

            #endregion Havit Framework

            await builder.Build().RunAsync();
        }

        #endregion Methods
    }
}
