#pragma warning disable
namespace Refit.Implementation
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Text.Json;
    using System.Threading.Tasks;
    using System.Diagnostics.CodeAnalysis;

    [ExcludeFromCodeCoverage]
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::Logbook.MAUIRefitInternalGenerated.Preserve]
    [global::System.Reflection.Obfuscation(Exclude=true)]
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    static class Generated
    {
        [global::System.Runtime.CompilerServices.ModuleInitializer]
        [DynamicDependency(DynamicallyAccessedMemberTypes.All, typeof(Generated))]
        public static void Initialize()
        {
        }

        [ExcludeFromCodeCoverage]
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::Logbook.MAUIRefitInternalGenerated.Preserve]
        [global::System.Reflection.Obfuscation(Exclude=true)]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        class LogbookMAUICoreApiILogbookApi
            : global::Logbook.MAUI.Core.Api.ILogbookApi
        {
            /// <inheritdoc />
            public HttpClient Client { get; }
            readonly IRequestBuilder requestBuilder;

            /// <inheritdoc />
            public LogbookMAUICoreApiILogbookApi(HttpClient client, IRequestBuilder requestBuilder)
            {
                Client = client;
                this.requestBuilder = requestBuilder;
            }

            /// <inheritdoc />
            public async Task<global::Refit.ApiResponse<global::Logbook.MAUI.Features.Login.Models.LoginResponse>> LoginAsync(global::Logbook.MAUI.Features.Login.Models.LoginRequest loginRequest)
            {
                var ______arguments = new object[] { loginRequest };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("LoginAsync", new global::System.Type[] { typeof(global::Logbook.MAUI.Features.Login.Models.LoginRequest) } );
                return await ((Task<global::Refit.ApiResponse<global::Logbook.MAUI.Features.Login.Models.LoginResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            public async Task<System.Net.Http.HttpResponseMessage> SyncAsync(string changeSet)
            {
                var ______arguments = new object[] { changeSet };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("SyncAsync", new global::System.Type[] { typeof(string) } );
                return await ((Task<global::System.Net.Http.HttpResponseMessage>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            public async Task<System.Net.Http.HttpResponseMessage> ReSyncAsync(global::Logbook.MAUI.Core.Synchronisation.Models.ResyncRequest resyncRequest)
            {
                var ______arguments = new object[] { resyncRequest };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("ReSyncAsync", new global::System.Type[] { typeof(global::Logbook.MAUI.Core.Synchronisation.Models.ResyncRequest) } );
                return await ((Task<global::System.Net.Http.HttpResponseMessage>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            public async Task<bool> RequestPasswordCodeAsync(global::Logbook.MAUI.Features.ForgotPassword.Models.PasswordCodeRequest passwordCodeRequest)
            {
                var ______arguments = new object[] { passwordCodeRequest };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("RequestPasswordCodeAsync", new global::System.Type[] { typeof(global::Logbook.MAUI.Features.ForgotPassword.Models.PasswordCodeRequest) } );
                return await ((Task<bool>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            public async Task<bool> RequestPasswordChangeAsync(global::Logbook.MAUI.Features.ForgotPassword.Models.PasswordChangeRequest passwordChangeRequest)
            {
                var ______arguments = new object[] { passwordChangeRequest };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("RequestPasswordChangeAsync", new global::System.Type[] { typeof(global::Logbook.MAUI.Features.ForgotPassword.Models.PasswordChangeRequest) } );
                return await ((Task<bool>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            public async Task<global::Logbook.MAUI.Features.Register.Models.RegisterResponse> SendValidationEmailAsync(global::Logbook.MAUI.Features.Register.Models.ValidationEmailRequest request)
            {
                var ______arguments = new object[] { request };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("SendValidationEmailAsync", new global::System.Type[] { typeof(global::Logbook.MAUI.Features.Register.Models.ValidationEmailRequest) } );
                return await ((Task<global::Logbook.MAUI.Features.Register.Models.RegisterResponse>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            public async Task<global::Logbook.MAUI.Features.Register.Models.RegisterResponse> ValidateEmailCodeAsync(global::Logbook.MAUI.Features.Register.Models.ValidationCodeRequest request)
            {
                var ______arguments = new object[] { request };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("ValidateEmailCodeAsync", new global::System.Type[] { typeof(global::Logbook.MAUI.Features.Register.Models.ValidationCodeRequest) } );
                return await ((Task<global::Logbook.MAUI.Features.Register.Models.RegisterResponse>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            public async Task<global::Refit.ApiResponse<global::Logbook.MAUI.Features.Register.Models.RegisterResponse>> RegisterAsync(global::Logbook.MAUI.Features.Register.Models.RegisterRequest request)
            {
                var ______arguments = new object[] { request };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("RegisterAsync", new global::System.Type[] { typeof(global::Logbook.MAUI.Features.Register.Models.RegisterRequest) } );
                return await ((Task<global::Refit.ApiResponse<global::Logbook.MAUI.Features.Register.Models.RegisterResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            public async Task<bool> ResendEmailAsync(global::Logbook.MAUI.Features.Trip.Models.ResendEmailRequest request)
            {
                var ______arguments = new object[] { request };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("ResendEmailAsync", new global::System.Type[] { typeof(global::Logbook.MAUI.Features.Trip.Models.ResendEmailRequest) } );
                return await ((Task<bool>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            public async Task<global::Logbook.MAUI.Features.Profile.Models.ProfileUpdateMessage> UpdateProfileAsync(global::Logbook.MAUI.Features.Profile.Models.ProfileUpdateRequest request)
            {
                var ______arguments = new object[] { request };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("UpdateProfileAsync", new global::System.Type[] { typeof(global::Logbook.MAUI.Features.Profile.Models.ProfileUpdateRequest) } );
                return await ((Task<global::Logbook.MAUI.Features.Profile.Models.ProfileUpdateMessage>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            public async Task<global::System.Collections.Generic.List<global::Logbook.MAUI.Features.Dashboard.Models.AppMessage>> GetAppMessages(string appName, string platform)
            {
                var ______arguments = new object[] { appName, platform };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetAppMessages", new global::System.Type[] { typeof(string), typeof(string) } );
                return await ((Task<global::System.Collections.Generic.List<global::Logbook.MAUI.Features.Dashboard.Models.AppMessage>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            public async Task<global::Logbook.MAUI.Features.Dashboard.Models.SubmissionMessage> SubmitLogbook(global::Logbook.MAUI.Features.Dashboard.Models.SubmitLogbookRequest request)
            {
                var ______arguments = new object[] { request };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("SubmitLogbook", new global::System.Type[] { typeof(global::Logbook.MAUI.Features.Dashboard.Models.SubmitLogbookRequest) } );
                return await ((Task<global::Logbook.MAUI.Features.Dashboard.Models.SubmissionMessage>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            public async Task<bool> EmailProgress(global::Logbook.MAUI.Features.Profile.Models.EmailProgressRequest request)
            {
                var ______arguments = new object[] { request };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("EmailProgress", new global::System.Type[] { typeof(global::Logbook.MAUI.Features.Profile.Models.EmailProgressRequest) } );
                return await ((Task<bool>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            public async Task<bool> UpdatePassword(global::Logbook.MAUI.Features.Profile.Models.ChangePasswordRequest request)
            {
                var ______arguments = new object[] { request };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("UpdatePassword", new global::System.Type[] { typeof(global::Logbook.MAUI.Features.Profile.Models.ChangePasswordRequest) } );
                return await ((Task<bool>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            public async Task<global::Logbook.MAUI.Features.Profile.Models.DeleteAccountResponse> DeleteAccount(global::Logbook.MAUI.Features.Profile.Models.DeleteAccountRequest request)
            {
                var ______arguments = new object[] { request };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("DeleteAccount", new global::System.Type[] { typeof(global::Logbook.MAUI.Features.Profile.Models.DeleteAccountRequest) } );
                return await ((Task<global::Logbook.MAUI.Features.Profile.Models.DeleteAccountResponse>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<global::Refit.ApiResponse<global::Logbook.MAUI.Features.Login.Models.LoginResponse>> global::Logbook.MAUI.Core.Api.ILogbookApi.LoginAsync(global::Logbook.MAUI.Features.Login.Models.LoginRequest loginRequest)
            {
                var ______arguments = new object[] { loginRequest };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("LoginAsync", new global::System.Type[] { typeof(global::Logbook.MAUI.Features.Login.Models.LoginRequest) } );
                return await ((Task<global::Refit.ApiResponse<global::Logbook.MAUI.Features.Login.Models.LoginResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<System.Net.Http.HttpResponseMessage> global::Logbook.MAUI.Core.Api.ILogbookApi.SyncAsync(string changeSet)
            {
                var ______arguments = new object[] { changeSet };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("SyncAsync", new global::System.Type[] { typeof(string) } );
                return await ((Task<global::System.Net.Http.HttpResponseMessage>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<System.Net.Http.HttpResponseMessage> global::Logbook.MAUI.Core.Api.ILogbookApi.ReSyncAsync(global::Logbook.MAUI.Core.Synchronisation.Models.ResyncRequest resyncRequest)
            {
                var ______arguments = new object[] { resyncRequest };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("ReSyncAsync", new global::System.Type[] { typeof(global::Logbook.MAUI.Core.Synchronisation.Models.ResyncRequest) } );
                return await ((Task<global::System.Net.Http.HttpResponseMessage>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<bool> global::Logbook.MAUI.Core.Api.ILogbookApi.RequestPasswordCodeAsync(global::Logbook.MAUI.Features.ForgotPassword.Models.PasswordCodeRequest passwordCodeRequest)
            {
                var ______arguments = new object[] { passwordCodeRequest };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("RequestPasswordCodeAsync", new global::System.Type[] { typeof(global::Logbook.MAUI.Features.ForgotPassword.Models.PasswordCodeRequest) } );
                return await ((Task<bool>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<bool> global::Logbook.MAUI.Core.Api.ILogbookApi.RequestPasswordChangeAsync(global::Logbook.MAUI.Features.ForgotPassword.Models.PasswordChangeRequest passwordChangeRequest)
            {
                var ______arguments = new object[] { passwordChangeRequest };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("RequestPasswordChangeAsync", new global::System.Type[] { typeof(global::Logbook.MAUI.Features.ForgotPassword.Models.PasswordChangeRequest) } );
                return await ((Task<bool>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<global::Logbook.MAUI.Features.Register.Models.RegisterResponse> global::Logbook.MAUI.Core.Api.ILogbookApi.SendValidationEmailAsync(global::Logbook.MAUI.Features.Register.Models.ValidationEmailRequest request)
            {
                var ______arguments = new object[] { request };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("SendValidationEmailAsync", new global::System.Type[] { typeof(global::Logbook.MAUI.Features.Register.Models.ValidationEmailRequest) } );
                return await ((Task<global::Logbook.MAUI.Features.Register.Models.RegisterResponse>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<global::Logbook.MAUI.Features.Register.Models.RegisterResponse> global::Logbook.MAUI.Core.Api.ILogbookApi.ValidateEmailCodeAsync(global::Logbook.MAUI.Features.Register.Models.ValidationCodeRequest request)
            {
                var ______arguments = new object[] { request };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("ValidateEmailCodeAsync", new global::System.Type[] { typeof(global::Logbook.MAUI.Features.Register.Models.ValidationCodeRequest) } );
                return await ((Task<global::Logbook.MAUI.Features.Register.Models.RegisterResponse>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<global::Refit.ApiResponse<global::Logbook.MAUI.Features.Register.Models.RegisterResponse>> global::Logbook.MAUI.Core.Api.ILogbookApi.RegisterAsync(global::Logbook.MAUI.Features.Register.Models.RegisterRequest request)
            {
                var ______arguments = new object[] { request };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("RegisterAsync", new global::System.Type[] { typeof(global::Logbook.MAUI.Features.Register.Models.RegisterRequest) } );
                return await ((Task<global::Refit.ApiResponse<global::Logbook.MAUI.Features.Register.Models.RegisterResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<bool> global::Logbook.MAUI.Core.Api.ILogbookApi.ResendEmailAsync(global::Logbook.MAUI.Features.Trip.Models.ResendEmailRequest request)
            {
                var ______arguments = new object[] { request };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("ResendEmailAsync", new global::System.Type[] { typeof(global::Logbook.MAUI.Features.Trip.Models.ResendEmailRequest) } );
                return await ((Task<bool>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<global::Logbook.MAUI.Features.Profile.Models.ProfileUpdateMessage> global::Logbook.MAUI.Core.Api.ILogbookApi.UpdateProfileAsync(global::Logbook.MAUI.Features.Profile.Models.ProfileUpdateRequest request)
            {
                var ______arguments = new object[] { request };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("UpdateProfileAsync", new global::System.Type[] { typeof(global::Logbook.MAUI.Features.Profile.Models.ProfileUpdateRequest) } );
                return await ((Task<global::Logbook.MAUI.Features.Profile.Models.ProfileUpdateMessage>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<global::System.Collections.Generic.List<global::Logbook.MAUI.Features.Dashboard.Models.AppMessage>> global::Logbook.MAUI.Core.Api.ILogbookApi.GetAppMessages(string appName, string platform)
            {
                var ______arguments = new object[] { appName, platform };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetAppMessages", new global::System.Type[] { typeof(string), typeof(string) } );
                return await ((Task<global::System.Collections.Generic.List<global::Logbook.MAUI.Features.Dashboard.Models.AppMessage>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<global::Logbook.MAUI.Features.Dashboard.Models.SubmissionMessage> global::Logbook.MAUI.Core.Api.ILogbookApi.SubmitLogbook(global::Logbook.MAUI.Features.Dashboard.Models.SubmitLogbookRequest request)
            {
                var ______arguments = new object[] { request };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("SubmitLogbook", new global::System.Type[] { typeof(global::Logbook.MAUI.Features.Dashboard.Models.SubmitLogbookRequest) } );
                return await ((Task<global::Logbook.MAUI.Features.Dashboard.Models.SubmissionMessage>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<bool> global::Logbook.MAUI.Core.Api.ILogbookApi.EmailProgress(global::Logbook.MAUI.Features.Profile.Models.EmailProgressRequest request)
            {
                var ______arguments = new object[] { request };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("EmailProgress", new global::System.Type[] { typeof(global::Logbook.MAUI.Features.Profile.Models.EmailProgressRequest) } );
                return await ((Task<bool>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<bool> global::Logbook.MAUI.Core.Api.ILogbookApi.UpdatePassword(global::Logbook.MAUI.Features.Profile.Models.ChangePasswordRequest request)
            {
                var ______arguments = new object[] { request };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("UpdatePassword", new global::System.Type[] { typeof(global::Logbook.MAUI.Features.Profile.Models.ChangePasswordRequest) } );
                return await ((Task<bool>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<global::Logbook.MAUI.Features.Profile.Models.DeleteAccountResponse> global::Logbook.MAUI.Core.Api.ILogbookApi.DeleteAccount(global::Logbook.MAUI.Features.Profile.Models.DeleteAccountRequest request)
            {
                var ______arguments = new object[] { request };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("DeleteAccount", new global::System.Type[] { typeof(global::Logbook.MAUI.Features.Profile.Models.DeleteAccountRequest) } );
                return await ((Task<global::Logbook.MAUI.Features.Profile.Models.DeleteAccountResponse>)______func(Client, ______arguments)).ConfigureAwait(false);
            }
        }
    }
}
#pragma warning restore
