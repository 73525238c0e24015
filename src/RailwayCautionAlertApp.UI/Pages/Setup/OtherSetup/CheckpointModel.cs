/*
 * Holds the form input for a checkpoint between a from and a to station, with a route direction
 * and a list of coordinate entries, each with an icon, latitude, longitude, optional speed limit
 * and position. Display names label the fields, and the validation attributes on each property
 * check the input. ValidateComplexType lets an object-graph validator descend into each
 * CheckPointCoords item as well as the checkpoint itself.
 */
using SnkNetBlazor.Models;
using SnkNetShared.InputValidator;
using SnkNetShared.Services;
using System.ComponentModel.DataAnnotations;
using SnkNetShared.Enumerators;

namespace RailwayCautionAlertApp.UI.Pages.Setup.OtherSetup
{
    public class CheckpointModel : InputModelBase
    {
        [JsonPropInfo(ColumnType.DropDown)]
        [Display(Name = "From Station")]
        [RequiredNonZero]
        public int FromStationId { get; set; }

        [JsonPropInfo(ColumnType.DropDown)]
        [Display(Name = "To Station")]
        [RequiredNonZero]
        public int ToStationId { get; set; }

        public string Code { get; set; } = "~R~K~";

        [Display(Name = "Checkpoint Name")]
        public string Name { get; set; } = "";

        [Display(Name = "Is Active")]
        public bool IsActive { get; set; } = true;

        [Display(Name = "Route Direction")]
        [JsonPropInfo]
        [Required]
        public string Direction { get; set; } = "";

        [Display(Name = "Coordinates")]
        [JsonPropInfo]
        [ListRequired]
        [ValidateComplexType]
        public List<CheckPointCoords> CheckPointCoordsInfo { get; set; } = new() { new CheckPointCoords() };
    }

    public class CheckPointCoords
    {
        [Display(Name = "Icon")]
        [RequiredNonZero]
        public int IconId { get; set; }

        [Display(Name = "Latitude")]
        [RequiredNonZero]
        public double Latitude { get; set; }

        [Display(Name = "Longitude")]
        [RequiredNonZero]
        public double Longitude { get; set; }

        [Display(Name = "Speed Limit")]
        public double? SpeedLimit { get; set; }

        public bool IsPositionOverridden { get; set; }

        [Display(Name = "Position")]
        [OptionalRequiredNonZero("IsPositionOverridden")]
        public int Position { get; set; }
    }
}
