/*
 * Describes an employee for a form. It holds department and designation ids, a name, login
 * credentials, role ids, contact details, three image upload lists and nullable location ids.
 * Validation comes from data annotations on each property, so a bound form reports errors field by
 * field. JsonPropInfo tags many properties, some with a ColumnType such as ListItem or ImageUrl.
 */
using Microsoft.AspNetCore.Components.Web;
using SnkNetBlazor.Models;
using SnkNetShared.Enumerators;
using SnkNetShared.InputValidator;
using SnkNetShared.Models;
using SnkNetShared.Services;
using System.ComponentModel.DataAnnotations;

namespace RailwayCautionAlertApp.UI.Pages.Setup.PersonSetup
{
    public class EmployeeModel : InputModelBase
    {
        [Display(Name = "Department")]
        [JsonPropInfo(ColumnType.ListItem)]
        public int? DepartmentId { get; set; }
        [Display(Name = "Designation")] 
        [JsonPropInfo(ColumnType.ListItem)]
        public int? DesignationId { get; set; }

        /// <summary>
        /// Code carries no validation attributes and starts with a fixed non-empty default instead
        /// of an empty string.
        /// </summary>
        public string Code { get; set; } = "~R~K~";

        [Display(Name = "Name")]
        [Required]
        public string Name { get; set; } = "";

        /// <summary>
        /// UserId has no annotations and starts null, so a new employee has no linked user id until
        /// one is assigned.
        /// </summary>
        public int? UserId { get; set; } = null;
        [Display(Name = "Username")]
        [JsonPropInfo]
        public string UserName { get; set; } = "";
        /// <summary>
        /// Password must satisfy Required, MinLength(7) and PasswordValidation, and the empty
        /// default fails Required. On length, Abc1!xy passes at 7 characters and Abc1!x fails at 6.
        /// The PasswordValidation message names the character classes required.
        /// </summary>
        [Display(Name = "Password")]
        [Required]
        [JsonPropInfo]
        [MinLength(7,  ErrorMessage = "Password must contain at least 7 letters")]
        [PasswordValidation(ErrorMessage = "Password must contain at least 1 uppercase, lowercase, number, and special char.")]
        public string Password { get; set; } = "";
        /// <summary>
        /// RoleIds starts as an empty list rather than null and is checked by ListRequired.
        /// </summary>
        [Display(Name = "Role")]
        [ListRequired]
        [JsonPropInfo]
        public List<int> RoleIds { get; set; } = new List<int>();
        [Display(Name = "Phone Number")]
        [Required]
        [JsonPropInfo]
        public string PhoneNo { get; set; } = "";
        
        [Display(Name = "Email")]
        [Required]
        [EmailAddress]
        [JsonPropInfo]
        public string Email { get; set; } = "";
        [Display(Name = "Address")] 
        [JsonPropInfo]
        public string Address { get; set; } = "";


        /// <summary>
        /// All three upload lists start empty, never null, so callers can check Count before
        /// reading an entry.
        /// </summary>
        [Display(Name = "Upload Profile Picture")]
        [JsonPropInfo(ColumnType.ImageUrl)]
        public List<UploadResult> UploadedFile { get; set; } = new List<UploadResult>();

        [Display(Name = "Select the Seal")]
        [JsonPropInfo(ColumnType.ImageUrl)]
        public List<UploadResult> UploadedSealFile { get; set; } = new List<UploadResult>();

        [Display(Name = "Select the Signature")]
        [JsonPropInfo(ColumnType.ImageUrl)]
        public List<UploadResult> UploadedSignatureFile { get; set; } = new List<UploadResult>();
        [Display(Name = "Is Active")]
        public bool IsActive { get; set; } = true;

        /// <summary>
        /// The location ids have no display names or validation and default to null.
        /// </summary>
        public int? CountryId { get; set; }
        public int? FarmId { get; set; }
        public int? ShedId { get; set; }
        public int? StateId { get; set; }
        public int? CityId { get; set; }
    }
}
