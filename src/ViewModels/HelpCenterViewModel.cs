/*
 * A view model for the help center page that adds no members of its own; its constructor passes
 * every argument, including the ApiClient, unchanged to LunarClientViewModelBase, which stores
 * that client.
 */
using System.Dynamic;
using System.Net.Http;
using System.Web;
using CloudNimble.BlazorEssentials;
using CloudNimble.EasyAF.Configuration;
using CloudNimble.EasyAF.Core;
using CloudNimble.EasyAF.OData;
using Microsoft.AspNetCore.Components;

namespace GarroLio.TalleTec.Blazor.Admin.Client.ViewModels
{
    /// <summary>
    /// View model for the Help Center page.
    /// </summary>
    public class HelpCenterViewModel : LunarClientViewModelBase
    {

        #region Constructors

        public HelpCenterViewModel(NavigationManager uriHelper, IHttpClientFactory httpClientFactory, ApiClient odataClient, ConfigurationBase configuration, AppState appState) :
            base(uriHelper, httpClientFactory, odataClient, configuration, appState)
        {

        }

        #endregion
    }
}
