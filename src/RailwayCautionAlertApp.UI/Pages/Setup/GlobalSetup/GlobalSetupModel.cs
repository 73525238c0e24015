/*
 * Holds the global setup form input: Code is required with at least two characters, Name is
 * required, and IsActive starts as true.
 */
using System.ComponentModel.DataAnnotations;
using SnkNetBlazor.Models;

namespace RailwayCautionAlertApp.UI.Pages.Setup.GlobalSetup
{
    public class GlobalSetupModel : InputModelBase
    {
        [Display(Name = "Code")]
        [Required, MinLength(2)]
        public string Code { get; set; } = "~R~K~";

        [Display(Name = "Name")]
        [Required]
        public string Name { get; set; } = "";

        [Display(Name = "Is Active")]
        public bool IsActive { get; set; } = true;
    }
}
