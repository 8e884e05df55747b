/*
 * Declares registration calls that each take one request object and return a task: account
 * creation, sending an email code and checking it.
 */
using Logbook.MAUI.Features.Register.Models;

namespace Logbook.MAUI.Features.Register.Services;

public interface IRegisterService
{
    Task<RegisterApiResult> RegisterAsync(RegisterRequest request);
    Task<RegisterResponse> SendValidationEmail(ValidationEmailRequest request);
    Task<RegisterResponse> ValidateEmailCodeAsync(ValidationCodeRequest request);
}
