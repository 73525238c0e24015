/*
 * Holds a role's code, name and active flag along with its menu selection, which is held twice: as
 * a list of strings shown as checkboxes and as a TreeNode.
 */
using SnkNetBlazor.Models;
using SnkNetShared.Models;
using SnkNetShared.Enumerators;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using SnkNetShared.Services;

namespace RailwayCautionAlertApp.UI.Pages.Setup.PersonSetup
{
    public class RoleModel:InputModelBase
    {
        [Display(Name = "Code")]
        [Required]
        public string Code { get; set; } = "";

        [Display(Name = "Name")]
        [Required]
        public string Name { get; set; } = "";

        [Display(Name = "Is Active")]
        public bool IsActive { get; set; } = true;

        [Display(Name = "Menu")]
        [JsonPropInfo(ColumnType.Checkbox)]
        public List<string> MenuList { get; set; } = new List<string>();

        /// <summary>
        /// This shares the "Menu" label with MenuList, and nothing in this class keeps the two in
        /// step.
        /// </summary>
        [Display(Name = "Menu")]
        public TreeNode Menu { get; set; } = new TreeNode();
    }
}
