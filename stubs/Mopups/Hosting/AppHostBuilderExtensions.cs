// Stand-in for Mopups.Hosting.AppHostBuilderExtensions.
using Microsoft.Extensions.DependencyInjection;
using Mopups.Interfaces;
using Mopups.Services;

namespace Mopups.Hosting;

public static class AppHostBuilderExtensions
{
    /// <summary>
    /// Hands the app-wide popup stack to DI as IPopupNavigation.
    /// </summary>
    public static MauiAppBuilder ConfigureMopups(this MauiAppBuilder builder)
    {
        builder.Services.AddSingleton(MopupService.Instance);
        return builder;
    }
}
