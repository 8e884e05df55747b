/*
 * Carries a user id and password. Here UserId is serialized as id, not as the itemGuid name that
 * the other profile requests use.
 */
using System.Text.Json.Serialization;

namespace Logbook.MAUI.Features.Profile.Models
{
    public class EmailProgressRequest
    {
        [JsonPropertyName("id")]
        public required string UserId { get; set; }
		
        [JsonPropertyName("pwd")]
        public required string Password { get; set; }
    }
}
