/*
 * Form model for an employee's role permissions: two string lists both labelled "Menu" with an
 * ImageUrl column hint, and a TreeNode shown as "Permissions" that starts non-null.
 */
using Microsoft.AspNetCore.Components.Web;
using SnkNetBlazor.Models;
using SnkNetShared.Enumerators;
using SnkNetShared.Models;
using SnkNetShared.Services;
using System.ComponentModel.DataAnnotations;
using TreeNode = SnkNetShared.Models.TreeNode;

namespace RailwayCautionAlertApp.UI.Pages.Setup.PersonSetup
{
    public class EmployeeRoleModel
    {
        [Display(Name = "Menu")]
        [JsonPropInfo(ColumnType.ImageUrl)]
        public List<string> MenuList { get; set; } = new List<string>();
        [Display(Name = "Menu")]
        [JsonPropInfo(ColumnType.ImageUrl)]
        public List<string> MenuCodes { get; set; } = new List<string>();
        [Display(Name = "Permissions")]
        public TreeNode Menu { get; set; }=new TreeNode();
    }
}
