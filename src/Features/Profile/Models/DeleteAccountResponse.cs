/*
 * Result of an account deletion, given as a success flag and a message.
 */
namespace Logbook.MAUI.Features.Profile.Models
{
    public class DeleteAccountResponse
    {
        public bool Success { get; set; }
        public string Message { get; set; }
    }
}
