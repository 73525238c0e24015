/*
 * Models the form for recording a medicine purchase: supplier, medicine, quantity, total cost,
 * purchase date and remarks. It builds on InputModelBase and uses data-annotation attributes for
 * labels and required checks, plus JsonPropInfo column types.
 */
using System.ComponentModel.DataAnnotations;
using SnkNetBlazor.Models;
using SnkNetShared.Enumerators;
using SnkNetShared.InputValidator;
using SnkNetShared.Services;


namespace RailwayCautionAlertApp.UI.Pages.Transaction;

public class TransactionInputModel : InputModelBase
{
    public int ParamId { get; set; }

    [Display(Name = "Supplier")]
    [JsonPropInfo(ColumnType.IntNonZero)]
    [RequiredNonZero]
    public int MedicineVendorId { get; set; }

    [Display(Name = "Medicine")]
    [JsonPropInfo(ColumnType.IntNonZero)]
    [RequiredNonZero]
    public int MedicineId { get; set; }

    [Display(Name = "Quantity")]
    [Required]
    [JsonPropInfo]
    public decimal Quantity { get; set; }

    [Display( Name = "Total Cost")]
    [Required]
    [JsonPropInfo]
    public decimal TotalCost { get; set; }

    public string Code { get; set; } = "~R~K~";
    public string Name { get; set; } = "";


    [Display(Name = "Purchased at")]
    [Required]
    public DateTime TransactionDate { get; set; } = DateTime.Now;


    [Display(Name = "Remarks")]
    [JsonPropInfo(ColumnType.LongString)]
    public string Remarks { get; set; } = "";
    public bool IsActive { get; set; } = true;

}
