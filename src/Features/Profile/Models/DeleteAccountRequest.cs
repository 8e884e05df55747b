/*
 * Request body for deleting an account. It pairs the user's identifiers with a reason and the
 * password, and the JSON names come from the attributes, so UserId is again sent as itemGuid.
 */
using System.Text.Json.Serialization;

namespace Logbook.MAUI.Features.Profile.Models
{
    public class DeleteAccountRequest
    {
        [JsonPropertyName("itemGuid")]
        public required string UserId { get; set; }

        [JsonPropertyName("email")]
        public required string Email { get; set; }

        [JsonPropertyName("reason")]
        public required string Reason { get; set; }

        [JsonPropertyName("password")]
        public required string Password { get; set; }
    }
}
