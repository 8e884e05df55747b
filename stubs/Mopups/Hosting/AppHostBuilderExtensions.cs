// Stand-in for Mopups.Hosting.AppHostBuilderExtensions.
namespace Mopups.Hosting;

public static class AppHostBuilderExtensions
{
    /// <summary>
    /// The package hooks its platform handlers and the back button in here. The stand-in's popups
    /// have no platform to draw on, so there is nothing to hook and the builder comes back as is.
    /// </summary>
    public static MauiAppBuilder ConfigureMopups(this MauiAppBuilder builder) => builder;
}
