/*
 * Request body for a password change, holding the old and new passwords. System.Text.Json writes
 * each property under the short name in its attribute, so UserId is sent as itemGuid.
 */
using System.Text.Json.Serialization;

namespace Logbook.MAUI.Features.Profile.Models
{
    public class ChangePasswordRequest
    {
        [JsonPropertyName("itemGuid")]
        public required string UserId { get; set; }

        [JsonPropertyName("email")]
        public required string Email { get; set; }
		
        [JsonPropertyName("pwd")]
        public required string NewPassword { get; set; }
		
        [JsonPropertyName("oldpwd")]
        public required string OldPassword { get; set; }
    }
}
