/*
 * Declares the server's HTTP endpoints as a Refit interface, so the client is generated from the
 * attribute on each method. Most calls post their request object as a form-url-encoded body. The
 * return type sets how much of the reply the caller gets: a typed body, an ApiResponse wrapper
 * that also carries the status, or the raw HttpResponseMessage.
 */
using System.Net.Http;
using Logbook.MAUI.Features.Dashboard.Models;
using Logbook.MAUI.Features.ForgotPassword.Models;
using Logbook.MAUI.Features.Login.Models;
using Logbook.MAUI.Features.Profile.Models;
using Logbook.MAUI.Features.Register.Models;
using Logbook.MAUI.Features.Trip.Models;
using Logbook.MAUI.Core.Synchronisation.Models;
using Refit;

namespace Logbook.MAUI.Core.Api;

public interface ILogbookApi
{
    /// <summary>
    /// Wrapped in ApiResponse so the status and error of a failed login reach the caller, not only
    /// a deserialized body.
    /// </summary>
    [Post("/login")]
    Task<ApiResponse<LoginResponse>> LoginAsync([Body(BodySerializationMethod.UrlEncoded)] LoginRequest loginRequest);

    /// <summary>
    /// The change set goes out as one string body and the raw response comes back, so the caller
    /// checks the status and reads the reply text.
    /// </summary>
    [Post("/sync")]
    Task<HttpResponseMessage> SyncAsync([Body(BodySerializationMethod.Default)] string changeSet);

    [Post("/sync/resync")]    
    Task<HttpResponseMessage> ReSyncAsync([Body(BodySerializationMethod.UrlEncoded)] ResyncRequest resyncRequest);

    [Post("/Register/SendPassword")]
    Task<bool> RequestPasswordCodeAsync([Body(BodySerializationMethod.UrlEncoded)] PasswordCodeRequest passwordCodeRequest);

    [Post("/Register/ValidatePasswordReset")]
    Task<bool> RequestPasswordChangeAsync([Body(BodySerializationMethod.UrlEncoded)] PasswordChangeRequest passwordChangeRequest);

    [Post("/register/sendvalidationemail")]
    Task<RegisterResponse> SendValidationEmailAsync(
        [Body(BodySerializationMethod.UrlEncoded)] ValidationEmailRequest request);

    [Post("/register/checkvalidationcode")]
    Task<RegisterResponse> ValidateEmailCodeAsync(
         [Body(BodySerializationMethod.UrlEncoded)] ValidationCodeRequest request);
    
    /// <summary>
    /// Like login, returns ApiResponse so the caller can inspect a failed registration.
    /// </summary>
    [Post("/register")]
    Task<ApiResponse<RegisterResponse>> RegisterAsync(
        [Body(BodySerializationMethod.UrlEncoded)] RegisterRequest request);

    [Post("/validateTrip/resend")]
    Task<bool> ResendEmailAsync([Body(BodySerializationMethod.UrlEncoded)] ResendEmailRequest request);

    [Post("/Register/UpdateProfile")]
    Task<ProfileUpdateMessage> UpdateProfileAsync(
        [Body(BodySerializationMethod.UrlEncoded)] ProfileUpdateRequest request
    );

    /// <summary>
    /// Refit fills both query values from the method parameters of the same name; this is the only
    /// GET call here.
    /// </summary>
    [Get("/appmessage?appName={appName}&platform={platform}")]
    Task<List<AppMessage>> GetAppMessages(string appName, string platform);

    [Post("/Submit/Index")]
    Task<SubmissionMessage> SubmitLogbook(
        [Body(BodySerializationMethod.UrlEncoded)] SubmitLogbookRequest request
    );

    [Post("/Submit/EmailProgress")]
    Task<bool> EmailProgress(
        [Body(BodySerializationMethod.UrlEncoded)] EmailProgressRequest request
    );

    [Post("/Register/ResetPassword")]
    Task<bool> UpdatePassword(
        [Body(BodySerializationMethod.UrlEncoded)] ChangePasswordRequest request
    );

    [Post("/Register/DeleteRegistrationAsync")]
    Task<DeleteAccountResponse> DeleteAccount(
        [Body(BodySerializationMethod.UrlEncoded)] DeleteAccountRequest request
    );
}
