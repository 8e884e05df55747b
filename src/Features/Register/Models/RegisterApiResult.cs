/*
 * Holds a registration call's server key and parsed response alongside the shared base result
 * fields.
 */
using Logbook.MAUI.Features.Common.Models;

namespace Logbook.MAUI.Features.Register.Models;

public class RegisterApiResult : BaseApiResult
{
    public string? ServerKey { get; set; }
    public RegisterResponse? Content { get; set; }
}
