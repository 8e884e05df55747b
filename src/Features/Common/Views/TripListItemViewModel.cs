/*
 * Shows one trip as a list row. Setting Trip, including in the constructor, rebuilds the route,
 * date, start time and duration strings and sets exactly one of the pending, approved or rejected
 * flags. The delete command asks the user to confirm before it passes the trip's ItemGuid to the
 * trip service. The edit command opens the detail page with that guid, and adds a landing-page key
 * when the row came from the dashboard.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Logbook.MAUI.Core.Essentials;
using Logbook.MAUI.Core.Navigation;
using Logbook.MAUI.Features.Common.Resources;
using Logbook.MAUI.Features.Trip.Models;
using Logbook.MAUI.Features.Trip.Resources;
using Logbook.MAUI.Features.Trip.Services;
using Logbook.MAUI.Core.Extensions;

namespace Logbook.MAUI.Features.Common.Views
{
	public partial class TripListItemViewModel : BaseContentViewModel
	{		
		[ObservableProperty]
		private TripDTO? _trip;
		[ObservableProperty]
		private string _location;
		[ObservableProperty]
		private string _tripDate;
		[ObservableProperty]
		private string _startTime;
		[ObservableProperty]
		private string _duration;
		[ObservableProperty]
		private bool _isRejected;
		[ObservableProperty]
		private bool _isPending;
		[ObservableProperty]
		private bool _isApproved;
		[ObservableProperty]
		private bool _isFromDashboard;
		[ObservableProperty]
		private bool _hasSyncOccured;
		[ObservableProperty]
		private bool _canSwipe;

        private IAlertService _alertService;
        private IAddTripService _addTripService;

        public TripListItemViewModel(TripDTO trip, INavigationService navigationService, IAlertService alertService, IAddTripService addTripService)
            : base(navigationService)
		{
            // Assigning through the generated property raises OnTripChanged, so the display fields
            // are filled before the constructor returns.
            Trip = trip;
            _alertService = alertService;
            _addTripService = addTripService;

            // This is copied only here, because UpdateData never touches it, so later Trip changes
            // leave it as it was.
            HasSyncOccured = Trip.HasSyncOccured;
        }

        partial void OnTripChanged(TripDTO? oldValue, TripDTO? newValue)
        {
            UpdateData();
        }

        public void UpdateData()
        {
            // Setting Trip to the same instance raises no change, so calling this method directly
            // is how the row refreshes after the DTO itself is mutated.
            if (Trip == null)
                return;

            // Location is set only when both ends are known; otherwise it keeps its previous
            // value.
            if (!string.IsNullOrEmpty(Trip.StartLocation) && !string.IsNullOrEmpty(Trip.FinishLocation))
            {
                Location = $"{Trip.StartLocation} - {Trip.FinishLocation}";
            }

            if (Trip.StartTripTime != null)
            {
                TripDate = Trip.StartTripTime.Value.ToString("dd MMM yyyy");
                // "hh" with "tt" gives a 12-hour clock with an AM/PM marker.
                StartTime = Trip.StartTripTime.Value.ToString("hh:mm tt");
            }

            if (Trip.StartTripTime != null)
            {
                if (Trip.EndTripTime != null)
                {
                    // Duration needs both times; if either is missing, the old text stays.
                    Duration = (Trip.EndTripTime.Value - Trip.StartTripTime.Value).ToFormattedDuration();
                }
            }

            // Pending is the default. Rejected is checked before Validated, so a trip flagged as
            // both shows as rejected.
            IsPending = true;
            IsApproved = false;
            IsRejected = false;

            if (Trip.Rejected == true)
            {
                IsRejected = true;
                IsPending = false;
                IsApproved = false;

                return;
            }

            if (Trip.Validated == true)
            {
                IsRejected = false;
                IsPending = false;
                IsApproved = true;

                return;
            }
        }

        [RelayCommand]
        public async Task DeleteTrip()
        {
            if (Trip == null)
                return;

            var confirmation = await _alertService.ShowConfirmationAsync(TripResources.DeleteTripTitle, TripResources.DeleteTripWarning, CommonResources.Yes, CommonResources.No);
            // Nothing is deleted unless the user confirms.
            if (confirmation)
            {
                await _addTripService.DeleteTripAsync(Trip.ItemGuid);
            }
        }

        [RelayCommand]
        async Task EditTrip()
        {
            if (Trip == null)
                return;

            Dictionary<string, object> parameters = new()
            {
                { "tripGuid", Trip.ItemGuid },
                { "newTrip", false },
            };

            if (IsFromDashboard)
            {
                // This key is added only for dashboard rows, so detail pages opened from other
                // lists never receive it.
                parameters.Add("LandingPage", "DashboardPage");
            }

            await NavigationService.NavigateToAsync("TripDetailPage", true, parameters);
        }
    }
}
