using System.Net;
using Logbook.MAUI.Core.Api;
using Logbook.MAUI.Features.Register.Models;

namespace Logbook.MAUI.Features.Register.Services;

/// <summary>
/// Calls the register endpoints of the API.
/// </summary>
public class RegisterService : IRegisterService
{
    private readonly ILogbookApi logbookApi;

    public RegisterService(ILogbookApi logbookApi)
    {
        this.logbookApi = logbookApi;
    }

    public async Task<RegisterApiResult> RegisterAsync(RegisterRequest request)
    {
        var result = await this.logbookApi.RegisterAsync(request);

        // As with login, a null response becomes an unsuccessful result with BadRequest status.
        var registerApiResult = new RegisterApiResult()
        {
            IsSuccessStatusCode = result?.IsSuccessStatusCode ?? false,
            StatusCode = result?.StatusCode ?? HttpStatusCode.BadRequest,
            Content = result?.Content
        };

        // The server key comes in the X-K header; only the first value is kept.
        if (result?.Headers?.TryGetValues("X-K", out var values) == true)
        {
            registerApiResult.ServerKey = values.First();
        }

        return registerApiResult;
    }

    public Task<RegisterResponse> SendValidationEmail(ValidationEmailRequest request)
        => this.logbookApi.SendValidationEmailAsync(request);

    public Task<RegisterResponse> ValidateEmailCodeAsync(ValidationCodeRequest request)
        => this.logbookApi.ValidateEmailCodeAsync(request);
}
