/*
 * Carries a login reply: response content plus an optional server key.
 */
using Logbook.MAUI.Features.Common.Models;

namespace Logbook.MAUI.Features.Login.Models;

public class LoginApiResult: BaseApiResult
{
    /// <summary>
    /// Login stores this in secure storage only when it is non-empty.
    /// </summary>
    public string? ServerKey { get; set; }
    public LoginResponse? Content { get; set; }
}
