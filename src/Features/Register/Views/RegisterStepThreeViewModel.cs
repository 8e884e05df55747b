/*
 * Holds the licence and mobile numbers for the third registration step, calls Validate on each
 * edit, checks both with ValidationHelper and copies them into MainViewModel in SaveData.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Logbook.MAUI.Core.Helpers;
using Logbook.MAUI.Core.Navigation;
using Logbook.MAUI.Features.Register.Resources;

namespace Logbook.MAUI.Features.Register.Views;

public partial class RegisterStepThreeViewModel : BaseRegisterStepViewModel
{
    #region Properties

    /// <summary>
    /// The toolkit generates a public LicenseNumber property from this field and calls
    /// OnLicenseNumberChanged after each change.
    /// </summary>
    [ObservableProperty]
    private string _licenseNumber;

    [ObservableProperty]
    private string _mobileNumber;

    #endregion

    #region Constructor

    public RegisterStepThreeViewModel(INavigationService navigationService) :
        base(navigationService)
    {
    }

    #endregion

    #region Methods

    /// <summary>
    /// Validates on every edit so the message tracks the current input.
    /// </summary>
    partial void OnLicenseNumberChanged(string value)
    {
        Validate();
    }

    partial void OnMobileNumberChanged(string value)
    {
        Validate();
    }

    public override void SaveData()
    {
        MainViewModel.LicenceNumber = LicenseNumber;
        MainViewModel.MobileNumber = MobileNumber;
    }

    public override bool CheckData()
    {
        var message = string.Empty;

        var result = true;
        // The mobile number is checked only once the licence passes, so at most one message is
        // set; if both pass, message stays empty.
        if (!ValidationHelper.IsLicenceValid(LicenseNumber))
        {
            message = RegisterResources
                .StepThreeValidationLicenceMessage;
            result = false;
        }
        else if (!ValidationHelper.IsMobileValid(MobileNumber))
        {
            message = RegisterResources
                .StepThreeValidationMobileMessage;
            result = false;
        }

        ValidationMessage = ValidationHelper.GetValidationMessage(message);
        return result;
    }

    #endregion
}
