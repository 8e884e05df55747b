using AutoMapper;
using Logbook.MAUI.Core.Database.Models;
using Logbook.MAUI.Features.Dashboard.Models;
using Logbook.MAUI.Features.Profile.Models;
using Logbook.MAUI.Features.Supervisor.Models;
using Logbook.MAUI.Features.Trip.Models;
using Logbook.MAUI.Features.Vehicle.Models;

namespace Logbook.MAUI.Mappings;

/// <summary>
/// Maps the stored rows to the DTOs the pages work with, and back where pages save them. Members
/// match by name.
/// </summary>
public class MappingProfile : AutoMapper.Profile
{
    public MappingProfile()
    {
        CreateMap<Core.Database.Models.Vehicle, VehicleDTO>().ReverseMap();
        CreateMap<Core.Database.Models.Supervisor, SupervisorDTO>().ReverseMap();
        CreateMap<Core.Database.Models.Trip, TripDTO>().ReverseMap();
        CreateMap<TripValidation, TripValidationDTO>().ReverseMap();
        CreateMap<ManualAdjustment, ManualAdjustmentDTO>();
        CreateMap<Core.Database.Models.Profile, ProfileDTO>();
    }
}
