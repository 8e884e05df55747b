namespace Logbook.MAUI.Core.Constants;

public static class AppConstants
{
    public static class Logging
    {
        /// <summary>
        /// Key of the logged parameter that names the method an exception came from.
        /// </summary>
        public const string MethodName = "MethodName";
    }
}
