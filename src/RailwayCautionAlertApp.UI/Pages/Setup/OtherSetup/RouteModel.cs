/*
 * Holds the form input for a route between two stations: its code, name, direction, active flag
 * and the stations it passes through. Required and RequiredNonZero mark the fields that must be
 * filled, and ValidateComplexType lets an object-graph validator also check each
 * PassesThroughStation entry.
 */
using SnkNetBlazor.Models;
using SnkNetShared.InputValidator;
using SnkNetShared.Services;
using System.ComponentModel.DataAnnotations;
using SnkNetShared.Enumerators;

namespace RailwayCautionAlertApp.UI.Pages.Setup.OtherSetup
{
    public class RouteModel : InputModelBase
    {
        [JsonPropInfo(ColumnType.DropDown)]
        [Display(Name = "From Station")]
        [RequiredNonZero]
        public int FromStationId { get; set; }

        [JsonPropInfo(ColumnType.DropDown)]
        [Display(Name = "To Station")]
        [RequiredNonZero]
        public int ToStationId { get; set; }

        [Display(Name = "Route Code")]
        [Required]
        public string Code { get; set; } = "";

        [Display(Name = "Route Name")]
        [Required]
        public string Name { get; set; } = "";

        [Display(Name = "Route Direction")]
        [JsonPropInfo]
        [Required]
        public string Direction { get; set; } = "";

        [Display(Name = "Is Active")]
        public bool IsActive { get; set; } = true;

        [Display(Name = "Passes Through Stations")]
        [JsonPropInfo]
        [ValidateComplexType]
        [ListRequired]
        public List<PassesThroughStation> PassStationInfo { get; set; } = new() { new PassesThroughStation() };
    }

    public class PassesThroughStation
    {
        [Display(Name = "Station")]
        [RequiredNonZero]
        public int StationId { get; set; }
    }
}
