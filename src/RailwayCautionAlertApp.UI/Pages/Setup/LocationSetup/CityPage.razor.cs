/*
 * Defines the input models for country, state and city setup records, and a form page that lists
 * and saves city records through the setup-param grid and save endpoints. DefinePage finds the
 * param type coded "CITY", keeps its id and name, starts loading the country dropdown and names
 * both APIs. PrepareGridParam limits rows to that type and joins each city to its state, and that
 * state to its country, through JSON fields in RefIdInfo. Picking a country reloads the state
 * list. PrepareModelForSave stamps the type id and trims the text fields before saving.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using RailwayCautionAlertApp.Shared.DbModels;
using RailwayCautionAlertApp.UI.Services;
using SnkNetBlazor.Form;
using SnkNetBlazor.Models;
using SnkNetShared.Enumerators;
using SnkNetShared.InputValidator;
using SnkNetShared.Models;
using SnkNetShared.Services;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json.Nodes;

namespace RailwayCautionAlertApp.UI.Pages.Setup.LocationSetup
{ 
    /// <summary>
    /// Base of StateModel and CityModel, which inherit Name and IsActive from it.
    /// </summary>
    public class CountryModel : InputModelBase
    {
        public string Code { get; set; } = "~R~K~";
        [Display(Name = "Name")]
        [Required]
        public string Name { get; set; } = "";

        [Display(Name = "Is Active")]
        public bool IsActive { get; set; } = true;
    }

    public class InlineCountryModel:InputModelBase
    { 
        [JsonPropInfo(ColumnType.DropDown)]
        [Display(Name = "Department")]
        [RequiredNonZero]
        public int DepartmentId { get; set; }

        public string Code { get; set; } = "~R~K~";
        [Display(Name = "Name")]
        [Required]
        public string Name { get; set; } = "";

        [Display(Name = "Is Active")]
        public bool IsActive { get; set; } = true;

        [JsonPropInfo]
        [Display(Name = "Country Code")]
        [Required]
        public string CountryCode { get; set; } = "";

        [NotMapped] 
        public JsonObject AdditionalData { get; set; } = new();
        public string RefInfo { get; set; } = "{}";
    }

    public class InlineStateModel : InputModelBase
    {
        [Display(Name = "Country")]
        [JsonPropInfo(ColumnType.DropDown)]
        [RequiredNonZero]
        [OnInputChange("OnCountryChangeAsync")]
        public int CountryId { get; set; }
        public string Code { get; set; } = "~ST~";
        [Display(Name = "Name")]
        [Required]
        public string Name { get; set; } = "";

        [Display(Name = "Is Active")]
        public bool IsActive { get; set; } = true;
        [NotMapped] public JsonObject AdditionalData { get; set; } = new();
        public string RefInfo { get; set; } = "{}";
    }

    public class StateModel : CountryModel
    {
        [Display(Name = "Country")]
        [JsonPropInfo(ColumnType.DropDown)]
        [RequiredNonZero]
        [OnInputChange("OnCountryChangeAsync")]
        public int CountryId { get; set; }
        /// <summary>
        /// The new modifier hides CountryModel.Code, so code that holds the object as a
        /// CountryModel reads the base property and its own default, not this one.
        /// </summary>
        public new string Code { get; set; } = "~ST~";
    }

    public class CityModel : StateModel
    {
        [Display(Name = "State")]
        [JsonPropInfo(ColumnType.DropDown)]
        [RequiredNonZero]
        [OnInputChange("OnStateChangeAsync")]
        public int StateId { get; set; }
    }

    public partial class CityPage : SnkFormBase<ViewSetupParam, CityModel>
    {

        [Inject] private ApplicationService applicationService { get; set; } = null!;

        /// <summary>
        /// Set only in DefinePage and read by PrepareGridParam and PrepareModelForSave, so both
        /// depend on DefinePage having run first.
        /// </summary>
        private int paramTypeId;
        
        protected override SnkFormData DefinePage()
        {
            // When no param type has the code "CITY", a fresh ParamType stands in, so the page
            // still builds with that object's default Id and Name.
            var item = StaticValueService.ParamTypeList.Find(x => x.Code == "CITY") ?? new ParamType();
            paramTypeId = item.Id;
            pageTitle = item.Name;
            BindControls();
            return new SnkFormData
            {
                GridApi = "api/setupparam/grid",
                SaveApi = "api/setupparam/save",
            };
        }
        protected override BindDataParam PrepareGridParam()
        {
            // Two chained joins: a city row whose RefIdInfo holds StateId 7 joins setup_param row
            // 7 as s. The CountryId in s's RefIdInfo then picks the row c. This yields the
            // StateName and CountryName columns.
            var joinInfoList = new List<JoinInfoParam>
            {
                new JoinInfoParam
                {
                    TableName = "setup_param s",
                    JoinCondition = "s.Id = vt.RefIdInfo ->> '$.StateId'",
                    RefInfoColumns = new Dictionary<string, string>()
                    {
                        {"StateName", "s.Name" }
                    },
                },
                new JoinInfoParam
                {
                    TableName = "setup_param c",
                    JoinCondition = "c.Id = s.RefIdInfo ->> '$.CountryId'",
                    RefInfoColumns = new Dictionary<string, string>()
                    {
                        {"CountryName", "c.Name" }
                    },
                }
            };
            return new BindDataParam
            {
                Condition = $"ParamTypeId = {paramTypeId}",
                JoinInfo = joinInfoList
            };
        }
        protected override void PrepareModelForSave()
        {
            // Trimming runs on every save, so leading and trailing spaces never reach the stored
            // Code or Name.
            model.ParamTypeId = paramTypeId;
            model.Code = model.Code.Trim();
            model.Name = model.Name.Trim();
        }

        private async void BindControls()
        {
            // Both keys are created empty before the await, so a render that happens before the
            // countries arrive still finds them. StateId stays empty until a country is chosen.
            dataSourceList = new Dictionary<string, List<ValueText>>
            {
                {"CountryId",[]},
                {"StateId",[]}
            };
            dataSourceList["CountryId"] = await applicationService.GetValueTextAsync<SetupParam>("COUNTRY", "", false, "Name asc");
            // Called after the await so the form redraws with the loaded country list.
            StateHasChanged();
        }


        private async Task OnCountryChangeAsync()
        {
            // This is reached through the OnInputChange attribute on CountryId, which names it as
            // a string. Renaming it breaks that link. It lists only the states whose RefIdInfo
            // CountryId matches the chosen country, and drops a chosen state that is not among them.
            dataSourceList["StateId"] = await applicationService.GetValueTextAsync<SetupParam>("STATE", $"RefIdInfo ->> '$.CountryId' = {model.CountryId}", false, "Name asc");
            // For example, if country 3 returns states 10 and 11 and the model holds StateId 12,
            // the check finds no match and StateId becomes 0.
            if (!dataSourceList["StateId"].Any(x => x.Value == model.StateId))
                model.StateId = 0;
        }
    }
}
