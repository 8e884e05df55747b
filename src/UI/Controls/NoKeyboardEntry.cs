/*
 * Defines an Entry subclass whose only added member is a parameterless constructor calling the
 * base.
 */
namespace Logbook.MAUI.UI.Controls
{
    public class NoKeyboardEntry : Entry
    {
        #region Startup
        public NoKeyboardEntry() : base()
        {
        }
        #endregion // Startup
    }
}
