namespace Logbook.MAUI.Core.Constants;

/// <summary>
/// Shell routes of the pages the app navigates to by name.
/// </summary>
public static class PageConstants
{
    public const string StartUpPage = "StartUpPage";
    public const string LoginPage = "LoginPage";
}
