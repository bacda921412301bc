/*
 * A base view model that keeps an ApiClient alongside the services held by ViewModelBase, so
 * derived view models such as the help center one receive it through one constructor.
 */
using System.Linq.Expressions;
using System.Net.Http;
using CloudNimble.BlazorEssentials;
using CloudNimble.EasyAF.Configuration;
using CloudNimble.EasyAF.Core;
using CloudNimble.EasyAF.OData;
using Microsoft.AspNetCore.Components;

namespace GarroLio.TalleTec.Blazor.Admin.Client.ViewModels
{
    public class LunarClientViewModelBase : ViewModelBase<ConfigurationBase, AppState>
    {

        #region Properties

        /// <summary>
        /// Set only by the constructor, with no null check; the null! initializer just silences
        /// nullable warnings until then.
        /// </summary>
        public ApiClient ODataClient { get; private set; } = null!;

        #endregion

        #region Constructors

        public LunarClientViewModelBase(NavigationManager navigationManager, IHttpClientFactory httpClientFactory, ApiClient odataClient,
            ConfigurationBase configuration, AppState appState) : base(navigationManager, httpClientFactory, configuration, appState, null)
        {
            ODataClient = odataClient;
        }

        #endregion

    }


}
