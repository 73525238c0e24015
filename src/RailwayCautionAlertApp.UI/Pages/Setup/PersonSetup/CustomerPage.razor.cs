/*
 * Drives a form page that lists and saves person-param records of the "CUSTOMER" param type.
 * DefinePage resolves that type's id and title, starts loading the dropdown lists, and names the
 * grid and save endpoints. PrepareGridParam and PrepareModelForSave both read the stored type id,
 * so DefinePage must have run before them. Country and state selections cascade: choosing a
 * country reloads states, and choosing a state reloads cities.
 */
using Microsoft.AspNetCore.Components;
using RailwayCautionAlertApp.Shared.DbModels;
using RailwayCautionAlertApp.UI.Services;
using SnkNetBlazor.Form;
using SnkNetBlazor.Models;
using SnkNetShared.Models;

namespace RailwayCautionAlertApp.UI.Pages.Setup.PersonSetup
{
    public partial class CustomerPage : SnkFormBase<ViewPersonParam, FeedVendorModel>
    {
        [Inject] private RouterAuthService routerAuthService { get; set; } = null!;
        [Inject] ApplicationService applicationService { get; set; } = null!;

      
        /// <summary>
        /// Id of the CUSTOMER param type, set in DefinePage and used both to filter the grid and to
        /// stamp saved models.
        /// </summary>
        private int paramTypeId;

        protected override SnkFormData DefinePage()
        {
            routerAuthService.AuthRoute_RequiredFarm(false);
            // The fallback to a new ParamType avoids a null dereference when no list entry has
            // code "CUSTOMER".
            var paramType = StaticValueService.ParamTypeList.Find(x => x.Code == "CUSTOMER") ?? new ParamType();

            paramTypeId = paramType.Id;
            pageTitle = paramType.Name;

            // BindControls is async void and is not awaited, so DefinePage returns before the
            // lists are filled; BindControls re-renders itself when they arrive.
            BindControls();

            return new SnkFormData()
            {
                GridApi = "api/personparam/grid",
                SaveApi = "api/personparam/save"
            };
        }

        protected override BindDataParam PrepareGridParam()
        {
            // Each join references the alias of the one before it (city from the record's JSON
            // CityId, state from the city, country from the state), so this order must be kept.
            var joins = new List<JoinInfoParam>();
            joins.Add(new JoinInfoParam()
            {
                TableName = "item_param f",
                JoinCondition = "f.Id = vt.FarmId",
                RefInfoColumns = new Dictionary<string, string>()
                {
                    {"FarmName", "f.Name"}
                }
            });
            joins.Add(new JoinInfoParam()
            {
                TableName = "setup_param ct",
                JoinCondition = "ct.Id = vt.RefIdInfo ->> '$.CityId'",
                RefInfoColumns = new Dictionary<string, string>()
                {
                    {"CityName", "ct.Name"}
                }
            });
            joins.Add(new JoinInfoParam()
            {
                TableName = "setup_param s",
                JoinCondition = "s.Id = ct.RefIdInfo ->> '$.StateId'",
                RefInfoColumns = new Dictionary<string, string>()
                {
                    {"StateName", "s.Name"}
                }
            });
            joins.Add(new JoinInfoParam()
            {
                TableName = "setup_param c",
                JoinCondition = "c.Id = s.RefIdInfo ->> '$.CountryId'",
                RefInfoColumns = new Dictionary<string, string>()
                {
                    {"CountryName", "c.Name"}
                }
            });

            // The int id is concatenated into the filter, e.g. id 5 gives "ParamTypeId = 5".
            return new BindDataParam()
            {
                Condition = "ParamTypeId = " + paramTypeId,
                JoinInfo = joins
            };
        }

        protected override void PrepareModelForSave()
        {
            model.ParamTypeId = paramTypeId;
            // Surrounding whitespace is removed from the code and name before the model is posted
            // to the save endpoint.
            model.Code = model.Code.Trim();
            model.Name = model.Name.Trim();
        }

        private async void BindControls()
        {
            // All four keys get empty lists up front, so the dropdowns can look up their key
            // before any data has loaded.
            dataSourceList = new()
            {
                { "CountryId",  new()},
                { "FarmId",  new()},
                { "StateId",  new()},
                { "CityId",  new()},


            };


            // Countries and farms load in parallel, and each continuation writes only its own key.
            await Task.WhenAll(
                applicationService.GetValueTextAsync<SetupParam>("COUNTRY", orderBy: "Name asc").ContinueWith(res => dataSourceList["CountryId"] = res.Result),

                applicationService.GetValueTextAsync<ItemParam>("FARM", orderBy: "Name asc").ContinueWith(res => dataSourceList["FarmId"] = res.Result)
            );

            StateHasChanged();
        }

        private async Task OnCountryChangeAsync()
        {
            // With no country selected, the state and city lists are left as they were.
            if (model.CountryId > 0)
            {
                // States are filtered by the CountryId stored in each state row's JSON and sorted
                // by name.
                dataSourceList["StateId"] = await applicationService.GetValueTextAsync<SetupParam>("STATE", "RefIdInfo ->> '$.CountryId' = " + model.CountryId, orderBy: "Name asc");
                // A state and city of the country chosen before are dropped.
                if (!dataSourceList["StateId"].Any(x => x.Value == model.StateId))
                {
                    model.StateId = null;
                    model.CityId = null;
                    dataSourceList["CityId"] = new();
                }
            }

            this.StateHasChanged();

        }

        private async Task OnStateChangeAsync()
        {
            if (model.StateId > 0)
            {
                // The city list is replaced, but an already chosen CityId is not cleared here.
                dataSourceList["CityId"] = await applicationService.GetValueTextAsync<SetupParam>("CITY", "RefIdInfo ->> '$.StateId' = " + model.StateId, orderBy: "Name asc");
            }

            this.StateHasChanged();

        }
    }
}
