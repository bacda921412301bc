// Stand-in for Havit.Blazor.Components.Web(.Bootstrap) (not served here): ThemeColor, DropdownMenuAlignment and the registration calls.
using Microsoft.Extensions.DependencyInjection;

namespace Havit.Blazor.Components.Web
{

    /// <summary>
    /// Registers the Hx components' services; the stand-in components need none.
    /// </summary>
    public static class HxServiceCollectionExtensions
    {

        public static IServiceCollection AddHxServices(this IServiceCollection services) => services;

        public static IServiceCollection AddHxMessenger(this IServiceCollection services) => services;

    }

}

namespace Havit.Blazor.Components.Web.Bootstrap
{

    /// <summary>
    /// The Bootstrap theme colors.
    /// </summary>
    public enum ThemeColor
    {
        Primary
    }

    /// <summary>
    /// Which edge of its toggle a dropdown menu lines up with.
    /// </summary>
    public enum DropdownMenuAlignment
    {
        Start,
        End
    }

}
