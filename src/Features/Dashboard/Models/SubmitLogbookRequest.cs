/*
 * Request body whose two required strings serialize under the JSON keys ItemGuid and changeset.
 */
using System.Text.Json.Serialization;

namespace Logbook.MAUI.Features.Dashboard.Models;

public class SubmitLogbookRequest
{
    [JsonPropertyName("ItemGuid")]
    public required string ItemGuid { get; set; }

    [JsonPropertyName("changeset")]
    public required string Changeset { get; set; }
}
