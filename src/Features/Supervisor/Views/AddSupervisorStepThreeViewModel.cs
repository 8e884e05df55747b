using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Logbook.MAUI.Core.Helpers;
using Logbook.MAUI.Core.Messenger;
using Logbook.MAUI.Core.Messenger.Messages;
using Logbook.MAUI.Core.Navigation;
using Logbook.MAUI.Features.Common.Views;
using Logbook.MAUI.Features.Supervisor.Resources;
using Logbook.MAUI.Features.Supervisor.Services;

namespace Logbook.MAUI.Features.Supervisor.Views;

/// <summary>
/// Last step of the supervisor form: contact details, then the supervisor is saved.
/// </summary>
public partial class AddSupervisorStepThreeViewModel : BaseContentViewModel
{
    private const int Step = 2;

    private readonly IAddSupervisorService _addSupervisorService;
    private readonly IMessengerService _messengerService;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsButtonEnabled))]
    private string _emailAddress;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsButtonEnabled))]
    private string _phoneNumber;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasErrors))]
    private string _validationMessage;

    public AddSupervisorStepThreeViewModel(INavigationService navigationService,
        IAddSupervisorService addSupervisorService,
        IMessengerService messengerService)
        : base(navigationService)
    {
        _addSupervisorService = addSupervisorService;
        _messengerService = messengerService;
        _addSupervisorService.CurrentTabChanged += OnCurrentTabChanged;
    }

    /// <summary>
    /// True when the form was opened to pick a supervisor; saving then returns to the page that
    /// asked.
    /// </summary>
    public bool SelectSupervisor { get; set; }

    /// <summary>
    /// Page shown after saving outside select mode; the supervisor list when not given.
    /// </summary>
    public string LandingPage { get; set; }

    public bool HasErrors => !string.IsNullOrEmpty(ValidationMessage);

    public bool IsButtonEnabled => !string.IsNullOrWhiteSpace(EmailAddress) && !string.IsNullOrWhiteSpace(PhoneNumber);

    /// <summary>
    /// Shows the current supervisor's values, and the message for a missing one, whenever this step
    /// is opened.
    /// </summary>
    private void OnCurrentTabChanged(object sender, int step)
    {
        if (step != Step)
            return;

        var supervisor = _addSupervisorService.GetCurrentSupervisor();
        EmailAddress = supervisor.EmailAddress;
        PhoneNumber = supervisor.PhoneNumber;
        ShowMissingFieldMessage();
    }

    partial void OnEmailAddressChanged(string value) => ShowMissingFieldMessage();

    partial void OnPhoneNumberChanged(string value) => ShowMissingFieldMessage();

    /// <summary>
    /// A missing email or mobile shows its message; filling both clears it until Save checks them.
    /// </summary>
    private void ShowMissingFieldMessage()
        => ValidationMessage = string.IsNullOrWhiteSpace(EmailAddress) ? SupervisorResources.ValidationEmailMessage
            : string.IsNullOrWhiteSpace(PhoneNumber) ? SupervisorResources.ValidationMobileMessage : null;

    /// <summary>
    /// Checks the email first, then the mobile; only a valid form is saved.
    /// </summary>
    [RelayCommand]
    private async Task Save()
    {
        var email = EmailAddress?.Trim();
        var phone = PhoneNumber?.Trim();

        if (!ValidationHelper.IsEmailValid(email))
        {
            ValidationMessage = SupervisorResources.ValidationEmailMessage;
            return;
        }

        if (!ValidationHelper.IsMobileValid(phone))
        {
            ValidationMessage = SupervisorResources.ValidationMobileMessage;
            return;
        }

        ValidationMessage = null;

        var supervisor = _addSupervisorService.GetCurrentSupervisor();
        supervisor.EmailAddress = email;
        supervisor.PhoneNumber = phone;

        // A supervisor without an ItemGuid is new; the service gives it one.
        var commandType = string.IsNullOrEmpty(supervisor.ItemGuid) ? SupervisorCommandType.Add : SupervisorCommandType.Update;
        await _addSupervisorService.UpsertSupervisorToLocalDbAsync(supervisor);

        if (SelectSupervisor)
        {
            await NavigationService.GoBackAsync(true);
        }
        else
        {
            // The "///" prefix makes this an absolute Shell route that replaces the navigation stack.
            var page = string.IsNullOrEmpty(LandingPage) ? "SupervisorListViewPage" : LandingPage;
            await NavigationService.NavigateToAsync($"///{page}", true);
        }

        // Sent after navigating, so the page shown again is already listening.
        _messengerService.Send(new SupervisorRefreshMessage(supervisor, commandType));
        _messengerService.Send(new SyncMessage());
    }
}
