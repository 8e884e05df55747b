using System.Net;

namespace Logbook.MAUI.Features.Common.Models;

/// <summary>
/// The status of an API reply, kept for callers that wrap the reply in their own result.
/// </summary>
public class BaseApiResult
{
    public bool IsSuccessStatusCode { get; set; }
    public HttpStatusCode StatusCode { get; set; }
}
