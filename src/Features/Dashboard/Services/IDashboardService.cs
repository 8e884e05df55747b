/*
 * Supplies dashboard data: an hours summary, manually adjusted hours, approved day trips and
 * approved night trips, and app messages. ViewAppMessage takes one message and returns a boolean.
 */
using Logbook.MAUI.Features.Dashboard.Models;
using Logbook.MAUI.Features.Trip.Models;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Logbook.MAUI.Features.Dashboard.Services;

public interface IDashboardService
{
    Task<HoursSummary> GetHoursSummary();

    Task<ManualAdjustmentDTO> GetManualAdjustedHours();

    Task<List<TripDTO>> GetApprovedDayTrips();

    Task<List<TripDTO>> GetApprovedNightTrips();

    Task<List<AppMessage>> GetAppMessages();

    Task<bool> ViewAppMessage(AppMessage message);
}
