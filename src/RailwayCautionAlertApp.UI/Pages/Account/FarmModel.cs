/*
 * Holds the input for a farm record. It combines data-annotation labels and Required checks with
 * JsonPropInfo markers (ComboBox for country, state and city) and OnInputChange hooks that name
 * handler methods for country and state changes.
 */
namespace RailwayCautionAlertApp.UI.Pages.Account;

using System.ComponentModel.DataAnnotations;
using SnkNetBlazor.Models;
using SnkNetShared.Enumerators;
using SnkNetShared.Services;

public class FarmModel : InputModelBase
{
    [Display(Name = "Farm Name")]
    [Required]
    public string Name { get; set; }

    [Display(Name = "Address")]
    [JsonPropInfo]
    public string Address { get; set; }

    /// <summary>
    /// The handler is named by a string, so renaming that method is not caught by the compiler.
    /// </summary>
    [Display(Name = "State")]
    [JsonPropInfo(ColumnType.ComboBox)]
    [OnInputChange("OnStateChangeAsync")]
    public int? StateId { get; set; }

    [Display(Name = "City")]
    [Required]
    [JsonPropInfo(ColumnType.ComboBox)]
    public int? CityId { get; set; }

    [Display(Name = "Farm Owner Name")]
    [Required]
    [JsonPropInfo]
    public string FarmOwner { get; set; }

    public string Code { get; set; } = "~R~K~";

    [Display(Name = "Country")]
    [JsonPropInfo(ColumnType.ComboBox)]
    [OnInputChange("OnCountryChangeAsync")]
    public int CountryId { get; set; } = 1;

    /// <summary>
    /// Required rejects empty strings, so this default fails validation until a number is entered.
    /// </summary>
    [Display(Name = "Mob Number")]
    [Required]
    [JsonPropInfo]
    public string PhoneNo { get; set; } = "";

    [Display(Name = "Email")]
    [JsonPropInfo]
    public string Email { get; set; } = "";

    [Display(Name = "Is Active")]
    public bool IsActive { get; set; } = true;
}
