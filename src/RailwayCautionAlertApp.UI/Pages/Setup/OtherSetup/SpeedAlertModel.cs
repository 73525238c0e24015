/*
 * Form model for a speed alert on a route. It holds the route and station ids, a direction, and a
 * list of speed-limit entries. Each entry spans two stations and two masts and has a limit, a WC
 * flag and a description. Attributes supply labels and validation, and list entries are marked for
 * nested validation.
 */
using SnkNetBlazor.Models;
using SnkNetShared.Enumerators;
using SnkNetShared.InputValidator;
using SnkNetShared.Services;
using System.ComponentModel.DataAnnotations;

namespace RailwayCautionAlertApp.UI.Pages.Setup.OtherSetup;

public class SpeedAlertModel : InputModelBase
{
    [JsonPropInfo(ColumnType.Int)]
    [Display(Name = "Route")]
    [RequiredNonZero()]
    public int RouteId { set; get; }

    /// <summary>
    /// Unlike RouteId, these station ids and Direction carry no validation attributes. Each list
    /// entry has its own validated station pair.
    /// </summary>
    [JsonPropInfo(ColumnType.Int)]
    public int FromStationId { set; get; }

    [JsonPropInfo(ColumnType.Int)]
    public int ToStationId { set; get; }

    public string Code { get; set; } = "~R~K~";
    public string Name { get; set; } = "";

    /// <summary>
    /// Set from the local clock at the moment the model is constructed.
    /// </summary>
    public DateTime TransactionDate { set; get; } = DateTime.Now;
    [Display(Name = "Is Active")]
    public bool IsActive { set; get; } = true;

    [JsonPropInfo]
    public string Direction { get; set; } = "";

    [JsonPropInfo]
    [Display(Name = "OHE Mast Information")]
    [ListRequired()]
    [ValidateComplexType()]
    public List<SpeedAlertCoords> SpeedLimitInfo { get; set; } = [new SpeedAlertCoords()];


}


public class SpeedAlertCoords
{
    [Display(Name = "From Station")]
    [RequiredNonZero()]
    public int FromStationId { get; set; }

    [Display(Name = "To Station")]
    [RequiredNonZero()]
    public int ToStationId { get; set; }

    [Display(Name = "Speed Limit")]
    [Required()]
    public decimal SpeedLimit { get; set; }

    [Display(Name = "Has WC")]
    [Required()]
    public bool HasWc { get; set; }

    [Display(Name = "From OHE Mast")]
    [Required()]
    public string FromMastNo { get; set; } = "";

    [Display(Name = "To OHE Mast")]
    [Required()]
    public string ToMastNo { get; set; } = "";

    [Display(Name = "Description")]
    public string Description { get; set; } = "";

}
