/*
 * Outcome of a profile update, given as a success flag and message text.
 */
namespace Logbook.MAUI.Features.Profile.Models
{
    public class ProfileUpdateMessage
    {
        public bool Success { get; set; }
        public string Message { get; set; }
    }
}
