// Stand-in for CommunityToolkit.Maui.AppBuilderExtensions.
namespace CommunityToolkit.Maui;

public static class AppBuilderExtensions
{
    /// <summary>
    /// The package hooks its platform handlers in here. The stand-in's converters and TouchBehavior
    /// work on plain MAUI controls, so there is nothing to hook and the builder comes back as is.
    /// </summary>
    public static MauiAppBuilder UseMauiCommunityToolkit(this MauiAppBuilder builder) => builder;
}
