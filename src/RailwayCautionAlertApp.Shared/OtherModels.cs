using System.ComponentModel.DataAnnotations;
using SnkNetShared.InputValidator;
using SnkNetShared.Models;

namespace RailwayCautionAlertApp.Shared.OtherModels;

/// <summary>An uploaded CSV of signals; its columns are given in the README.</summary>
public class CheckPointImportModel
{
    [Display(Name = "CSV File")]
    [ListRequired]
    public List<UploadResult> Fileupload { get; set; } = new();
}

/// <summary>An uploaded CSV of OHE masts.</summary>
public class MastImportModel
{
    [Display(Name = "CSV File")]
    [ListRequired]
    public List<UploadResult> Fileupload { get; set; } = new();
}

/// <summary>An uploaded CSV of speed alerts.</summary>
public class SpeedLimitImportModel
{
    [Display(Name = "CSV File")]
    [ListRequired]
    public List<UploadResult> Fileupload { get; set; } = new();
}
