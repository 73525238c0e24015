/*
 * Holds the fields of a vendor entry form, with display labels and required checks from data
 * annotations, while JsonPropInfo marks how some fields render, such as search columns for
 * location and uploaders for seal and signature. Country and State name their change handlers as
 * strings, so renaming those handlers elsewhere will not update these attributes.
 */
using SnkNetBlazor.Models;
using System.ComponentModel.DataAnnotations;
using SnkNetShared.Models;
using SnkNetShared.Services;
using SnkNetShared.Enumerators;
using System.Collections.Generic;


namespace RailwayCautionAlertApp.UI.Pages.Setup.PersonSetup
{
    public class FeedVendorModel : InputModelBase
    {
        [Display(Name = "Name")]
        [Required]
        public string Name { get; set; }

        [Display(Name = "Contact Number")]
        [Required]
        [JsonPropInfo]
        public string PhoneNo { get; set; }

        [Display(Name = "Email")]
        [JsonPropInfo]
        public string Email { get; set; }

        [Display(Name = "Address")]
        [JsonPropInfo]
        public string Address { get; set; }

        [Display(Name = "Country")]
        [JsonPropInfo(columnType: ColumnType.Search)]
        [OnInputChange("OnCountryChangeAsync")]
        public int? CountryId { get; set; }

        [Display(Name = "State")]
        [JsonPropInfo(columnType: ColumnType.Search)]
        [OnInputChange("OnStateChangeAsync")]
        public int? StateId { get; set; }

        /// <summary>
        /// Being nullable, a city left unselected stays null and fails the Required check, while
        /// Country and State may stay null.
        /// </summary>
        [Display(Name = "City")]
        [Required]
        [JsonPropInfo(columnType: ColumnType.Search)]
        public int? CityId { get; set; }
        public int? UserId { get; set; }
        public string Code { get; set; } = "~R~K~";

        /// <summary>
        /// The upload lists start empty rather than null, so code that adds or counts files needs
        /// no null check.
        /// </summary>
        [Display(Name = "Select the Seal")]
        [JsonPropInfo(columnType: ColumnType.Uploader)]
        public List<UploadResult> UploadedSealFile { get; set; } = new List<UploadResult>();


        [Display(Name = "Select the Signature")]
        [JsonPropInfo(columnType: ColumnType.Uploader)]
        public List<UploadResult> UploadedSignatureFile { get; set; } = new List<UploadResult>();

        /// <summary>
        /// A new vendor is active unless the box is cleared.
        /// </summary>
        [Display(Name = "Is Active")]
        public bool IsActive { get; set; } = true;
    }
}
