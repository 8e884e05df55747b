/*
 * Logs in and out, and holds terms-and-conditions text read through a property and replaced by
 * SetTermsCondition.
 */
using System.Threading.Tasks;
using Logbook.MAUI.Features.Login.Models;

namespace Logbook.MAUI.Features.Login.Services;

public interface IAuthService
{
    string TermsCondition { get; }
    Task<LoginApiResult> LoginAsync(LoginRequest request);
    Task LogoutAsync();
    void SetTermsCondition(string newTermsCondition);
}
