/*
 * Form model for a mast record. It holds two station ids, a route direction and a list of
 * coordinate entries, each with latitude, longitude, position and mast number. DataAnnotations
 * attributes supply the labels and the validation, and the list is marked so its entries are
 * validated too.
 */
using SnkNetBlazor.Models;
using SnkNetShared.Enumerators;
using SnkNetShared.InputValidator;
using SnkNetShared.Services;
using System.ComponentModel.DataAnnotations;

namespace RailwayCautionAlertApp.UI.Pages.Setup.OtherSetup;

public class MastModel : InputModelBase
{
    [JsonPropInfo(ColumnType.Int)]
    [Display(Name = "From Station")]
    [RequiredNonZero()]
    public int FromStationId { set; get; }

    [JsonPropInfo(ColumnType.Int)]
    [Display(Name = "To Station")]
    [RequiredNonZero()]
    public int ToStationId { set; get; }

    /// <summary>
    /// Code starts as a fixed non-empty literal, so a new model never has an empty Code, while Name
    /// starts empty.
    /// </summary>
    public string Code { get; set; } = "~R~K~";
    public string Name { get; set; } = "";
    [Display(Name = "Is Active")]
    public bool IsActive { set; get; } = true;

    [JsonPropInfo]
    [Display(Name = "Route Direction")]
    [Required()]
    public string Direction { get; set; } = "";

    [JsonPropInfo]
    [Display(Name = "OHE Mast Information")]
    [ListRequired()]
    [ValidateComplexType()]
    public List<MastCoords> MastCoordsInfo { get; set; } = [new MastCoords()];

}


public class MastCoords
{
    [Display(Name = "Latitude")]
    [RequiredNonZero()]
    public double Latitude { get; set; }

    [Display(Name = "Longitude")]
    [RequiredNonZero()]
    public double Longitude { get; set; }

    [Display(Name = "Position")]
    [OptionalRequiredNonZero("IsPositionOverridden")]
    public int Position { get; set; }

    [Display(Name = "OHE Mast No")]
    [Required()]
    public string MastNo { get; set; } = "";

}
