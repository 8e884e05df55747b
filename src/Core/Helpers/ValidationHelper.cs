using System.Text.RegularExpressions;

namespace Logbook.MAUI.Core.Helpers;

/// <summary>
/// Input rules shared by registration, password reset and password change.
/// </summary>
public static class ValidationHelper
{
    private static readonly Regex EmailRegex = new(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");
    private static readonly Regex LicenceRegex = new(@"^\d{1,9}$");
    private static readonly Regex MobileRegex = new(@"^04\d{8}$");

    /// <summary>
    /// One @, something before it and a dotted domain after it, with no spaces.
    /// </summary>
    public static bool IsEmailValid(string email)
    {
        return !string.IsNullOrEmpty(email) && EmailRegex.IsMatch(email);
    }

    /// <summary>
    /// Between 6 and 25 characters.
    /// </summary>
    public static bool IsPasswordValid(string password)
    {
        return password?.Length is >= 6 and <= 25;
    }

    /// <summary>
    /// Digits only, at most 9.
    /// </summary>
    public static bool IsLicenceValid(string licence)
    {
        return !string.IsNullOrEmpty(licence) && LicenceRegex.IsMatch(licence.Trim());
    }

    /// <summary>
    /// An Australian mobile: 10 digits starting with 04; spaces are ignored.
    /// </summary>
    public static bool IsMobileValid(string mobile)
    {
        return !string.IsNullOrEmpty(mobile) && MobileRegex.IsMatch(mobile.Replace(" ", string.Empty));
    }

    /// <summary>
    /// The message to show for a check; empty when the check found nothing wrong.
    /// </summary>
    public static string GetValidationMessage(string message)
    {
        return string.IsNullOrWhiteSpace(message) ? string.Empty : message.Trim();
    }
}
