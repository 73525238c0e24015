/*
 * Pairs a module id with two flags that mark attachments and a map location as mandatory.
 */
using System.ComponentModel.DataAnnotations;

namespace RailwayCautionAlertApp.UI.Pages.Shared
{
    public class FilesByModuleModel
    {
        [Display(Name = "Module")]
        public int ModuleId { get; set; }
        [Display(Name = "Is Attachment Mandatory")]
        public bool IsAttachmentMandate { get; set; }
        [Display(Name = "Is Map Location Mandatory")]
        public bool IsMapLocationMandate { get; set; }

    }
}
