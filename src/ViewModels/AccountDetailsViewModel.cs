/*
 * A view model for account details whose only code is a constructor that hands its services to the
 * base class and null-checks two of them.
 */
using System.Dynamic;
using System.Net.Http;
using System.Web;
using CloudNimble.BlazorEssentials;
using CloudNimble.EasyAF.Configuration;
using CloudNimble.EasyAF.Core;
using Microsoft.AspNetCore.Components;

namespace GarroLio.TalleTec.Blazor.Admin.Client.ViewModels
{
    /// <summary>
    /// View model for the Account Details.
    /// </summary>
    public class AccountDetailsViewModel : ViewModelBase<ConfigurationBase, AppState>
    {

        #region Constructors

        public AccountDetailsViewModel(ConfigurationBase configuration, AppState appState, NavigationManager uriHelper, IHttpClientFactory httpClientFactory)
            : base(uriHelper, httpClientFactory, configuration, appState, null)
        {
            // These checks run only after the base constructor has already received both values;
            // configuration and uriHelper are not checked here.
            Ensure.ArgumentNotNull(httpClientFactory, nameof(httpClientFactory));
            Ensure.ArgumentNotNull(appState, nameof(appState));
        }

        #endregion

    }

}
