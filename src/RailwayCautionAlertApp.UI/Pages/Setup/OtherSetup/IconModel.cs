/*
 * Holds the form input for an icon: its signboard type chosen from a drop-down, a code, a name, an
 * active flag, a list of uploaded image results, a display position and optional alert text.
 * Required and RequiredNonZero mark the fields the form must fill.
 */
using SnkNetBlazor.Models;
using SnkNetShared.InputValidator;
using SnkNetShared.Models;
using SnkNetShared.Services;
using System.ComponentModel.DataAnnotations;
using SnkNetShared.Enumerators;

namespace RailwayCautionAlertApp.UI.Pages.Setup.OtherSetup
{
    public class IconModel : InputModelBase
    {
        [JsonPropInfo(ColumnType.DropDown)]
        [Display(Name = "Type")]
        [RequiredNonZero]
        public int SignboardTypeId { get; set; }

        [Display(Name = "Code")]
        [Required]
        public string Code { get; set; } = "";

        [Display(Name = "Name")]
        [Required]
        public string Name { get; set; } = "";

        [Display(Name = "Is Active")]
        public bool IsActive { get; set; } = true;

        [Display(Name = "Upload the Image")]
        [JsonPropInfo(ColumnType.Upload)]
        public List<UploadResult> UploadedFile { get; set; } = new();

        [Display(Name = "Display Position")]
        [JsonPropInfo]
        [RequiredNonZero]
        public int Position { get; set; } = 3;

        [Display(Name = "Alert Text (Optional)")]
        [JsonPropInfo]
        public string AlertText { get; set; } = "";
    }
}
